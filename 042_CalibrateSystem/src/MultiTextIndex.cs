namespace CalibrateSystem
{
    /// <summary>
    /// 标定结果图的文字编号，编号为本处所定(见 config/语言/language.xml)
    /// </summary>
    public static class MultiTextIndex
    {
        public const int XiangPinXingZhi = 60301;   //相频特性
        public const int FuPinXingZhi = 60302;      //幅频特性
    }
}
