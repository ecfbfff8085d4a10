/*
 * Groups the state for one real-time octave analysis: signal, windowing, FFT and averaging
 * objects, data buffers, the block size per pass, and the X and result arrays that get plotted.
 */
using Algorithm;

namespace ViewControl
{
    /// 实时倍频程运算参数
    internal class OctaveChatParam
    {
        public double m_Delta;      //倍频程算法延时
        /// <summary>
        /// Not created in the constructor, so it stays null until a caller assigns it.
        /// </summary>
        public Signal m_Signal;   //信号对象　　 
        public Octave m_Octave;   //倍频程对象
        public AddWindow m_AddWindow;   //加窗口对象
        public FFT m_FFT;   //FFT变换

        //平滑类型　
        public OverlapBlockData m_AverageWrap; //滑动平均
        public ComplexAverage m_Average;   //真正的平滑算法对象，可能使用滑动平均实现

        public DataBuffer m_DataBuffer;  // 数据缓冲区　　
        public ProcessData m_ProcessData;   //暂时将数据存放起来

        public int m_AnalysisCount;//一次处理的个数启用Chart的AnalysisCount属性
        public bool m_bCal;  //是否进行判断
        public CalInfo m_CalInfo; //判断依据　　
        //中间结果类别计算
        public int nCalResultBlockIndex; //0 or 1 ，表示可用的数据
        //绘图数据
        public float[] lstResultData = null;
        public float[] lstXData = null;

        /// <summary>
        /// Each instance gets its own new algorithm objects, with the block size starting at 1024
        /// and the delay at 1.
        /// </summary>
        public OctaveChatParam()
        {
            m_Delta = 1;
            m_Octave = new Octave();
            m_AddWindow = new AddWindow();
            m_AverageWrap = new OverlapBlockData();
            m_FFT = new FFT();
            m_AnalysisCount = 1024; //导出提取数据从100-1024

            m_Average = new ComplexAverage();
            m_DataBuffer = new DataBuffer(1);// 缓冲池要与实际使用时一致，比如实际使用16,则此处也取16 
            m_ProcessData = new ProcessData();
        }
    }
}
