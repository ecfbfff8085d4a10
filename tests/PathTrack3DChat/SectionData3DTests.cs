extern alias PathTrack3DChat;
using PathTrack3DChat::ViewControl;
using Xunit;

namespace Tests.PathTrack3DChatTests
{
    public class SectionData3DTests
    {
        [Fact]
        public void BuildGeometry_PlacesCurveAtPlaneHeight_AndCenterAtMean()
        {
            SectionData3D section = new SectionData3D(2);
            section.BuildGeometry(2, new float[] { 1, 3, 99 }, new float[] { 2, 4, 99 }, 0.5f);

            Assert.Equal(2, section.Curve.Count);
            Assert.Equal(new float[] { 1, 2, 1 }, section.Start);
            Assert.Equal(new float[] { 3, 4, 1 }, section.Curve[1]);
            Assert.Equal(new float[] { 2, 3, 1 }, section.Center);
        }
    }
}
