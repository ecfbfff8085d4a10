/*
 * Simple value records for imported model data: a point pairs an ID with a Point3D, while lines
 * and triangles hold only point IDs, in the given order (start then end, or a, b, c), so their
 * coordinates must be looked up by ID.
 */
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Core
{
    internal struct DHPoint
    {
        internal int ID;
        internal Point3D Point;
        internal DHPoint(int id, double x, double y, double z)
        {
            ID = id;
            Point = new Point3D(x, y, z);
        }
    }//End Struct
    internal struct DHLine
    {
        internal int ID;
        internal int[] VectorIDs;
        internal DHLine(int id, int startID, int endID)
        {
            ID = id;
            VectorIDs = new int[2];
            VectorIDs[0] = startID;
            VectorIDs[1] = endID;
        }
    }//End Struct
    internal struct DHTriangle
    {
        internal int ID;
        internal int[] VectorIDs;
        internal DHTriangle(int id, int aID, int bID, int cID)
        {
            ID = id;
            VectorIDs = new int[3];
            VectorIDs[0] = aID;
            VectorIDs[1] = bID;
            VectorIDs[2] = cID;
        }
    }//End Struct
}
