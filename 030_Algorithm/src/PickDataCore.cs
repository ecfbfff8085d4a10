namespace Algorithm
{
    /// <summary>
    /// 从采集包中挑出单轮信号数据的基类，按信号的测量类型选择派生类
    /// </summary>
    public class PickDataCore
    {
        protected TimeSignal m_TimeSignal;          //数据所属的单轮信号
        protected KeyPhaseProcess m_PhaseProcess;   //转速（键相）处理，非转速通道为null

        /// <summary>
        /// 转速通道（含测转速的脉冲计数通道）新解析方式（bSerialRennelia）用连续转速取数，其它转速通道用转速取数；
        /// 频率、脉冲计数通道按测量类型用各自的取数类；其余用通用取数
        /// </summary>
        public static PickDataCore CreatePickCore(TimeSignal signal, KeyPhaseProcess process, bool bSerialRennelia)
        {
            if (signal.GetTimeAttri().IsRotateRennelia())
            {
                if (bSerialRennelia)
                {
                    return new PickDataCore_SerialRennelia();
                }
                return new PickDataCore_Rennelia();
            }
            switch (signal.GetMeasureType())
            {
                case (int)Channel.MEASURE_TYPE.MEASURE_TYPE_FREQ:
                    return new PickDataCore_Freq();
                case (int)Channel.MEASURE_TYPE.MEASURE_PULSE_COUNTER:
                    return new PickDataCore_Pulse();
            }
            return new PickDataCore_Common();
        }

        public virtual void Init(TimeSignal signal, KeyPhaseProcess process)
        {
            m_TimeSignal = signal;
            m_PhaseProcess = process;
        }

        /// <summary>
        /// 处理采集包中本信号的nBufferCount个点，挑出的数据放到lstvalidbuffer的nvalidoffset处
        /// </summary>
        public virtual void NewProcessData(ref DataProcessInfo info, int nMacDataOffset, int nvalidoffset, int nBufferCount, float[] lstvalidbuffer)
        {
        }
    }
}
