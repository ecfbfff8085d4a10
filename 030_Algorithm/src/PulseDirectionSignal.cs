/*
 * Defines the pulse direction signal, a counter signal whose value is the pulse record's direction
 * field. Its constructor fixes the attribute and header types, and UpdateSignalAttri copies a
 * hardware channel's coefficients, naming, use state and sampling parameters onto it, applying
 * first-time defaults only when the signal is new.
 */
using Channel;
using ObdeVio;

namespace Algorithm
{
    #region "脉冲方向"
    public class PulseDirectionSignal : CounterSignal
    {
        public PulseDirectionSignal()
        {
            m_SignalAttri = new CounterChnAttri();
            m_Header = new CounterHeader();

            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_PULSE_DIRECTION;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(2);

        }

        /// <summary>
        /// Returns after the base update when the channel's measure info is not a pulse counter
        /// parameter, so nothing below applies.
        /// </summary>
        public override void UpdateSignalAttri(Channel.HardChannel channel, Channel.ChannelGroup groupchannel, bool bUpdate)
        {
            base.UpdateSignalAttri(channel, groupchannel, bUpdate);
            bool bSplitMulti = groupchannel.IsChnSplitMulti(channel);
            
            CounterChnAttri attri = GetCounterAttri();
            CounterHeader header = GetCounterHeader();
                            
            PulseCounterChnParam pParam = channel.m_MeasureInfo as Channel.PulseCounterChnParam;
            if (pParam == null)
            {
                return;
            }
            bool bExtr = pParam.m_bExtra;
            // This name is built from the attributes before InitHardAttri overwrites them; on
            // update it shows whether the current name is still the generated default.
            string strName = GetSignalName(SIGNAL_TYPE.SIGNAL_TYPE_PULSE_DIRECTION, attri.m_MachineID, attri.m_MacChnID, channel.m_nCellID, bExtr, bSplitMulti);
                       
            attri.InitHardAttri(channel, groupchannel.GetDataType());
            header.InitHardHeader(channel, groupchannel.GetDataType(), groupchannel.GetClientSN());
            
            if (pParam != null)
            {
                // Both coefficients come from the channel's transfer factor, converted through its
                // string form.
                attri.m_fltPosCoief = channel.m_fltTransFactor.ToString().ToFloat();
                attri.m_fltSpeedCoief = channel.m_fltTransFactor.ToString().ToFloat();
                attri.m_fltZero = pParam.m_fltZeroValue;
                attri.m_Time = pParam.m_nTimerLoad;
            }

            // A new signal gets default name, storage, a scale of -10 to 10 and a colour, from the
            // channel ID or random when the channel is split into several signals; an update only
            // renames a signal whose name still equals the old generated one, so user-chosen names
            // survive.
            if (!bUpdate)
            {
                string strNewName = GetSignalName(SIGNAL_TYPE.SIGNAL_TYPE_PULSE_DIRECTION, channel.m_nMachineID, channel.m_nMacChnID, channel.m_nCellID, bExtr, bSplitMulti);
                ChangeSignalName(strNewName);
                attri.m_IsStoreData = true;
                attri.m_MaxScaleValue = 10;
                attri.m_MinScaleValue = -10;
                if (!bSplitMulti)
                {
                    attri.m_Color = SignalAttri.GetDefaultColor(channel.m_nChannelID);
                }
                else
                {
                    attri.m_Color = SignalAttri.GetRandomColor();
                }
            }
            else
            {
                if (strName == GetName())
                {
                    string strNewName = GetSignalName(SIGNAL_TYPE.SIGNAL_TYPE_PULSE_DIRECTION, channel.m_nMachineID, channel.m_nMacChnID, channel.m_nCellID, bExtr, bSplitMulti);
                    ChangeSignalName(strNewName);
                }
            }            
            
            // The signal counts as in use only when the channel is used and its group is linked.
            if(channel.IsChannelUsed() && groupchannel.IsLink())
            {
                SetSignalUse(true);
            }
            else
            {
                SetSignalUse(false);
            }
            SetValid(SignalConst.CST_Null);
            attri.m_IsInside = false;

            Channel.SampleParam sampleparam = groupchannel.GetSampleParam();
            SetMeasureType(channel.MeasureType, channel.m_nMeterageType);
            SetAnalysisBlockSize(1024);
            SetSampleBlockSize(sampleparam.m_nSampleBlockSize, true);
            SetSampleFreq(sampleparam.GetSampleFreq(), 1);
            SetSampleMode(sampleparam.m_nSampleMode, true); 
            SetTrigMode(sampleparam.m_nSampleTrigMode, true);
            SetDelayPoints(sampleparam.GetDelayPoints(), sampleparam.m_bPositive, true);
        }
    }

    #endregion   
}
