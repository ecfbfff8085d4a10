namespace Algorithm
{
    /// <summary>
    /// 速度/里程信号属性
    /// </summary>
    public class SpeedAndMileageAttri : SignalAttri
    {
        /// <summary>速度里程算法参数</summary>
        public SpeedAndMileageParam m_SpeedAndMileageParam = new SpeedAndMileageParam();
    }
}
