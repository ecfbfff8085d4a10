using System;
using Channel;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 脉冲计数的速度信号（类型53）：脉冲计数除以速度系数（通道的转换系数）
    /// </summary>
    public class CounterSpeedSignal : CounterSignal
    {
        public CounterSpeedSignal()
        {
            m_SignalAttri = new CounterChnAttri();
            m_Header = new CounterHeader();
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_PULSE_COUNTER;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(2);
        }

        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup groupchannel, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, groupchannel, bUpdate);
            PulseCounterChnParam param = channel.m_MeasureInfo as PulseCounterChnParam;
            if (param == null)
            {
                return;
            }
            bool bSplit = groupchannel.IsChnSplitMulti(channel);
            CounterChnAttri attri = GetCounterAttri();
            // 用更新前的属性生成旧的默认名称，名称未被用户改过时才改名
            string strOldName = GetSignalName(SIGNAL_TYPE.SIGNAL_TYPE_PULSE_COUNTER, attri.m_MachineID, attri.m_MacChnID, channel.m_nCellID, param.m_bExtra, bSplit);
            attri.InitHardAttri(channel, groupchannel.GetDataType());
            GetCounterHeader().InitHardHeader(channel, groupchannel.GetDataType(), groupchannel.GetClientSN());
            attri.m_fltSpeedCoief = channel.m_fltTransFactor;
            string strName = GetSignalName(SIGNAL_TYPE.SIGNAL_TYPE_PULSE_COUNTER, channel.m_nMachineID, channel.m_nMacChnID, channel.m_nCellID, param.m_bExtra, bSplit);
            if (!bUpdate)
            {
                ChangeSignalName(strName);
                attri.m_IsStoreData = true;
                attri.m_MaxScaleValue = 300000;
                attri.m_MinScaleValue = -300000;
                attri.m_Color = bSplit ? SignalAttri.GetRandomColor() : SignalAttri.GetDefaultColor(channel.m_nChannelID);
            }
            else if (strOldName == GetName())
            {
                ChangeSignalName(strName);
            }
            SetSignalUse(channel.IsChannelUsed() && groupchannel.IsLink());
            SetValid(0);
            attri.m_IsInside = false;
            if (String.IsNullOrEmpty(GetUnit()))
            {
                SetUnit("r/min");
            }
            SampleParam sampleparam = groupchannel.GetSampleParam();
            SetMeasureType(channel.MeasureType, channel.m_nMeterageType);
            SetAnalysisBlockSize(1024);
            SetSampleBlockSize(sampleparam.m_nSampleBlockSize, true);
            SetSampleFreq(sampleparam.GetSampleFreq(), 1);
            SetSampleMode(sampleparam.m_nSampleMode, true);
            SetTrigMode(sampleparam.m_nSampleTrigMode, true);
            SetDelayPoints(sampleparam.GetDelayPoints(), sampleparam.m_bPositive, true);
        }
    }
}
