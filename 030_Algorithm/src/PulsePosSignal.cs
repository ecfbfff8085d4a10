/*
 * Configures a counter signal from a hardware channel and its channel group. The constructor
 * creates the counter attribute and header objects, gives both the signal type code 54 and
 * allocates a two-entry data buffer. UpdateSignalAttri then copies the channel's pulse-counter
 * settings, the signal name, the use state and the group's sampling parameters onto them. If the
 * channel's measure info is not a PulseCounterChnParam, only the base update runs.
 */
using System;
using Channel;
using ObdeVio;

namespace Algorithm
{
    public class PulsePosSignal : CounterSignal
    {
        public PulsePosSignal()
        {
            m_SignalAttri = new CounterChnAttri();
            m_Header = new CounterHeader();
            m_SignalAttri.m_SignalType = 54; //计数器
            // The header carries the same type code as the attribute, so both objects describe the
            // signal the same way.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(2);
        }

        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup groupchannel, bool bUpdate)
        {
            base.UpdateSignalAttri(channel, groupchannel, bUpdate);
            // The split flag feeds both the generated name and the choice of default colour below.
            var split = groupchannel.IsChnSplitMulti(channel);

            var counterAttri = GetCounterAttri();
            var counterheader = GetCounterHeader();

            var counterMonitor = channel.m_MeasureInfo as PulseCounterChnParam;

            if (counterMonitor == null)
            {
                // Returning here skips everything below, so naming, scaling, colour and sampling
                // settings keep their previous values.
                return;
            }

            bool bExtra = counterMonitor.m_bExtra;
            // This name is built from the machine and channel IDs the attribute holds before
            // InitHardAttri runs. The check further down compares it with the current name.
            var szName = GetSignalName(54,
                        counterAttri.m_MachineID, counterAttri.m_MacChnID, channel.m_nCellID, bExtra, split);

            counterAttri.InitHardAttri(channel, groupchannel.GetDataType());
            counterheader.InitHardHeader(channel, groupchannel.GetDataType(), groupchannel.GetClientSN());

            if (counterMonitor != null)
            {
                // Position and speed coefficients both take the channel's transfer factor,
                // converted to float through its string form.
                counterAttri.m_fltPosCoief = ExtFun.ToFloat(channel.m_fltTransFactor.ToString());
                counterAttri.m_fltSpeedCoief = ExtFun.ToFloat(channel.m_fltTransFactor.ToString());

                counterAttri.m_fltZero = counterMonitor.m_fltZeroValue;//zero set
                counterAttri.m_Time = counterMonitor.m_nTimerLoad;//time load set
            }

            if (!bUpdate)
            {
                //新增加通道
                string temName = GetSignalName(54, channel.m_nMachineID, channel.m_nMacChnID, channel.m_nCellID, bExtra, split);
                ChangeSignalName(temName);

                counterAttri.m_IsStoreData = true;
                // A new channel starts storing data with a symmetric display range of -300000 to
                // 300000.
                counterAttri.m_MaxScaleValue = 300000;
                counterAttri.m_MinScaleValue = -300000;

                // Unsplit channels get a colour chosen by channel ID; split channels get a random
                // colour.
                if (!split)
                {
                    counterAttri.m_Color = SignalAttri.GetDefaultColor(channel.m_nChannelID);
                }
                else
                {
                    counterAttri.m_Color = SignalAttri.GetRandomColor();
                }
            }
            else if (szName == GetName())
            {
                string temName = GetSignalName(54, channel.m_nMachineID, channel.m_nMacChnID, channel.m_nCellID, bExtra, split);
                ChangeSignalName(temName);
            }

            // The signal counts as used only when the channel is used and its group is linked.
            if (channel.IsChannelUsed() && groupchannel.IsLink())
            {
                SetSignalUse(true);
            }
            else
            {
                SetSignalUse(false);
            }
            
            SetValid(0);
            counterAttri.m_IsInside = false;

            SampleParam sampleparam = groupchannel.GetSampleParam();
            string szunit = GetUnit();

            // m/s is applied only when no unit is set, so an existing unit survives updates.
            if (String.IsNullOrEmpty(szunit))
            {
                SetUnit("m/s");
            }

            SetMeasureType(channel.MeasureType, channel.m_nMeterageType);
            // The analysis block size is fixed at 1024; the remaining settings come from the
            // group's sample parameters.
            SetAnalysisBlockSize(1024);
            SetSampleBlockSize(sampleparam.m_nSampleBlockSize, true);
            SetSampleFreq(sampleparam.GetSampleFreq(), 1);
            SetSampleMode(sampleparam.m_nSampleMode, true);
            SetTrigMode(sampleparam.m_nSampleTrigMode, true);
            SetDelayPoints(sampleparam.GetDelayPoints(), sampleparam.m_bPositive, true);
        }
    }
}
