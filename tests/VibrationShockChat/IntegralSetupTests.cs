extern alias AnalysisMath;
using Algorithm;
using Project;
using Tests.AnalysisManageTests;
using Tests.AnalysisMathTests;
using Xunit;
using IntegralGroup = AnalysisMath::Algorithm.IntegralGroup;

namespace Tests.VibrationShockChatTests
{
    [Collection("FuntionLib.Funtion")]
    public class IntegralSetupTests
    {
        const string IntegralSerial = "38b2e9c7-2b46-4ada-858d-5e0f0a1378c9";

        // MainPanel.CreateIntergralControl (WPF, followed in its code) looks its analysis up by the integral group's
        // serial number. MainControl, whose GetOnlineAnalysis it calls online, holds a WPF window Mono cannot load: the
        // lookup is taken through the run's (IRun.GetAnalysis, the replay branch) over the online manager. It finds the
        // math analysis, whose GetChildConrol makes a single integral (GROUP_DETAILTYPE "1_1") for the vibration page, then the shock
        // page; each page's channel ticked (IntegralWindow.Signal_Checked). Fed 5 s at 1000 Hz of 1·sin(2π·10t) and
        // 5·sin(2π·20t) m/s²: velocities 15.91 and 39.736 mm/s (1/(2π·10) and 5/(2π·20) less the trapezoid rule's loss).
        [Fact]
        public void TheChartFindsTheMathAnalysisAndItsTwoIntegralsGiveTheVelocities()
        {
            OnlineChannels channels = new OnlineChannels(1000f, "vibration", "shock");
            Run run = new Run();
            run.SetAnalysisManage(channels.Manage);
            Analysis analysis = run.GetAnalysis(IntegralSerial);
            Assert.Same(channels.MathAnalysis, analysis);
            DHAlgorithm[] integrals = new DHAlgorithm[2];
            for (int page = 0; page < 2; page++)
            {
                IntegralGroup group = channels.MathAnalysis.Create<IntegralGroup>();
                group.SetIntegralType(1);
                integrals[page] = group.CreateDHAlgorithm(1);
                integrals[page].LinkSignal(new Signal[] { channels.Signals[page] });
            }
            Assert.Equal(2, analysis.GetAllGroup().FindAll(g => g.GroupName == "Intergral").Count);

            channels.Start();
            float[] vibration = MathResultSignalTests.Sine(1, 10, 1000, 5000), shock = MathResultSignalTests.Sine(5, 20, 1000, 5000);
            float[] samples = new float[2 * 5000];
            for (int i = 0; i < 5000; i++)
            {
                samples[2 * i] = vibration[i];
                samples[2 * i + 1] = shock[i];
            }
            channels.Feed(samples);
            double[] velocities = new double[2];
            for (int page = 0; page < 2; page++)
            {
                float[] y = null, x = null;
                Assert.Equal(5000, integrals[page].DesSignals[0].ReadSerialDataFromBuffer(0, 0, 5000, ref y, ref x, false));
                velocities[page] = 1000 * FilterAlgorithmTests.Amplitude(y, 10 + 10 * page);
            }
            Assert.Equal(15.91, velocities[0], 2);
            Assert.Equal(39.736, velocities[1], 2);
        }
    }
}
