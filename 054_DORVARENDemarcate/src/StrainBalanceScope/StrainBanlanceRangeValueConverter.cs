using System.Web.Script.Serialization;

namespace DORVAREN.Demarcate.StrainBalanceScope
{
    /// <summary>
    /// 应变平衡配置下载配置转换器说明
    /// </summary>
    public sealed class StrainBanlanceRangeValueConverter
    {
        /// <summary>
        /// 将对象转换为字符串，用于写设备
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToString(StrainBalanceRangeValue obj)
        {
            // Gives the semicolon-separated text form defined by StrainBalanceRangeValue.
            return obj.ToString();
        }

        /// <summary>
        /// 将字符串编译成StrainBalanceRangeValue对象
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static StrainBalanceRangeValue ToStrainBalanceRange(string range)
        {
            // Uses the explicit string conversion, so the text must match what ToString produces.
            return (StrainBalanceRangeValue)range;
        }
    }
}
