/*
 * Holds the selected signal and the sampling settings that subclasses use to fetch its value. The
 * owner sets the start flag, statistic type, analysis mode, instant index, position and interval
 * through setters, then calls GetDataFromSignal. Subclasses override that method to fill
 * m_CurrentObjValue, which GetCurrentValue then returns as a double.
 */
using Algorithm;


namespace ViewControl
{
    public class BaseGetSignalValue
    {
        //获取信号的参数和获取之后信号值存放在这里
        public Signal m_SelectSignal { get; set; }
        public int m_SignalType { get; set; }//判断该信号属于瞬时信号还是统计信号。
        public string m_SerialNumber { get; set; }
        public string m_RunSerialNumber { get; set; }
        //瞬时表上所需要的一些传入参数
        protected bool m_isAnalysisChat;//是否分析图表
        protected bool m_isStartSample;//是否开始采样
        protected long m_nLastPosition;//最后一个参数的值
        protected double m_nPosAfter;       //指针参数，最初是列表，改为当前序列指针值，最大值sample.postmax
        /// <summary>
        /// Sampling interval; 0.1 until SetIntervalTime replaces it.
        /// </summary>
        protected double m_IntervalTime =0.1;
        protected int m_nInstantIndex;	//统计瞬时参数时，表明当前参数的范围
        protected int m_nStatType; //判断该信号属于瞬时信号还是统计信号。
        public BaseGetSignalValue()
        {

        }
        //1.//设置是否开始
        public void SetIsStartSample(bool isStartSample)
        {
            m_isStartSample = isStartSample;
        }

        

        //2.//设置所属的信号类型
        //定义结构后为获取瞬时信号和统计信号
        public void SetStatType(int nStatType)
        {
            m_nStatType = nStatType;
        }

        //3.//设置是否分析图表
        public void SetIsAnalysisChat(bool isAnalysisChat)
        {
            m_isAnalysisChat = isAnalysisChat;
        }

        public void SetInstantIndex(int nInstantIndex)
        {
            m_nInstantIndex = nInstantIndex;
        }

        public void SetPosAfter(double nPosAfter)
        {
            m_nPosAfter = nPosAfter;
        }

        public void SetIntervalTime(double nIntervalTime)
        {
            m_IntervalTime = nIntervalTime;
        }
        /// <summary>
        /// Empty here; a subclass's override is what stores a fetched value in m_CurrentObjValue.
        /// </summary>
        public virtual void GetDataFromSignal()
        {

        }





        #region 用于计算的函数

        //获取当前数据
        public double GetCurrentValue()
        {
            // Before any value is stored the result is 0. Otherwise the object is unboxed, so it
            // must hold a boxed double.
            if (m_CurrentObjValue == null)
            {
                
                return 0;
            }
            return (double)m_CurrentObjValue;
        }

       

       

      

        protected object m_CurrentObjValue;

        #endregion
    }
}
