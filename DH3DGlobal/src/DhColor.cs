namespace DH3DGlobal
{
    /// <summary>
    /// 云图着色方式
    /// </summary>
    public enum DhColor
    {
        /// <summary>
        /// 伪彩色渐变，并按数据序列的透明度(Opacity)叠加在背景图上
        /// </summary>
        DhColorAlphaGradient
    }
}
