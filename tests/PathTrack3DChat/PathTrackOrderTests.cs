extern alias OrderAlgorithm;
extern alias PathTrack3DChat;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Algorithm;
using Channel;
using Common;
using ObdeVio;
using PathTrack3DChat::ViewControl;
using Tests.AnalysisManageTests;
using Xunit;
using OrderGroup = OrderAlgorithm::Algorithm.OrderGroup;
using SpeedStatus = OrderAlgorithm::Algorithm.SpeedStatus;

namespace Tests.PathTrack3DChatTests
{
    // The path track of a live order analysis: AnalysisOrder from the shipped plug-in list in the online analysis
    // manager, a tacho and two probes x = sin θ, y = cos θ set up and fed as in the order run-up test; the chart's
    // view model made as its ChatPlugin.GetBaseControl makes it from the main controller (its panel and 3D view are
    // WPF), the panel's choices set as its bindings set them, and the section built as the chart's timer builds it.
    [Collection("FuntionLib.Funtion")]
    public class PathTrackOrderTests
    {
        const string OrderKey = "FC95877B-5D5A-4635-B503-2433DBACEA29";
        const int Fs = 10240, Packet = 1024;
        const int Instrument = (int)INSTRUMENT_TYPE.INSTRUMENT_TYPE_5928W, Interface = 2;

        // MainControl live: not analysing, its online query the analysis manager's
        class Controller : RealProxy
        {
            readonly object online;
            public Controller(object online) : base(typeof(IMainController)) { this.online = online; }
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object ret = call.MethodName == "GetOnlineQuery" ? online : (object)false;
                return new ReturnMessage(ret, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void TheResamplingSignalsAreListedAndTheirFirstOrderDrawsTheShaftOrbit()
        {
            File.Copy(Path.Combine(Utility.BaseDir, "AnalysisOrder.dll"), OnlineChannels.TestImportsDir + "AnalysisOrder.dll", true);
            ChannelGroup hard = OnlineChannels.AnalogGroup(Fs, 3, Instrument, Interface);
            HardChannel tacho = hard.GetAllChannel()[0];
            tacho.MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_ROTATE_SPEED;
            OnlineChannels channels = new OnlineChannels(hard, "tacho", "x", "y");
            Analysis analysis = channels.JoinPlugin(OrderKey);
            TimeSignal tachoTime = channels.Signals[0];
            tachoTime.GetTimeAttri().m_IsInside = true;
            KeyPhaseSignal phase = ((TimeAlgorithm)channels.TimeGroup.Algorithms[0]).LinkPhaseSignal(hard, tacho, "tacho_phase", false);
            OriRotateSignal speed = channels.AddHardwareGroup<RenneliaGroup>().CreateRenneliaAlgorithm(0, tacho.m_nChannelID)
                .LinkSourceSignal(tachoTime, hard, tacho, "tacho_Rennelia");
            OrderGroup group = (OrderGroup)analysis.CreateGroup(14);
            group.SetCanChannel(speed);
            group.SetPhaseSignal(phase);
            group.OrderResolution = 4;
            group.OrderUpLimit = 8;
            group.CanSpeedStatus = SpeedStatus.Up;
            group.IsCanAnalysis = true;
            group.CanSpeedSpan = 20;
            group.CanUpLimit = 3000;
            group.CanDownLimit = 100;
            group.SetSelectSignal(channels.Signals[1]);
            group.SetSelectSignal(channels.Signals[2]);
            channels.Start();

            // the shaft turns 10 t + 2 t² revolutions; the period count of revolution k stands where it ends
            Func<int, double> end = k => (-10 + Math.Sqrt(100 + 8.0 * k)) / 4;
            double clock = DHHardwareAlgorithm.GetRenneliaTestFreq(Instrument, Interface) / 100.0;
            int rev = 1;
            for (long pos = 0; pos < 3 * Fs; pos += Packet)
            {
                byte[] block = new byte[Packet * 12];
                for (int i = 0; i < Packet; i++)
                {
                    double t = (pos + i) / (double)Fs, theta = 2 * Math.PI * (10 * t + 2 * t * t);
                    uint count = 0;
                    if (end(rev) <= t)
                    {
                        count = (uint)Math.Round((end(rev) - end(rev - 1)) * clock);
                        rev++;
                    }
                    BitConverter.GetBytes(count).CopyTo(block, i * 12);
                    BitConverter.GetBytes((float)Math.Sin(theta)).CopyTo(block, i * 12 + 4);
                    BitConverter.GetBytes((float)Math.Cos(theta)).CopyTo(block, i * 12 + 8);
                }
                channels.Feed(block);
            }

            PathTrack3DViewModel vm = new PathTrack3DViewModel((IMainController)new Controller(channels.Manage.m_OnlineSignalQuery).GetTransparentProxy());
            SurfaceItemViewModel section = vm.SurfaceItems[0];
            SignalViewModel[] offered = section.AllSignals.ToArray();
            string x = channels.Signals[1].GetName() + "_Resampling", y = channels.Signals[2].GetName() + "_Resampling";
            Assert.Equal(new[] { x, y }, offered.Select(s => s.Name).OrderBy(n => n));
            Assert.Contains("1X", vm.PhaseItems);
            vm.SelectedSurfaceNumber = 1;
            vm.SelectedPhaseItem = "1X";
            section.X = offered.Single(s => s.Name == x);
            section.Y = offered.Single(s => s.Name == y);

            ISectionData3D drawn = vm.BuildGeometry().Single();
            Assert.Equal(1, drawn.ID);
            Assert.Equal(64, drawn.Curve.Count);
            Assert.All(drawn.Curve, p => Assert.InRange(Math.Sqrt(p[0] * p[0] + p[1] * p[1]), 0.9, 1.1));
            Assert.InRange(drawn.Center[0], -0.05f, 0.05f);
            Assert.InRange(drawn.Center[1], -0.05f, 0.05f);
        }
    }
}
