using System.Collections.Generic;

namespace Channel
{
    public partial class HardChannel
    {
        //转换标志在信号参数中
        private bool IsSwitchPulseToRennelia()
        {
            SignalBaseParam param = m_MeasureInfo as SignalBaseParam;
            return param != null && param.m_IsSwitchPulseToRennelia;
        }

        private bool IsSwitchRenneliaToTorque()
        {
            SignalBaseParam param = m_MeasureInfo as SignalBaseParam;
            return param != null && param.m_IsSwitchRenneliaToTorque;
        }

        //转速通道切换为扭矩
        public bool IsRenneliaSwitchToTorque() { return IsRotateChn() && IsSwitchRenneliaToTorque(); }
        //同步转速通道变扭矩通道
        public bool IsRotateTorque() { return IsRenneliaSwitchToTorque(); }
        //脉冲量变转速
        public bool IsPulseRotate() { return IsPulseCounter() && IsSwitchPulseToRennelia() && !IsSwitchRenneliaToTorque(); }
        //脉冲量切转速再转扭矩
        public bool IsPulseSwithToRennelia() { return IsPulseCounter() && IsSwitchPulseToRennelia() && IsSwitchRenneliaToTorque(); }
        //脉冲量变扭矩
        public bool IsPulseTorque() { return IsPulseCounter() && !IsSwitchPulseToRennelia() && IsSwitchRenneliaToTorque(); }

        //NI数据输出通道：NI的测量类型(输出电压~压力IEPE)
        public bool IsNIDataChn()
        {
            return m_nMeasureType >= (int)MEASURE_TYPE.MEASURE_TYPE_OUT_VLT && m_nMeasureType <= (int)MEASURE_TYPE.MEASURE_PRESSURE_IEPE;
        }

        //MOOG数据通道
        public bool IsValrolorDataChn() { return IsMeasure(MEASURE_TYPE.MEASUER_TYPE_MOOGOUT); }
        //I/O变化
        public bool IsExtraIOChannel() { return IsIOChannel() && IsMeasure(MEASURE_TYPE.MEASURE_TYPE_IO); }
        //通用I/O变化
        public bool IsAnalogIOChannel() { return IsAnalogChn() && IsMeasure(MEASURE_TYPE.MEASURE_TYPE_IO); }

        //热电阻温度通道(可作热电偶的冷端补偿通道)
        public bool IsPtTemperatureMeasureType()
        {
            return IsMeasure(MEASURE_TYPE.MEASURE_TYPE_TEMPERATURE_PT) || IsMeasure(MEASURE_TYPE.MEASURE_TYPE_STATIC_PT)
                || m_MeasureInfo is PtTemperatureChnParam;
        }

        internal ChannelGroup m_OwnerGroup;     //通道所在的组

        //硬件采样频率：通道未单独给出时为所在组的采样频率
        public float GetHardSampleFreq()
        {
            if (m_fltHardSampleFreq != 0 || m_OwnerGroup == null)
                return m_fltHardSampleFreq;
            return m_OwnerGroup.GetSampleFrequency();
        }

        //显示的量程：不显示系数时为±满度值，否则按系数类型由满度电压换算
        public void GetShowMaxMin(out double fltMaxValue, out double fltMinValue)
        {
            fltMaxValue = m_fltFullValue;
            fltMinValue = -m_fltFullValue;
            if (!IsShowCoief())
                return;
            switch (m_nUseCoiefType)
            {
                case 1:
                    m_CalirateCoief.GetMeasureRange(VoltageToPhysicsValue(m_fltFullVoltage), out fltMinValue, out fltMaxValue);
                    break;
                case 2:
                    if (m_CalibrateParam.m_nCalPower > 1)
                    {
                        fltMaxValue = m_fltFullVoltage;
                        fltMinValue = -m_fltFullVoltage;
                    }
                    else
                    {
                        m_CalibrateParam.GetMeasureRange(VoltageToPhysicsValue(m_fltFullVoltage), out fltMinValue, out fltMaxValue);
                    }
                    break;
            }
        }

        //默认信号名：时域信号类型名+"仪器-通道"(从1起)，拆分为多个信号时再加单元号
        public string GetSignalName(Algorithm.DHQuery query, int nMachineID, int nMacChnID)
        {
            string strType = query == null ? "" : query.GetSignalTypeName(Algorithm.SIGNAL_TYPE.SIGNAL_TYPE_TIME);
            SignalBaseParam param = m_MeasureInfo as SignalBaseParam;
            bool bSplitMulti = param != null && param.m_ChnParams != null && param.m_ChnParams.Length > 1;
            return strType + (nMachineID + 1) + "-" + (nMacChnID + 1) + GetCellInfo(m_nCellID, bSplitMulti);
        }

        //信号名中的单元号，如单元2为"(3)"；通道未拆分时为空
        public static string GetCellInfo(int nCellID, bool bSplitMulti)
        {
            return bSplitMulti ? "(" + (nCellID + 1) + ")" : "";
        }

        //5907/5908系列的仪器GPS采样需要停止采样后才能取到数据
        public static bool IsNeedGPSStopSample(int nInstrumentType)
        {
            switch ((INSTRUMENT_TYPE)nInstrumentType)
            {
                case INSTRUMENT_TYPE.INSTRUMENT_TYPE_5907:
                case INSTRUMENT_TYPE.INSTRUMENT_TYPE_5908F:
                case INSTRUMENT_TYPE.INSTRUMENT_TYPE_590708:
                case INSTRUMENT_TYPE.INSTRUMENT_TYPE_5907_WIA:
                case INSTRUMENT_TYPE.INSTRUMENT_TYPE_5907K:
                case INSTRUMENT_TYPE.INSTRUMENT_TYPE_5908K:
                case INSTRUMENT_TYPE.INSTRUMENT_TYPE_5908L:
                case INSTRUMENT_TYPE.INSTRUMENT_TYPE_5907_1394:
                case INSTRUMENT_TYPE.INSTRUMENT_TYPE_5907Ex:
                    return true;
            }
            return false;
        }

