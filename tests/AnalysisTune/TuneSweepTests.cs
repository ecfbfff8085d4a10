extern alias AnalysisTune;
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Algorithm;
using MilaRix;
using PelviFen;
using Tests.AnalysisManageTests;
using Xunit;
using TuneAlgorithm = AnalysisTune::Algorithm.TuneAlgorithm;
using TuneParam = AnalysisTune::Algorithm.TuneParam;

namespace Tests.AnalysisTuneTests
{
    /// <summary>
    /// The tuning sweep on the excitation set-up made from a saved modal shape. TuneGroup holds its WPF window, which
    /// Mono cannot load, so its steps are followed here: the set-up window's OK (SpiritWindow), the group's values
    /// handed to its algorithm (CreateTuneAlgorithm), and each step's scoring on the handle as
    /// TuneAlgorithm.Signal_EventDataChanged scores it (that method, like the step display, names TuneGroup).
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

        // One mode at 20 Hz (2 % damping), shape 2 : -1 at nodes 1 and 2; one exciter. The set-up puts it at node 1
        // with ratio 1; force at node 1 (the reference), responses at nodes 1 and 2, 1024 Hz; centre 20 Hz, damping
        // 0.1, 4 steps of 1 s: 18 to 22 Hz, each scored on its last quarter (256 points). At 20 Hz the responses,
        // 2 sin and -sin against the force cos, are in quadrature: indicator 1, the plan 20 Hz with 2 at -90° and 1 at +90°.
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

            // each step's last quarter as Signal_EventDataChanged scores it, the responses in node order: the mode
            // answers the force with its shape times 16 / (20² - f² + 2j·0.02·20·f), 1 at 20 Hz
            List<float> scores = new List<float>();
            for (int f = 18; f <= 22; f++)
            {
                Complex h = 16 / new Complex(400 - f * f, 2 * 0.02 * 20 * f);
                float[] responses = new float[512];
                Wave(f, 2 * h.Magnitude, h.Phase).CopyTo(responses, 0);
                Wave(f, -h.Magnitude, h.Phase).CopyTo(responses, 256);
                scores.Add(ModalSystemMgr.Instance.DrataZo.GetSweepIndicator(f, Wave(f, 1, 0), responses));
            }
            float[] freq = new float[1], purity = new float[1], shape = new float[8];
            Assert.True(ModalSystemMgr.Instance.DrataZo.GetFreqPlan(1, freq, purity, shape));

            Assert.Equal(1f, scores[2], 4);
            Assert.All(new[] { scores[0], scores[1], scores[3], scores[4] }, s => Assert.InRange(s, 0f, 0.1f));
            Assert.Equal(20f, freq[0]);
            Assert.Equal(new[] { 2f, -90f, 0f, -2f, 1f, 90f, 0f, 1f }, Array.ConvertAll(shape, v => (float)Math.Round(v, 2)));
        }

        // amp cos(2π f t + phase) over the last quarter of a 1 s block at 1024 Hz
        static float[] Wave(int f, double amp, double phase)
        {
            float[] x = new float[256];
            for (int i = 0; i < x.Length; i++)
                x[i] = (float)(amp * Math.Cos(2 * Math.PI * f * (768 + i) / 1024.0 + phase));
            return x;
        }
    }
}
