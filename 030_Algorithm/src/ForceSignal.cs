/*
 * Builds a hardware signal of type 97 that is marked inside, stores no data and keeps an empty
 * serial buffer. UpdateSignalAttri fills its attributes, header, name, unit and sampling settings
 * from a hardware channel and its group. Its use flag is set only when the channel is used and the
 * group is linked.
 */
using Channel;
using ObdeVio;

namespace Algorithm
{
    //合力信号
    public class ForceSignal : HardWareSignal
    {
        /// <summary>
        /// The header's signal type is copied from the attribute, so both carry 97.
        /// </summary>
        public ForceSignal()
        {
            m_SignalAttri = new HardChnAttri();
            m_Header = new HardwareChnHeader();

            m_SignalAttri.m_SignalType = 97;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;

            m_DataBuffer = new DataBuffer(0);

            m_SignalAttri.m_IsInside = true;
            m_SignalAttri.m_IsStoreData = false;
        }

        public HardChnAttri GetSignalSourceAttri()
        {
            return (HardChnAttri)m_SignalAttri;
        }

        public HardwareChnHeader GetSignalSourceHeader()
        {
            return (HardwareChnHeader)m_Header;
        }

        /// <summary>
        /// Keeps the serial buffer at size 0, in line with m_IsStoreData being false.
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            m_DataBuffer.SetSerialBufferSize(0, 0, false);
        } 
        
        /// <summary>
        /// The default name from GetSignalName is replaced by the force-type name when the
        /// channel's measure info is a ResultantForceMeasure. The analysis block size is fixed at
        /// 1024, while block size, frequency, mode, trigger and delay all come from the group's
        /// sample parameters.
        /// </summary>
        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup groupchannel, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, groupchannel, bUpdate);

            HardChnAttri srcattri = GetSignalSourceAttri();
            HardwareChnHeader header = GetSignalSourceHeader();
            srcattri.InitHardAttri(channel, groupchannel.GetDataType());
            header.InitHardHeader(channel, groupchannel.GetDataType(), groupchannel.GetClientSN());

            //设置名称
            string name = GetSignalName(97, channel.m_nMachineID, channel.m_nMacChnID, channel.m_nCellID, false, false);
            ResultantForceMeasure forceinfo = channel.m_MeasureInfo as ResultantForceMeasure;
            if (forceinfo != null)
            {
                name = ResultantForceOutMeasure.GetName(forceinfo.m_nForceType);
            }
            ChangeSignalName(name);
            //设置单位
            SetUnit(channel.GetUnit());

            SetMeasureType(channel.MeasureType, channel.m_nMeterageType);

            if (channel.IsChannelUsed() && groupchannel.IsLink())
            {
                SetSignalUse(true);
            }
            else
            {
                SetSignalUse(false);
            }

            SetValid(DataValid.DATAVALID_NORMAL);

            // Sets m_IsInside back to true after the base update, overriding whatever value it
            // left.
            srcattri.m_IsInside = true;            

            SampleParam sampleparam = groupchannel.GetSampleParam();

            SetUnit(channel.GetUnit());

            SetAnalysisBlockSize(1024); //分析块大小

            SetSampleBlockSize(sampleparam.m_nSampleBlockSize, true);

            SetSampleFreq(sampleparam.GetSampleFreq(), 1);
            SetSampleMode(sampleparam.m_nSampleMode, true);
            SetTrigMode(sampleparam.m_nSampleTrigMode, true);
            SetDelayPoints(sampleparam.GetDelayPoints(), sampleparam.m_bPositive, true);
        }
    }
}
