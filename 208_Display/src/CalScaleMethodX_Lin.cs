/*
 * Places a value on a linear horizontal axis: start pixel plus its offset from the minimum times
 * pixels per unit.
 */
namespace Display
{
    //横轴 普通线性坐标 公式
    public class CalScaleMethodX_Lin : CalScaleMethod
    {
        public override int GetCoordScalePels(double dbData, double dbMin, double dbRatio, int nMinPos)
        {
            int nPels = nMinPos + (int)((dbData - dbMin) * dbRatio);
            return nPels;
        }
    }
}
