extern alias AnalysisTune;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Algorithm;
using Channel;
using Common;
using DHHardWare;
using LorveRa;
using MainController;
using MilaRix;
using PelviFen;
using Tests.AnalysisManageTests;
using Tests.HardWareUserTests;
using Xunit;
using TuneAlgorithm = AnalysisTune::Algorithm.TuneAlgorithm;
using TuneParam = AnalysisTune::Algorithm.TuneParam;

namespace Tests.AnalysisTuneTests
{
    /// <summary>
    /// The tuning sweep on the excitation set-up made from a saved modal shape. TuneGroup holds its WPF window, which
    /// Mono cannot load, so its steps are followed here: the set-up window's OK (SpiritWindow), the group's values
    /// handed to its algorithm (CreateTuneAlgorithm), each step's switch of the signal source as SwitchSignalSource
    /// makes it, and its scoring on the handle as TuneAlgorithm.Signal_EventDataChanged scores it (those methods, like
    /// PrepareSample, name TuneGroup; the source's row, SignalSourceParam, has a WPF colour).
    /// </summary>
    [Collection("FuntionLib.Funtion")]
    public class TuneSweepTests
    {
        /// <summary>The open project the modal identification saves its shapes in.</summary>
        class Project : RealProxy
        {
            readonly string m_Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            public Project() : base(typeof(IProject)) { }
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object value = call.MethodName == "GetProjectDir" ? m_Dir : call.MethodName == "IsOpenProject" ? (object)true : null;
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>The main controller (MainControl, a WPF host) as the sweep asks it: its hardware control; sampling stops.</summary>
        class Controller : RealProxy
        {
            readonly HardWareUser m_HardWare;
            public Controller(HardWareUser hardWare) : base(typeof(IMainController)) { m_HardWare = hardWare; }
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                return new ReturnMessage(call.MethodName == "GetHardWareCtrl" ? m_HardWare : null, null, 0, call.LogicalCallContext, call);
            }
        }

