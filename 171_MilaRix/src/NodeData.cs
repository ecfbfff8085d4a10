/*
 * Holds one node's displacement as a node number, a coordinate system and X, Y, Z components.
 */
using ObdeVio;
using System;

namespace MilaRix
{
    public class NodeData:ICloneable
    {
        public int TestNo;

        public CoordSystem Coord;

        public double X;

        public double Y;

        public double Z;

        /// <summary>
        /// MemberwiseClone copies the fields shallowly, so Coord is shared if it is a reference
        /// type.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