        public bool IsNeedGPSStopSample() { return IsNeedGPSStopSample(m_nInstrumentType); }
    }

    public partial class ChannelGroup
    {
        protected int m_nDataType;      //采样数据类型

        public int GetDataType() { return m_nDataType; }

        //频率通道作为转速通道使用时的序号(从0起)：同一台仪器中此类通道按组内顺序的位次，不在组内时为-1
        public int GetExtraSpeedAsChnID(HardChannel channel)
        {
            int nID = 0;
            foreach (HardChannel chn in m_lstChannel)
            {
                if (chn == channel)
                    return nID;
                if (chn.m_nMachineID == channel.m_nMachineID && chn.IsExtraSpeedAsChn())
                    nID++;
            }
            return -1;
        }

        //AD位数：树中没有记载，由采样数据类型推定，short存储为16位，否则为仪器的24位AD
        public int GetADBits() { return m_nDataType == Algorithm.ProcessStoreData.SAVE_TYPE_SHORT ? 16 : 24; }

        //每台仪器的通道数：采集站报告的数量，否则为组内最大的仪器通道号+1
        public int GetChannelPerCase()
        {
            int nMax = 0;
            foreach (int nNumber in m_dicMachineChnNumber.Values)
                nMax = System.Math.Max(nMax, nNumber);
            foreach (HardChannel channel in m_lstChannel)
                nMax = System.Math.Max(nMax, channel.m_nMacChnID + 1);
            return nMax;
        }

        //通道拆分为多个信号
        public bool IsChnSplitMulti(HardChannel channel)
        {
            SignalBaseParam param = channel.m_MeasureInfo as SignalBaseParam;
            return param != null && param.m_ChnParams != null && param.m_ChnParams.Length > 1;
        }

        //与某模拟通道(仪器号、仪器通道号)关联的频率转速通道
        public List<HardChannel> GetAssicateExtraRennelia(int nMachineID, int nMacChnID)
        {
            return m_lstChannel.FindAll(c => c.IsExtraRotateChn() && c.m_nMachineID == nMachineID && c.m_nMacChnID == nMacChnID);
        }

        public bool IsExistAnalog() { return m_lstChannel.Exists(c => c.IsAnalogChn()); }
        public bool IsExistFlexray() { return m_lstChannel.Exists(c => c.IsFlexRay()); }
        public bool IsExistOutStatChn() { return m_lstChannel.Exists(c => c.IsOutStatChn()); }
        public bool IsExistDHCOutDataChn() { return m_lstChannel.Exists(c => c.IsDHCOutDataChn()); }
        public bool IsExistNIOutDataChn() { return m_lstChannel.Exists(c => c.IsNIDataChn()); }
        public bool IsExistRotateTorque() { return m_lstChannel.Exists(c => c.IsRotateTorque()); }
        public bool IsExistPulseTorque() { return m_lstChannel.Exists(c => c.IsPulseTorque()); }
        public bool IsExistPulseRotate() { return m_lstChannel.Exists(c => c.IsPulseRotate()); }
        public bool IsExistExtraRennelia() { return m_lstChannel.Exists(c => c.IsExtraRotateChn()); }

        //有开出(开入)位的IO通道多于一个时，IO信号名要带上通道号
        public bool IsExistMultiChnOut() { return GetIOChnCount(true) > 1; }
        public bool IsExistMultiChnIn() { return GetIOChnCount(false) > 1; }

        private int GetIOChnCount(bool bOut)
        {
            return m_lstChannel.FindAll(c =>
            {
                IOChnParam param = c.m_MeasureInfo as IOChnParam;
                if (param == null)
                    return false;
                for (int i = 0; i < param.m_nIOCount; i++)
                {
                    bool bBitOut;
                    int nIndex;
                    param.GetIOStatus(i, out bBitOut, out nIndex);
                    if (bBitOut == bOut)
                        return true;
                }
                return false;
            }).Count;
        }

        //采集文件中按通道号升序保存使用中的通道
        private List<int> GetUsedChannelID()
        {
            List<int> lstID = m_lstChannel.FindAll(c => c.IsChannelUsed()).ConvertAll(c => c.m_nChannelID);
            lstID.Sort();
            return lstID;
        }

        //采集文件的第一个通道号
        public int GetChannelFirst()
        {
            List<int> lstID = GetUsedChannelID();
            return lstID.Count == 0 ? 0 : lstID[0];
        }

        //采集文件的通道个数
        public int GetChannelNumber() { return GetUsedChannelID().Count; }

        //使用中的通道号不连续(跳通道)：文件中只按序保存使用的通道
        public bool IsJumpChn()
        {
            List<int> lstID = GetUsedChannelID();
            return lstID.Count > 0 && lstID[lstID.Count - 1] - lstID[0] + 1 != lstID.Count;
        }

        //通道的分频不同时按各自的频率存储
        public bool IsSupportMultFreqStore() { return !IsAllChannelSameFreq(); }

        //组内的采样队列号，没有通道时为队列0
        public List<int> GetTeamCount()
        {
            List<int> lstTeam = new List<int>();
            foreach (HardChannel channel in m_lstChannel)
            {
                if (!lstTeam.Contains(channel.m_TeamID))
                    lstTeam.Add(channel.m_TeamID);
            }
            if (lstTeam.Count == 0)
                lstTeam.Add(0);
            return lstTeam;
        }
    }
}
