using System;
using System.Collections.Generic;
using Channel;

namespace Algorithm
{
    public partial class AnalysisTime
    {
        /// <summary>
        /// 第一个时域信号的采样开始时间（DateTime.ToBinary），没有信号时为0
        /// </summary>
        public long GetFirstTriggerTime()
        {
            foreach (Group group in m_Groups)
            {
                foreach (Signal signal in group.GetAllDesSignals())
                    return signal.GetStartSampleTime(0);
            }
            return 0;
        }

        /// <summary>
        /// 采样开始成功：所有信号记下采样开始时间（DateTime.ToBinary）
        /// </summary>
        public void SetStartSampleOK(long sampleTime)
        {
            foreach (Group group in m_Groups)
            {
                foreach (Signal signal in group.GetAllDesSignals())
                    signal.SetSampleTime(sampleTime);
            }
        }

        /// <summary>
        /// 通道最后一个数据的时刻：开始时间 + 数据点数 / 采样频率，没有时域信号时为空
        /// </summary>
        public string GetChannelLastDateTimeShowValue(HardChannel channel)
        {
            TimeSignal signal;
            TimeAlgorithm alg;
            if (!FindTimeSignal(channel, out signal, out alg) || signal.GetSampleFreq() <= 0)
                return "";
            DateTime start = DateTime.FromBinary(signal.GetStartSampleTime(0));
            return start.AddSeconds(signal.GetTotalDataCount() / (double)signal.GetSampleFreq()).ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        /// <summary>
        /// 新加入组的信号建立后，各组的信号分析要求更新
        /// </summary>
        public void AnalysisSignalUnion()
        {
            foreach (Group group in m_Groups)
                group.UpdateGroup();
        }
    }
}
