extern alias ShapeView;
using ObdeVio;
using PelviFen;
using Xunit;
using NodeData = ShapeView::MilaRix.NodeData;
using ShapeHelper = ShapeView::MilaRix.ShapeHelper;

namespace Tests.ShapeViewTests
{
    public class ShapeHelperTests
    {
        /// <summary>One animation frame of a measured mode-shape point: with IsCalPhase unset the phase
        /// snaps to +90 (a positive phase), the value goes on the axis of Dir and "-" flips it.</summary>
        [Fact]
        public void FrameDisplacementGoesOnTheDirAxisWithThePhaseSnapped()
        {
            // Coordinate 0 is Cartesian; direction 5 is "Z-".
            ModalMeaShape shape = new ModalMeaShape { MeaNodeID = 7, Coordinate = 0, Direction = 5, ForceType = "MEASUER_FORCE", ScfcMag = 2, ScfcPhase = 30 };

            // A quarter period (25 frames per period): 2·cos(90° + 90°) = -2, flipped by "Z-".
            NodeData nd = ShapeHelper.CreateNodeData(shape, 6.25f);
            Assert.Equal(7, nd.TestNo);
            Assert.Equal(CoordSystem.Rectangular, nd.Coord);
            Assert.Equal(0.0, nd.X);
            Assert.Equal(0.0, nd.Y);
            Assert.Equal(2.0, nd.Z, 6);

            Assert.Equal(0.0, ShapeHelper.CreateNodeData(shape, 0f).Z, 6);
        }
    }
}
