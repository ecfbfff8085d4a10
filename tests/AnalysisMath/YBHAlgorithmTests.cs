extern alias AnalysisMath;
using System.Collections.Generic;
using System.IO;
using Algorithm;
using Xunit;
using YBHAlgorithm = AnalysisMath::Algorithm.YBHAlgorithm;
using YBHGroup = AnalysisMath::Algorithm.YBHGroup;
using YBHSignal = AnalysisMath::Algorithm.YBHSignal;

namespace Tests.AnalysisMathTests
{
    public class YBHAlgorithmTests
    {
        static Signal Gauge(string name)
        {
            Signal signal = new Signal();
            signal.SetSignalType(SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            signal.ChangeSignalName(name);
            return signal;
        }

        // A 0°/45°/90° rosette (type DRA, gauge slots 0, 1 and 2) in a YBH group, live or on a stored
        // run (its results stored in the group's folder), as the view's rows link it: its principal
        // strains come from the three gauge readings.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RectangularRosetteGivesPrincipalStrainsFromItsThreeGauges(bool online)
        {
            YBHGroup group = new YBHGroup();
            group.m_AlgorithmQuery = new DHQuery();
            group.SetOnLineStatus(online);
            group.SetDir(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            group.SetYBHType(1);
            YBHAlgorithm alg = group.CreateYBHAlgorithm();

            Signal g0 = Gauge("g0"), g45 = Gauge("g45"), g90 = Gauge("g90");
            alg.LinkSourceSignal(g0, 0);
            alg.ChangeSourceSignal(g45, 1);
            alg.ChangeSourceSignal(g90, 2);

            // 500, 400 and 100 microstrain: centre 300, radius sqrt(200² + 100²)
            Dictionary<Signal, float[]> result = alg.CalResult(new Dictionary<Signal, float[]>
            {
                { g0, new float[] { 500f } }, { g45, new float[] { 400f } }, { g90, new float[] { 100f } }
            });

            Dictionary<int, float> byType = new Dictionary<int, float>();
            foreach (KeyValuePair<Signal, float[]> pair in result)
                byType[((YBHSignal)pair.Key).GetYBHAttri().m_nDataType] = pair.Value[0];
            Assert.Equal(523.607f, byType[0], 2);   // E1
            Assert.Equal(76.393f, byType[1], 2);    // E2
        }
    }
}
