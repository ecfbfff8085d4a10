extern alias SpeedMileChat;
using Algorithm;
using Xunit;
using SpeedMileParam = SpeedMileChat::ViewControl.SpeedMileParam;
using SpeedMileAnalysis = SpeedMileChat::ViewControl.SpeedMileAnalysis;

namespace Tests.SpeedMileChatTests
{
    public class SpeedMileParamTests
    {
        class Alg : DHAlgorithm { public override Signal CreateSignal(int signalType) { return null; } }

        [Fact]
        public void EachSourceSignalGetsAnEntryFoundByReferenceAndClearedByRemoveAll()
        {
            Alg alg = new Alg();
            Signal a = new Signal(), b = new Signal();
            alg.SourceSignals.Add(a);
            alg.SourceSignals.Add(b);
            SpeedMileParam param = new SpeedMileParam();
            param.AddAnalysis(alg);

            Assert.Equal(2, param.GetAllAnalysis().Count);
            SpeedMileAnalysis found = param.GetSelectAnalysis(b);
            Assert.Same(b, found.Signal);
            Assert.Same(alg, found.SpeedAndMileageAlgorithm);
            Assert.Null(param.GetSelectAnalysis(new Signal()));

            param.RemoveAll();
            Assert.Null(param.GetSelectAnalysis(a));
        }
    }
}
