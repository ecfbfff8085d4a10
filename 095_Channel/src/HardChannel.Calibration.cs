namespace Channel
{
    /// <summary>
    /// 标定(054 DemarcateLib)用到的通道成员：二级放大器、校零采集的通道类型和标定参数保存的测量类型
    /// </summary>
    public partial class HardChannel
    {
        //通道带二级放大器(二级调理)：标定范围为二级调理时选用；树中无处置位，恒为 false
        public bool m_bExistSecondAmp;

        //校零采集时的放大器通道类型：设备未给出另外的标定类型时即通道自身的类型(ChannelType)，不必切换
        public int GetCalibrateAcqChannelType()
        {
            return ChannelType;
        }

        //标定参数保存的测量类型
        public static class MeasureKind
        {
            //测力天平：应变平衡各处(GetShowParamList、UsefullChannels)所用的应变片通道类型
            public const int MEASURE_FORCEBALANU = (int)MEASURE_TYPE.MEASURE_TYPE_STRAINMETER;
        }
    }
}
