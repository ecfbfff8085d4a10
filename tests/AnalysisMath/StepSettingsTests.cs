extern alias AnalysisMath;
using System.Globalization;
using System.Threading;
using System.Xml;
using Xunit;
using CycleTimesSignal = AnalysisMath::Algorithm.CycleTimesSignal;
using FreqDatasParam = AnalysisMath::Algorithm.FreqDatasParam;
using ImpersonateAlgParam = AnalysisMath::Algorithm.ImpersonateAlgParam;
using PenYouAttri = AnalysisMath::Algorithm.PenYouAttri;

namespace Tests.AnalysisMathTests
{
    public class StepSettingsTests
    {
        // A simulation step's coefficients 0.5, 1.25 and 2, saved and reopened on a machine whose culture writes a
        // decimal comma (de-DE), as ImpersonateGroup.SaveGroup / LoadGroup store them.
        [Fact]
        public void SimulationCoefficientsComeBackUnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                ImpersonateAlgParam param = new ImpersonateAlgParam();
                param.m_fltCoief[0] = 0.5f;
                param.m_fltCoief[1] = 1.25f;
                param.m_fltCoief[2] = 2f;
                XmlElement node = new XmlDocument().CreateElement("ImpersonateAlgParam");
                param.SaveAlgParam(node);

                ImpersonateAlgParam loaded = new ImpersonateAlgParam();
                loaded.ReadAlgParam(node);
                Assert.Equal(param.m_fltCoief, loaded.m_fltCoief);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // The injection step's cycle counter signal (InjectionAlogrithm.CreateCycleTimesSignal) saved with the
        // project and loaded again: its settings carry the injection start angle.
        [Fact]
        public void CycleCounterSignalSettingsAreSavedAndLoaded()
        {
            XmlElement node = new XmlDocument().CreateElement("SignalAttri");
            ((PenYouAttri)new CycleTimesSignal().GetAttri()).SaveSignalAttri(node);

            PenYouAttri loaded = (PenYouAttri)new CycleTimesSignal().GetAttri();
            loaded.LoadSignalAttri(node);
            Assert.Equal(60f, loaded.m_PenYouParam.m_StartAngle);
        }

        // A frequency to clear, 1.5 Hz, saved on a machine with a decimal comma (de-DE) and loaded on one with a point.
        [Fact]
        public void ClearedFrequencyComesBackUnderAnotherCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                XmlElement node = new XmlDocument().CreateElement("FreqDatasParam");
                new FreqDatasParam { FreqData = 1.5f }.SaveParam(node);

                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                FreqDatasParam loaded = new FreqDatasParam();
                loaded.LoadAlgParam(node);
                Assert.Equal(1.5f, loaded.FreqData);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
