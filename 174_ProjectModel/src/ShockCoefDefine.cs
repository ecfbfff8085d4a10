/*
 * Shared constants for the shock coefficient model: the signal type id, XML element names and text
 * ids for localized labels.
 */
namespace ProjectModel
{
    public class ShockCoefDefine
    {
        /// <summary>
        /// ShockCoefSignal stamps 802 on both its header and its attributes.
        /// </summary>
        public const int Signal_Type_ShockCoef = 802;

        /// <summary>
        /// 算法函数库
        /// </summary>
        public const int ShockCoef_ALGORITHM = 2;

        /// <summary>
        /// 总值节点
        /// </summary>
        public const int ShockCoef_Group = 2;

        #region XML字符串
        /// <summary>
        ///  冲击系数属性
        /// </summary>
        public const string Xml_ShockCoefParam = "ShockCoefParam";
        /// <summary>
        /// Calresult
        /// </summary>
        public const string Xml_CalResult = "CalResult";
        #endregion

        #region
        /// <summary>
        /// Text 2851 titles the group, and text 2852 is appended to signal names in the view.
        /// </summary>
        public const int GroupName = 2851;
        public const int Shock = 2852;
        #endregion

        public const string ShortName = "ShockCoef";
    }
}
