namespace CommonReport.Lorravio
{
    /// <summary>
    /// 振动报告界面的文本编号(MultiLanguage)；编号未见记录，取报告名33272之后的编号
    /// </summary>
    static class LangItem
    {
        public const int noData = 33273;
        public const int TimeIntervalFormat = 33274;
        public const int TimeScaleFormat = 33275;
        public const int TimeScaleAndIntervalFormat = 33276;
        public const int StartTimeFormat = 33277;
        public const int EndTimeFormat = 33278;
        public const int BS6472 = 33279;
        public const int USBM = 33280;
        public const int BS6472Abbr = 33281;
        public const int USBMAbbr = 33282;
        /// <summary>
        /// 以逗号分隔的时间单位，顺序同TimeType
        /// </summary>
        public const int TimeType = 33283;
    }
}
