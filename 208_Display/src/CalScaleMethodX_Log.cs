/*
 * Places a value on a logarithmic horizontal axis, where the ratio is pixels per decade above the
 * minimum.
 */
using System;

namespace Display
{
    public class CalScaleMethodX_Log : CalScaleMethod
    {
        public override int GetCoordScalePels(double dbData, double dbMin, double dbRatio, int nMinPos)
        {
            int nPels;
            if (dbData < dbMin)
            {
                nPels = nMinPos;
                return nPels;
            }

            // Example: min 10, value 100, ratio 200 gives start + 200.
            nPels = nMinPos + (int)(dbRatio * Math.Log10(dbData / dbMin));
            return nPels;
        }
    }
}