        // One mode at 20 Hz (2 % damping), shape 2 : -1 at nodes 1 and 2; one exciter. The set-up puts it at node 1
        // with ratio 1; force at node 1 (the reference), responses at nodes 1 and 2, 1024 Hz; centre 20 Hz, damping
        // 0.1, 4 steps of 1 s at 0.5 V: 18 to 22 Hz played by the device's signal source, each scored on its last
        // quarter (256 points). At 20 Hz the responses, 2 sin and -sin times the force cos, are in quadrature:
        // indicator 1, the plan 20 Hz, purity 1, with 2 at -90° and 1 at +90°.
        [Fact]
        public void TheSweepScoresTheSavedModeOneAtItsFrequencyAndPlansItsShape()
        {
            ModalShapeService saved = new ModalShapeService();
            saved.SetProject((IProject)new Project().GetTransparentProxy());
            ModalShape plate = new ModalShape { ShapeName = "plate" };
            plate.AddShape(new ModalSingleShape { Frequency = 20, DampingRatio = 0.02, MeaShapes = new List<ModalMeaShape> {
                new ModalMeaShape { MeaNodeID = 2, Shape = new dcomplex { re = -1 } },
                new ModalMeaShape { MeaNodeID = 1, IsRef = true, Shape = new dcomplex { re = 2 } } } });
            Assert.True(saved.AddShape(plate));
            Assert.True(ModalSystemMgr.Instance.SetSpiritModule(saved.GetShape("plate"), 0, 1));
            SpiritCfg main = ModalSystemMgr.Instance.SpiritModuleMgr.GetChosenSpiritCfg();
            Assert.Equal(new object[] { 1, 1f, 20f }, new object[] { main.MeaNodeID, main.Ratio, ModalSystemMgr.Instance.SpiritModuleMgr.GetMainFreq() });

            OnlineChannels chans = new OnlineChannels(1024f, "force", "resp1", "resp2");
            for (int i = 0; i < 3; i++)
                chans.Signals[i].SetMeaNodeID(new[] { 1, 1, 2 }[i]);
            TuneAlgorithm alg = new TuneAlgorithm { m_OnlineSignalQuery = chans.Manage.m_OnlineSignalQuery, m_TuneParam = new TuneParam {
                CenterFreq = 20, Damping = 0.1f, StartFreq = 18, EndFreq = 22, StepCount = 4, Ratio = 1, StandTime = 1, MageValue = 0.5f } };
            // OK before the force is marked as the reference: no sweep
            alg.InitSignalItem();
            Assert.Equal(-1f, ModalSystemMgr.Instance.DrataZo.GetSweepIndicator(20, Wave(20, 1, 0), Wave(20, 1, 0)));
            chans.Signals[0].SetModalRef(true);
            // the sweep is set up (5 steps of 256 points), then the first step is shown in the window
            Assert.Throws<TypeLoadException>(() => alg.InitSignalItem());

            // the hardware control over the device; MeasureModule.OnShowMenu (a WPF module) hands the main controller
            // to the online tuning analysis's algorithms as below. The exciter's row is a signal-source channel, which
            // gets its level, frequency and phase through HardWareUser.ModifyParam, as the row's helper
            // (SignalSourceHelper.ModifyParamByPropertyName) sends them
            RenbeToDevice device = new RenbeToDevice();
            HardWareUser hardWare = OnlineHardWare.Create(device, ((SampleDataCollect_Online)chans.Manage.m_SampleDataCollect).m_GroupManage);
            alg.SetParamValue("", new Controller(hardWare).GetTransparentProxy());
            Channel_Key source = new Channel_Key(new HardChannel {
                m_strMachineIP = "127.0.0.1", m_nChannelGroupID = 1, m_nChannelID = 4, MeasureType = (ushort)MEASURE_TYPE.MEASURE_TYPE_SIGNAL });
            float ratio = main.Ratio / ModalSystemMgr.Instance.SpiritModuleMgr.GetMainRatio();
            List<float> scores = new List<float>();
            foreach (float f in (List<float>)typeof(TuneAlgorithm).GetField("m_lstFreq", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(alg))
            {
                // SwitchSignalSource: the source stopped, the row's values sent, the source started
                hardWare.StopSignalSource();
                hardWare.ModifyParam(source, 44, Math.Abs(0.5f * ratio).ToString(), true, true);
                hardWare.ModifyParam(source, 45, f.ToString(), true, true);
                hardWare.ModifyParam(source, 46, (ratio > 0 ? 0f : 180f).ToString(), true, true);
                hardWare.StartSignalSource();
                // sampling with storing starts after the first step's switch (PrepareSample): the source is handed
                // to the program, already playing
                if (f == 18)
                    typeof(TuneAlgorithm).GetMethod("StartSignalSourceParam", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(alg, null);

                // the force is what the device plays; the mode answers it with its shape times
                // 16 / (20² - f² + 2j·0.02·20·f), 1 at 20 Hz; the responses in node order
                RenbeToDevice.PlayedSource played = device.m_lstPlayedSource.Last();
                Complex h = 16 / new Complex(400 - played.fltFreq * played.fltFreq, 0.8 * played.fltFreq);
                float[] responses = new float[512];
                Wave(played.fltFreq, 2 * played.fltLevel * h.Magnitude, h.Phase).CopyTo(responses, 0);
                Wave(played.fltFreq, -played.fltLevel * h.Magnitude, h.Phase).CopyTo(responses, 256);
                scores.Add(ModalSystemMgr.Instance.DrataZo.GetSweepIndicator(f, Wave(played.fltFreq, played.fltLevel, 0), responses));
            }
            float[] freq = new float[1], purity = new float[1], shape = new float[8];
            Assert.True(ModalSystemMgr.Instance.DrataZo.GetFreqPlan(1, freq, purity, shape));

            int handle;
            hardWare.IsSignalSourceHandle(out handle);
            Assert.Equal(0, handle);
            Assert.Equal(new[] { 18f, 19, 20, 21, 22 }, device.m_lstPlayedSource.Select(p => p.fltFreq));
            Assert.All(device.m_lstPlayedSource, p => Assert.Equal(new[] { 0.5f, 0 }, new[] { p.fltLevel, p.fltPhase }));
            Assert.Equal(1f, scores[2], 4);
            Assert.All(new[] { scores[0], scores[1], scores[3], scores[4] }, s => Assert.InRange(s, 0f, 0.1f));
            Assert.Equal(new[] { 20f, 1f }, new[] { freq[0], (float)Math.Round(purity[0], 4) });
            Assert.Equal(new[] { 2f, -90f, 0f, -2f, 1f, 90f, 0f, 1f }, Array.ConvertAll(shape, v => (float)Math.Round(v, 2)));
        }

        // amp cos(2π f t + phase) over the last quarter of a 1 s block at 1024 Hz
        static float[] Wave(float f, double amp, double phase)
        {
            float[] x = new float[256];
            for (int i = 0; i < x.Length; i++)
                x[i] = (float)(amp * Math.Cos(2 * Math.PI * f * (768 + i) / 1024.0 + phase));
            return x;
        }
    }
}
