using System.Collections.Generic;

namespace ParamCommonControl
{
    /// <summary>
    /// 放大器积分单位：加速度积分一次为速度、两次为位移，按工程单位的长度量级给出可选单位。
    /// 积分类型 0 为不积分（只有工程单位本身），1 为一次积分，2 为二次积分。
    /// </summary>
    public static class AmpInstrumentParam
    {
        public static List<string> GetIntergralUnitList(int integralType, string engiUnit)
        {
            List<string> lst = new List<string>();
            switch (integralType)
            {
                case 1:
                    lst.AddRange(new string[] { "mm/s", "cm/s", "m/s" });
                    break;
                case 2:
                    lst.AddRange(new string[] { "μm", "mm", "m" });
                    break;
                default:
                    lst.Add(engiUnit);
                    break;
            }
            return lst;
        }

        /// <summary>
        /// 默认积分单位：列表首项
        /// </summary>
        public static string GetDefaultIntegralUnitCoief(int integralType, string engiUnit)
        {
            return GetIntergralUnitList(integralType, engiUnit)[0];
        }
    }
}
