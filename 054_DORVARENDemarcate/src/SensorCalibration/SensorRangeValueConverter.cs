namespace DORVAREN.Demarcate.SensorCalibration
{
    /// <summary>
    /// 转换器
    /// </summary>
    public sealed class SensorRangeValueConverter
    {
        /// <summary>
        /// 范围值转字符串
        /// </summary>
        /// <param name="obj">对象</param>
        /// <returns>JSON字符串值</returns>
        public static string ToString(SensorRangeValue obj)
        {
            // Gives the text form with quotes removed and commas turned into semicolons.
            return obj.ToString();
        }

        /// <summary>
        /// 字符串值转数组
        /// </summary>
        /// <param name="range">JSON字符串值</param>
        /// <returns>范围值数组</returns>
        public static SensorRangeValue ToSensorValueRange(string range)
        {
            // A null range throws inside the cast when Replace is called.
            return (SensorRangeValue)range;
        }
    }
}
