/*
 * Lets sets and LINQ treat two Position3D values as equal when Position3D.Equals does, meaning
 * same id and same point.
 */
using System;
using System.Collections.Generic;



namespace JalneTec.Wpf3D.Domain
{
    public class Position3DEqualityComparer : IEqualityComparer<Position3D>
    {
        #region IEqualityComparer<Position3D> 成员

        public bool Equals(Position3D x, Position3D y)
        {
            return x.Equals(y);
        }

        public int GetHashCode(Position3D obj)
        {
            return obj.GetHashCode();
        }

        #endregion
    }
}
