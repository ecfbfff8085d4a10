/*
 * Compares data points by their X coordinate alone, within a tolerance, for use in calls that take
 * an IEqualityComparer.
 */
using System;
using System.Collections.Generic;
using QUANOFEN;
using System.Windows;
namespace ViewControl
{
    public class DistinctXValue : IEqualityComparer<DataPoint>
    {
        private double _precision;
        public DistinctXValue(double precision)
        {
            this._precision = precision;
        }

        bool IEqualityComparer<DataPoint>.Equals(DataPoint x, DataPoint y)
        {
            var dp1 = x.Point ;
            var dp2 = y.Point;

            // With precision 0.01, X values 1.000 and 1.005 compare equal, while 1.000 and 1.02 do
            // not.
            if (Math.Abs(dp1.X - dp2.X)  < this._precision )
            {
                return true;
            }
            return false;
        }

        int IEqualityComparer<DataPoint>.GetHashCode(DataPoint obj)
        {
            // This is the comparer's own hash, so every point gets the same value and hashing
            // callers fall back to Equals for each pair.
            return base.GetHashCode();
        }
    }
}
