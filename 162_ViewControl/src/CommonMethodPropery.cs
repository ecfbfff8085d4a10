namespace Algorithm
{
    /// <summary>
    /// 训练(刚度曲线)用到的信号工程量纲类型(Signal.GetMeterageType)。
    /// No file records these two values; they are chosen apart from every other meterage type
    /// (as Define.ChannelMeterage.LINE1 is).
    /// </summary>
    public static class CommonMethodPropery
    {
        public enum TraningMeterType
        {
            同步旋转机 = 1001,     //转速(X轴)
            通频趋势 = 1002,       //通频趋势(Y轴)
        }
    }
}
