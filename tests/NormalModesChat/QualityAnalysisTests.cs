extern alias NormalModesChat;
using Xunit;
using NM = NormalModesChat::ViewControl;

namespace Tests.NormalModesChatTests
{
    public class QualityAnalysisTests
    {
        [Fact]
        public void ModalMass_IsTheShapeWeightedByTheMassesTypedPerPoint()
        {
            NM.QualityAnalysis quality = new NM.QualityAnalysis();
            // a mode shape over two measuring points (tags 11 and 12)
            quality.Init(new float[] { 1f, 2f }, new int[] { 11, 12 });
            Assert.Equal(11, quality.QualityItems[0].ID);
            quality.QualityItems[0].Quality = 3f;
            quality.QualityItems[1].Quality = 4f;

            float[] matrix;
            int size = 0;
            float mm = 0;
            Assert.True(quality.Caculate(out matrix, ref size, ref mm));

            Assert.Equal(2, size);
            Assert.Equal(new float[] { 3f, 0f, 0f, 4f }, matrix);
            // 1*3*1 + 2*4*2
            Assert.Equal(19f, mm);
            Assert.Equal("19", quality.FinalMMDisplay);

            // a new shape over the same points keeps the masses typed
            quality.Init(new float[] { 1f, 1f }, new int[] { 11, 12 });
            Assert.True(quality.Caculate(out matrix, ref size, ref mm));
            Assert.Equal(7f, mm);
        }
    }
}
