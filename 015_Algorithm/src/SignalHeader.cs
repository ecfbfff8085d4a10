using System;
using System.Runtime.InteropServices;

namespace Algorithm
{
    /// <summary>
    /// 信号头：保存到数据文件中的信号采样参数，按顺序布局以便用ObjectBytesMutualConvert读写。
    /// 由SignalAttri更新(UpdateHeader)，离线信号从文件读回。
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class SignalHeader
    {
        public int m_SignalType;
        /// <summary>
        /// 硬件采样频率
        /// </summary>
        public float m_SampleFrequency;
        public int m_SampleMode;
        public int m_SampleTrigMode;
        public long m_SampleStartTime;
        public long m_TotalDataCount;
        public int m_SampleBlockSize;
        public int m_AnalysisBlockSize;
        public int m_DelayDepth;
        public int m_MeasureType;
        public int m_MeterageType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string m_EngUnit = "";
        public ModalParam m_ModalParam = new ModalParam();

        /// <summary>
        /// 采样参数(频率、方式、触发、时间、块大小、延迟)是否与信号属性一致
        /// </summary>
        public bool IsHeaderSampleParamIsSame(SignalAttri attri)
        {
            return m_SampleFrequency == attri.GetHardSampleFreq()
                && m_SampleMode == attri.m_SampleMode
                && m_SampleTrigMode == attri.m_TrigMode
                && m_SampleStartTime == attri.m_SampleStartTime
                && m_SampleBlockSize == attri.m_SampleBlockSize
                && m_AnalysisBlockSize == attri.m_AnalysisBlockSize
                && m_DelayDepth == attri.m_DelayDepth;
        }

        /// <summary>
        /// 所有参数是否与信号属性一致
        /// </summary>
        public bool IsSameParam(SignalAttri attri)
        {
            return IsHeaderSampleParamIsSame(attri)
                && m_SignalType == attri.m_SignalType
                && m_TotalDataCount == attri.m_TotalDataCount
                && m_MeasureType == attri.m_MeasureType
                && m_MeterageType == attri.m_MeterageType
                && m_EngUnit == (attri.m_DataUnit ?? "");
        }

        public void UpdateHeader(SignalAttri attri)
        {
            m_SignalType = attri.m_SignalType;
            m_SampleFrequency = attri.GetHardSampleFreq();
            m_SampleMode = attri.m_SampleMode;
            m_SampleTrigMode = attri.m_TrigMode;
            m_SampleStartTime = attri.m_SampleStartTime;
            m_TotalDataCount = attri.m_TotalDataCount;
            m_SampleBlockSize = attri.m_SampleBlockSize;
            m_AnalysisBlockSize = attri.m_AnalysisBlockSize;
            m_DelayDepth = attri.m_DelayDepth;
            m_MeasureType = attri.m_MeasureType;
            m_MeterageType = attri.m_MeterageType;
            m_EngUnit = attri.m_DataUnit ?? "";
            m_ModalParam = attri.m_ModalParam.Clone();
        }

        public SignalHeader CopyData()
        {
            SignalHeader header = (SignalHeader)MemberwiseClone();
            header.m_ModalParam = m_ModalParam == null ? null : m_ModalParam.Clone();
            return header;
        }

        public SignalHeader Clone()
        {
            return CopyData();
        }
    }
}
