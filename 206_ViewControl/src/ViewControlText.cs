namespace ViewControl
{
    /// <summary>
    /// 视图控件用到的多语言文本ID（与HammerHitWindow、RefLineWindow中同一用途的ID一致）
    /// </summary>
    public static class ViewControlText
    {
        public const int RefSpec = 3284;
        public const int Ex_RefSpecUpFreqIsInvalid = 10824;
        public const int Ex_RefSpecLowFreqIsInvalid = 10825;
        public const int Ex_RefSpecEachValueIsRequired = 10826;
        public const int Ex_RefSpecFreqIsNeedIncrease = 10827;
    }

    public static class CfgResText
    {
        public const int IDS_XMLTipFilter = 4066;
    }

    public static class IDS
    {
        public const int IDS_TipOpenExcel = 3711;
        public const int Ex_CommonError = 19411;
    }

    /// <summary>
    /// 报警设置界面的文本ID
    /// </summary>
    public static class LangID
    {
        public const int ALARM_USE_UP = 20601;
        public const int ALARM_USE_LOW = 20602;
        public const int ALARM_USE_FIRSTUP = 20603;
        public const int ALARM_USE_FIRSTLOW = 20604;
        public const int ALARM_TIPMSG1 = 20605;
        public const int ALARM_TIPMSG2 = 20606;
        public const int Str_ExashState_DelCurrent = 13;   //删除(107 设备状态图右键菜单，同114的删除项)
    }
}

namespace CommonString
{
    public static class Common
    {
        /// <summary>
        /// 参数界面的文本ID
        /// </summary>
        public enum StringID
        {
            XAXIS_TYPE_TIME = 20611,
            XAXIS_TYPE_FORCE,
            YAXIS_TYPE_AMPLITUDE,
            YAXIS_TYPE_SPECTRUM,
            YAXIS_TYPE_PHASE,
            DB_Config,
            TABLE_TITLE,
        }
    }
}

namespace Display
{
    /// <summary>
    /// 清除标注/标签时的确认文本ID
    /// </summary>
    public enum StringIndex
    {
        S2N_IDC_BN_CLEAR_NOTE = 20621,
        S3N_IDC_BN_CLEAR_LABEL,
    }

    /// <summary>
    /// 允许画对数导向线的信号类型（A/B/C/D计权与线性频率分析）
    /// </summary>
    public enum IASMainCmdEnum
    {
        IASCMD_AFREQ = 1001,
        IASCMD_BFREQ,
        IASCMD_CFREQ,
        IASCMD_DFREQ,
        IASCMD_LFREQ,
    }
}
