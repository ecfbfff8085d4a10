namespace Algorithm
{
    /// <summary>
    /// 开关量输出的一个报警源：开关量源按报警值比较，其它信号按m_nAvgDataCount点的均值和上下限比较
    /// </summary>
    public class IOAlarmChannel
    {
        public Signal m_Signal;                 //报警源信号
        public bool m_IsIOSignal;               //源信号是否是开关量信号
        public float m_fltAlarmValue;           //开关量源的报警值
        public float m_fltRefUpValue;           //均值上限
        public float m_fltRefLowValue;          //均值下限
        public int m_nAvgDataCount;             //求均值的点数
        public OverlapBlockData m_BlockData;    //分块取数的缓存
    }
}
