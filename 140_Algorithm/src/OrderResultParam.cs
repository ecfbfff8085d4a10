using AnalysisInterface;
namespace Algorithm
{
    /// <summary>
    /// 转速跟踪算法结果输出
    /// </summary>
    public class OrderResultParam
    {
        /// <summary>
        /// 分析模式
        /// </summary>
        public OrderAnalysisModel AnalysisModel;
        /// <summary>
        /// 算法分析步骤
        /// </summary>
        public OrderDealStep DealStep;
        /// <summary>
        /// 算法CAN输出
        /// </summary>
        public float CanSpeed;
        /// <summary>
        /// 算法时间输出
        /// </summary>
        public float Time;
        /// <summary>
        /// CAN平稳状态转速输出
        /// </summary>
        public float EffectiveCanSpeed;
        /// <summary>
        /// 时间平稳状态转速输出
        /// </summary>
        public float EffectiveTime;

        /// <summary>
        /// 序列数据集
        /// </summary>
        public float[] SerialData;
        /// <summary>
        /// 最后一个序列的X值（单位（s））
        /// </summary>
        public float LastSerialXData;
        /// <summary>
        /// 最后一个序列的XYZ中X的下标
        /// </summary>
        public int LastSerialXPosition;

        /// <summary>
        /// YData数据的下标
        /// </summary>
        public long Postion;
        /// <summary>
        /// SerialAnaylizeAlgorithm中nStep的数值--为了第2步计算（角加速初度）
        /// </summary>
        public double nStep;
        /// <summary>
        /// SerialAnaylizeAlgorithm中nSerialData的数值--为了第2步计算（角加速初度）
        /// </summary>
        public int SerialDataIndex;

        /// <summary>
        /// 构造函数
        /// </summary>
        public OrderResultParam()
        {
        }
    }
}
