/*
 * Places a value on a linear vertical axis, subtracting from the bottom pixel because screen Y
 * grows downward.
 */
namespace Display
{
    //竖轴 普通线性坐标 公式
    public class CalScaleMethodY_Lin : CalScaleMethod
    {
        public override int GetCoordScalePels(double dbData, double dbMin, double dbRatio, int nMinPos)
        {
            int nPels = nMinPos - (int)((dbData - dbMin) * dbRatio);

            return nPels;
        }
    }
}
