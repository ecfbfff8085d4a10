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
using Tests.AnalysisOrderTests;
using Xunit;

namespace Tests.PathTrack3DChatTests
{
    // The path track of a live order analysis: AnalysisOrder from the shipped plug-in list in the online analysis
    // manager, a tacho and two probes x = sin θ, y = cos θ set up and fed as in the order run-up test; the chart's
    // view model made as its ChatPlugin.GetBaseControl makes it from the main controller (its panel and 3D view are
    // WPF), the panel's choices set as its bindings set them, and the section built as the chart's timer builds it.
    [Collection("FuntionLib.Funtion")]
    public class PathTrackOrderTests
    {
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
            OnlineChannels channels;
            OrderRunUpTests.RunUp(3, out channels, Math.Sin, Math.Cos);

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
