namespace Algorithm
{
    /// <summary>
    /// 界面上显示的窗函数名称（名称取自 WIN_TYPE 各成员的说明）
    /// </summary>
    internal static class UiFun
    {
        public static string GetExtraWindowName(WIN_TYPE winType)
        {
            switch (winType)
            {
                case WIN_TYPE.WIN_TYPE_RECTANGLE: return "矩形窗";
                case WIN_TYPE.WIN_TYPE_HANNING: return "汉宁窗";
                case WIN_TYPE.WIN_TYPE_HAMMING: return "汉明窗";
                case WIN_TYPE.WIN_TYPE_FLATTOP: return "平顶窗";
                case WIN_TYPE.WIN_TYPE_TRIANGLE: return "三角窗";
                case WIN_TYPE.WIN_TYPE_BLACKMAN: return "布莱克曼窗";
                case WIN_TYPE.WIN_TYPE_EXPONENT: return "指数窗";
                case WIN_TYPE.WIN_TYPE_FORCE: return "力窗";
                case WIN_TYPE.WIN_TYPE_HANN: return "汉窗";
                case WIN_TYPE.WIN_TYPE_KAISER: return "凯塞窗";
                default: return winType.ToString();
            }
        }
    }
}
