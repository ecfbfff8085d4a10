namespace Channel
{
    /// <summary>
    /// 应变温度通道参数：温度 = 测量值 * 温度系数 + 温度零点
    /// </summary>
    public class StrainTemp : SignalBaseParam
    {
        public float m_fltTempCoief = 1;    //温度系数(斜率)
        public float m_fltTempZero;         //温度零点(截距)
    }
}
