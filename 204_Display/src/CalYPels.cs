namespace Display
{
    /// <summary>
    /// Y轴数值与屏幕坐标的换算基类；线性、对数等子类给出具体换算.
    /// </summary>
    public class CalYPels : CalPels
    {
        public virtual int GetYAxisScreenPosition(double dbYValue)
        {
            return 0;
        }
        public virtual float GetYAxisScreenFltPosition(double dbYValue)
        {
            return 0;
        }
        public virtual bool GetValueFromPels(int nYPels, out double dbValue)
        {
            dbValue = 0;
            return false;
        }
    }
}
