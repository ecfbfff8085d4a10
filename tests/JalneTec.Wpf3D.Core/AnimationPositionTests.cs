using JalneTec.Wpf3D.Core;
using ObdeVio;
using Xunit;

namespace Tests.JalneTec.Wpf3D.CoreTests
{
    public class AnimationPositionTests
    {
        [Fact]
        public void OffsetIsReadInTheGivenCoordinateSystem()
        {
            AnimationVector s = new AnimationPosition(false, "1", CoordSystem.Spherical, 1, 2, 3).Offset;
            AnimationVector c = new AnimationPosition(false, "1", CoordSystem.Cylindrical, 1, 2, 3).Offset;
            AnimationVector r = new AnimationPosition(true, "1", CoordSystem.Rectangular, 1, 2, 3).Offset;
            Assert.Equal(new[] { 1.0, 2, 3 }, new[] { s.R, s.Theta, s.Phi });
            Assert.Equal(new[] { 1.0, 2, 3 }, new[] { c.R, c.Theta, c.Z });
            Assert.Equal(new[] { 1.0, 2, 3 }, new[] { r.X, r.Y, r.Z });
            Assert.Equal(0, s.Z);
        }
    }
}
