/*
 * Places a value on a logarithmic vertical axis: decades above the minimum times the ratio,
 * subtracted from the bottom pixel.
 */
using System;

namespace Display
{
    //竖轴 对数坐标 公式
    public class CalScaleMethodY_Log : CalScaleMethod
    {
        public override int GetCoordScalePels(double dbData, double dbMin, double dbRatio, int nMinPos)
        {
            int nPels;
            // Values below the minimum stay at the bottom pixel.
            if (dbData < dbMin)
            {
                nPels = nMinPos;
                return nPels;
            }

            nPels = nMinPos - (int)(dbRatio * Math.Log10(dbData / dbMin));

            return nPels;
        }
    }
}
