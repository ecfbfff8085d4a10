extern alias AnalysisFatigue;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using Xunit;
using DHAnalysis = AnalysisFatigue::Algorithm.DHAnalysis;
using FatigueAlgorithm = AnalysisFatigue::Algorithm.FatigueAlgorithm;
using FatigueGroup = AnalysisFatigue::Algorithm.FatigueGroup;
using Material = AnalysisFatigue::Algorithm.Material;

namespace Tests.AnalysisFatigueTests
{
    public class FatigueAlgorithmTests
    {
        // What DHAnalysis.CreateGroup(0) makes, with its query, and the group's algorithm linked
        // to one stress channel (the panel's calculation runs these steps on a worker thread).
        static FatigueAlgorithm Link(Signal source)
        {
            DHAnalysis analysis = new DHAnalysis();
            analysis.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            FatigueGroup group = (FatigueGroup)analysis.CreateGroup(0);
            group.m_AlgorithmQuery = new DHQuery();
            group.InitialGroup();
            FatigueAlgorithm alg = (FatigueAlgorithm)group.CreateDHAlgorithm(0);
            alg.LinkSourceSignal(new List<Signal> { source });
            return alg;
        }

        static float Value(FatigueAlgorithm alg, int signalType)
        {
            STATDATA[] data;
            alg.DesSignals.Find(s => s.GetSignalType() == signalType).ReadStatDataFromBuffer(0, 0, 1, out data);
            return data[0].statValue;
        }

        [Fact]
        public void MinerDamageOfAKnownStressCycleGivesTheLifeInYears()
        {
            Signal source = new Signal();
            source.SetSampleFreq(100);
            FatigueAlgorithm alg = Link(source);
            alg.SetSelectedMaterial(new Material { ResistDraw = 1000 });

            // 1000 cycles between 0 and 800 MPa
            float[] stress = new float[2001];
            for (int i = 0; i < stress.Length; i++)
                stress[i] = i % 2 == 0 ? 0 : 800;
            alg.CaculateRain(stress);
            alg.CaculateSN(36);

            // the rain flow counts 1000 cycles of range 800 (binned by half range, all below
            // 0.5 x 1000, where the S-N curve gives 1e6 cycles): damage 1000 / 1e6 per 36 s record,
            // so the whole life is 1000 records of 36 s at 8 h a day and 365 days a year
            double years = 1e6 / 1000 * 36 / 3600.0 / 8 / 365;
            Assert.Equal(years, Value(alg, SIGNALTYPE.FATIGUEPREDICTWORKYEAR), 6);
            // less the one year already worked
            Assert.Equal(years - 1, Value(alg, SIGNALTYPE.FATIGUELASTWORKYEAR), 6);
        }

        // A shorter record with smaller cycles after a longer one: the range axis comes from its own cycles only.
        [Fact]
        public void AShorterRecordAfterALongerOneSetsTheRangeAxisFromItsOwnCycles()
        {
            Signal source = new Signal();
            source.SetSampleFreq(100);
            FatigueAlgorithm alg = Link(source);

            // 1000 cycles between 0 and 800 MPa, then 10 between 0 and 100 MPa
            float[] longer = new float[2001];
            for (int i = 0; i < longer.Length; i++)
                longer[i] = i % 2 == 0 ? 0 : 800;
            alg.CaculateRain(longer);
            float[] shorter = new float[21];
            for (int i = 0; i < shorter.Length; i++)
                shorter[i] = i % 2 == 0 ? 0 : 100;
            alg.CaculateRain(shorter);

            // the largest range, 100, rounded up to a whole number of the 8 range bins
            Assert.Equal(8, alg.m_AlgParam.m_RangeNum);
            Assert.Equal(104, alg.m_AlgParam.m_MaxMag);
        }
    }
}
