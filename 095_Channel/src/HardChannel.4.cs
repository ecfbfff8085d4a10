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
    }

    public partial class ChannelGroup
    {
        protected int m_nDataType;      //采样数据类型

        public int GetDataType() { return m_nDataType; }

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
    }
}
