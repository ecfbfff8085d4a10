using System.Web.Script.Serialization;

namespace DORVAREN.Demarcate.StrainValue
{
    /// <summary>
    /// 量程转换类
    /// </summary>
    public sealed class StrainRangeValueConverter
    {
        /// <summary>
        /// 量程转换类
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToString(StrainRangeValue obj)
        {
            // Gives the semicolon-separated text form defined by StrainRangeValue.
            return obj.ToString();
        }
        /// <summary>
        /// 将字符串解析为StrainRangeValue
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static StrainRangeValue ToStrainValueRange(string range)
        {
            // Uses the explicit string conversion, so the text must be in the form that ToString
            // writes.
            return (StrainRangeValue)range;
        }
    }
}
