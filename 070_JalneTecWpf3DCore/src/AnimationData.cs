/*
 * Holds per-node animation offsets. AnimationData keeps a list of AnimationPosition entries, and
 * each entry carries a node number, an interpolation flag, a mesh id and an AnimationVector offset
 * whose fields depend on its coordinate system.
 */
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;
using ObdeVio;

namespace JalneTec.Wpf3D.Core
{
    public class AnimationData
    {
        public IList<AnimationPosition> AnimationPositions { get; private set; }

        public AnimationData()
        {
            AnimationPositions = new List<AnimationPosition>();
        }
    }

    public class AnimationPosition
    {
        public bool IsInterpolation { get; set; }

        public string MeshId { get; set; }

        public string NodeNo { get; set; }

        public AnimationVector Offset { get; set; }

        public AnimationPosition()
        { }

        public AnimationPosition(bool isInterpolation, string nodeNo, ObdeVio.CoordSystem coordSys, double x, double y, double z)
        {

            AnimationVector vector = new AnimationVector();
            IsInterpolation = isInterpolation;
            NodeNo = nodeNo;
            vector.CoordinateSystem = coordSys;
            // The three numbers are mapped by coordinate system: spherical fills R, Theta and Phi;
            // cylindrical fills R, Theta and Z; any other system fills X, Y and Z. For example,
            // (Cylindrical, 2, 0.5, 3) gives R=2, Theta=0.5, Z=3. MeshId is left unset here.
            if (coordSys == CoordSystem.Spherical)
            {
                vector.R = x;
                vector.Theta = y;
                vector.Phi = z;
            }
            else if (coordSys == CoordSystem.Cylindrical)
            {
                vector.R = x;
                vector.Theta = y;
                vector.Z = z;
            }
            else
            {
                vector.X = x;
                vector.Y = y;
                vector.Z = z;
            }
            Offset = vector;
        }
    }
}
