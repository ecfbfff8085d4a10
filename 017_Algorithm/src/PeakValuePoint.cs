/*
 * A peak point as a float x and y pair, set once by the constructor.
 */
namespace Algorithm
{
    //峰值点对象。
    //包含两个成员变量：峰值在x轴的数值,y轴的数值。
    internal class PeakValuePoint
    {
        public float xData;
        public float yData;

        //构造函数
        public PeakValuePoint(float _xdata, float _ydata)
        {
            xData = _xdata;
            yData = _ydata;
        }
    }
}
