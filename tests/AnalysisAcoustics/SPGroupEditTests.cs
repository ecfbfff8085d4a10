extern alias AnalysisAcoustics;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Algorithm;
using Xunit;
using AcousticsAnalysis = AnalysisAcoustics::Algorithm.AnalysisAcoustics;
using PowerGroupViewModel = AnalysisAcoustics::Algorithm.PowerGroupViewModel;
using PreciseAxisPathProxy = AnalysisAcoustics::Algorithm.PreciseAxisPathProxy;
using PressureDataProxy = AnalysisAcoustics::Algorithm.PressureDataProxy;
using SoundPressGroup = AnalysisAcoustics::Algorithm.SoundPressGroup;
using SPGroupEdit = AnalysisAcoustics::Algorithm.SPGroupEdit;
using SPWGroup = AnalysisAcoustics::Algorithm.SPWGroup;

namespace Tests.AnalysisAcousticsTests
{
    public class SPGroupEditTests
    {
        // The host's lookup as the sound-pressure page asks it (PressureDataProxy): it finds one microphone.
        class OneMicrophone : ILookupSignal
        {
            public Signal Mic;
            public Signal FindSignal(string signalSerialNumber) { return null; }
            public Signal FindSignal(int signalType, string signalSerialNumber) { return null; }
            public void FindSignal(List<int> signalIDs, ref List<Signal> outSignals, bool isIncludePrjSignal = true, bool isFindInside = false)
            {
                outSignals.Add(Mic);
            }
        }

        // The page of a new sound-pressure group, offering one microphone "mic".
        static SPGroupEdit Page(SoundPressGroup group)
        {
            Signal mic = new Signal();
            mic.SetDataBuffer(new DataBuffer(DataBuffer.TIME_SERIAL_DATA));
            mic.SetSampleFreq(10240f);
            mic.ChangeSignalName("mic");
            new PressureDataProxy(new AcousticsAnalysis(), new OneMicrophone { Mic = mic });
            group.m_AlgorithmQuery = new DHQuery();
            group.InitialGroup();
            group.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            return new SPGroupEdit(group);
        }

        // Checking the microphone makes its algorithm and its channel entry; unchecking it deletes both.
        [Fact]
        public void UncheckingTheMicrophoneDeletesItsAlgorithmAndItsEntry()
        {
            SoundPressGroup group = new SoundPressGroup();
            SPGroupEdit page = Page(group);
            page.SignalItems[0].IsChecked = true;
            Assert.Single(group.Algorithms);
            Assert.Single(page.AlgoInstances);

            page.SignalItems[0].IsChecked = false;
            Assert.Empty(group.Algorithms);
            Assert.Empty(page.AlgoInstances);
        }

        // A group on a line spectrum (no octave bands) has no octave name to show.
        [Fact]
        public void ALineSpectrumGroupShowsNoOctaveName()
        {
            SoundPressGroup group = new SoundPressGroup();
            SPGroupEdit page = Page(group);
            group.OctaveType = OCTAVE_TYPE.OCTAVE_INVALID;
            Assert.Null(page.OctaveType);
        }

        // A sound-power group saved where numbers take a decimal comma opens with the same
        // settings where they take a decimal point.
        [Fact]
        public void ASoundPowerGroupSavedWithDecimalCommasOpensWithTheSameSettings()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                SPWGroup group = new SPWGroup();
                group.Parameters.Radius = 150.5;
                group.Parameters.Distance = 0.25;
                XmlElement node = new XmlDocument().CreateElement("Group");
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                group.SaveGroup(node);
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                SPWGroup loaded = new SPWGroup();
                loaded.LoadGroup(node, Path.Combine(Path.GetTempPath(), "SPWGroupTests"), false, false);

                Assert.Equal(150.5, loaded.Parameters.Radius);
                Assert.Equal(0.25, loaded.Parameters.Distance);
                Assert.Equal(1.01325, loaded.Parameters.BasicSoundParameters.m_dbEnviroPressure);
                Assert.Equal(0.125f, loaded.Parameters.OctaveParameters.m_ExpValue);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        // The precise method's axial paths: the radius typed on the page is the group's, and each
        // path's area is the sphere's 4 pi r^2 shared out, 4 pi (2 m)^2 / 4 paths = 12.566 m^2.
        [Fact]
        public void TheAxialPathsRadiusIsTheGroupsAndSetsThePathAreas()
        {
            SPWGroup group = new SPWGroup();
            PowerGroupViewModel model = new PowerGroupViewModel(group);
            PreciseAxisPathProxy paths = model.Methods[2].Surfaces.OfType<PreciseAxisPathProxy>().Single();
            paths.PathCount = 4;
            paths.Radius = 200;

            Assert.Equal(200, group.Parameters.Radius);
            Assert.Equal(12.566, paths.SurfaceInputs[0].TestArea);
        }
    }
}
