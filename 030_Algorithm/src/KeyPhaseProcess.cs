using System;
using System.Collections.Generic;

namespace Algorithm
{
    /// <summary>
    /// 转速（键相）处理：从单轮通道的数据中找键相脉冲（上升沿），由相邻两个脉冲的间隔求转速（r/min），
    /// 以脉冲时刻为X存到各键相信号；连续转速解析时由转速值按块求均值存入。
    /// 键相信号的连续缓冲另存脉冲序列：每个脉冲（一转）处为1，其余为0
    /// </summary>
    public class KeyPhaseProcess
    {
        public List<KeyPhaseSignal> m_KeySignals = new List<KeyPhaseSignal>();

        protected int m_nInstrumentType;
        protected int m_nInterfaceType;
        protected bool m_bExtraKeyPhase;
        protected bool m_bSource4667;

        private int m_nSaveIndex;
        private long m_nLastEdgePos;        //上一个脉冲的位置，-1为还没有
        private bool m_bHigh;               //当前是否在高电平
        private float m_fltLastRennelia;    //5928W上一个转速，跨包沿用

        /// <summary>
        /// 采样开始前重置脉冲检测的状态
        /// </summary>
        public void Prepare(int nInstrumentType, int nInterfaceType, bool bExtraKeyPhase, bool bSource4667)
        {
            m_nInstrumentType = nInstrumentType;
            m_nInterfaceType = nInterfaceType;
            m_bExtraKeyPhase = bExtraKeyPhase;
            m_bSource4667 = bSource4667;
            m_nSaveIndex = 0;
            m_nLastEdgePos = -1;
            m_bHigh = false;
            m_fltLastRennelia = 0;
        }

        private void SaveSpeed(int nInstantIndex, double dbTime, float fltSpeed)
        {
            foreach (KeyPhaseSignal signal in m_KeySignals)
            {
                signal.SaveStatDataToBuffer(nInstantIndex, m_nSaveIndex, fltSpeed, dbTime);
            }
            m_nSaveIndex++;
        }

        private void SavePulse(int nInstantIndex, long nDataPos, float[] pulse)
        {
            foreach (KeyPhaseSignal signal in m_KeySignals)
            {
                signal.SaveSerialDataToBuffer(nInstantIndex, nDataPos, pulse.Length, pulse);
            }
        }

        /// <summary>
        /// 按块内最大最小值的60%/40%做带回差的门限找上升沿；nDataPos为data[nOffset]的绝对位置
        /// </summary>
        public void CalKeyPhaseSignal(int nInstantIndex, long nDataPos, int nCount, float[] data, int nOffset)
        {
            if (m_KeySignals.Count == 0 || nCount <= 0)
            {
                return;
            }
            float fltMax = data[nOffset], fltMin = data[nOffset];
            for (int i = nOffset; i < nOffset + nCount; i++)
            {
                fltMax = Math.Max(fltMax, data[i]);
                fltMin = Math.Min(fltMin, data[i]);
            }
            float[] pulse = new float[nCount];
            if (fltMax - fltMin <= float.Epsilon)
            {
                SavePulse(nInstantIndex, nDataPos, pulse);
                return;
            }
            float fltHigh = fltMin + (fltMax - fltMin) * 0.6f;
            float fltLow = fltMin + (fltMax - fltMin) * 0.4f;
            double dbFreq = m_KeySignals[0].GetSampleFreq();
            for (int i = 0; i < nCount; i++)
            {
                float value = data[nOffset + i];
                if (!m_bHigh && value >= fltHigh)
                {
                    m_bHigh = true;
                    pulse[i] = 1;
                    long nPos = nDataPos + i;
                    if (m_nLastEdgePos >= 0 && nPos > m_nLastEdgePos && dbFreq > 0)
                    {
                        double dbPeriod = (nPos - m_nLastEdgePos) / dbFreq;
                        SaveSpeed(nInstantIndex, nPos / dbFreq, (float)(60.0 / dbPeriod));
                    }
                    m_nLastEdgePos = nPos;
                }
                else if (m_bHigh && value <= fltLow)
                {
                    m_bHigh = false;
                }
            }
            SavePulse(nInstantIndex, nDataPos, pulse);
        }

        /// <summary>
        /// 连续转速解析：把采集包中本通道的周期计数换算为转速，按块求均值后存入
        /// </summary>
        public void CalKeyPhaseSignalNew(int nChannel, long nDataPos, int nCount, DataProcessInfo info, int nBuffOffset)
        {
            if (m_KeySignals.Count == 0 || nCount <= 0)
            {
                return;
            }
            float[] speed = new float[nCount];
            long nHardwareFreq = DHHardwareAlgorithm.GetRenneliaTestFreq(m_nInstrumentType, m_nInterfaceType);
            if (m_nInstrumentType == (int)Channel.INSTRUMENT_TYPE.INSTRUMENT_TYPE_5928W)
            {
                ProcessStoreData.PickRenneliaValue5928W(info.nSaveType, nHardwareFreq, info.nChannelCount, nChannel, nCount, info.buffer, nBuffOffset, speed, 0, ref m_fltLastRennelia);
            }
            else
            {
                ProcessStoreData.PickRenneliaValue(info.nSaveType, nHardwareFreq, info.nChannelCount, nChannel, nCount, info.buffer, nBuffOffset, speed, 0);
            }
            // 周期计数只在一个周期结束的点上不为0，这些点即脉冲
            float[] pulse = new float[nCount];
            ProcessStoreData.PickPulseValue(info.nSaveType, info.nChannelCount, nChannel, nCount, info.buffer, nBuffOffset, pulse, 0);
            for (int i = 0; i < nCount; i++)
            {
                pulse[i] = pulse[i] > 0 ? 1 : 0;
            }
            SavePulse(info.nInstantIndex, nDataPos, pulse);
            double dbSum = 0;
            foreach (float value in speed)
            {
                dbSum += value;
            }
            double dbFreq = m_KeySignals[0].GetSampleFreq();
            SaveSpeed(info.nInstantIndex, dbFreq > 0 ? (nDataPos + nCount / 2) / dbFreq : 0, (float)(dbSum / nCount));
        }
    }
}
