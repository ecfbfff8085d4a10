/*
 * Represents a wireless hardware channel signal. The constructor sets up attributes, header and
 * buffer tagged with the WiFi signal type. UpdateSignalAttri copies channel and group settings
 * into them and renames the signal only when it is new or still carries the name generated from
 * its previous IDs, so a name changed by hand survives updates.
 */
using ObdeVio;
using Channel;


namespace Algorithm
{
    /// <summary>
    /// 无线通道信号
    /// </summary>
    public class WiFiSignal : HardWareSignal
    {
        /// <summary>
        /// 构造无线通道信号
        /// </summary>
        public WiFiSignal()
            :base()
        {
            m_SignalAttri = new HardChnAttri();
            m_Header = new HardwareChnHeader();
            m_DataBuffer = new DataBuffer(2);
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_WIFI;
            // The header carries the same signal type as the attributes.
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_SignalAttri.m_IsInside = true;
        }

        /// <summary>
        /// 获得硬件通道属性
        /// </summary>
        public HardChnAttri GetWiFiAttri()
        {
            return m_SignalAttri as HardChnAttri;
        }
        /// <summary>
        /// 获得硬件通道文件头
        /// </summary>
        public HardwareChnHeader GetWiFiHeader()
        {
            return m_Header as HardwareChnHeader;
        }

        /// <summary>
        /// 获得X轴单位
        /// </summary>
        public override string GetXUnit()
        {
            return "s";
        }

        /// <summary>
        /// 根据数据采集的变量初始化缓存
        /// </summary>
        public override void InitMemoryBufferCount()
        {
            // The stat buffer is always set to 1000 entries, whatever the acquisition settings
            // are.
            int nCapture = 1000;
            m_DataBuffer.SetStatBufferSize(nCapture);
        }
        #region 更新信号属性
        /// <summary>
        /// 更新硬件属性
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="group"></param>
        /// <param name="bUpdate"></param>
        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup group, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, group, bUpdate);
            HardChnAttri attri = GetWiFiAttri();
            HardwareChnHeader head = GetWiFiHeader();
            // The old generated name is computed before InitHardAttri reinitialises attri from the
            // channel, so the comparison below uses the previous machine and channel IDs.
            string oldName = GetSignalName(SIGNAL_TYPE.SIGNAL_TYPE_WIFI, attri.m_MachineID, attri.m_MacChnID, channel.m_nCellID, false, false);
            attri.InitHardAttri(channel, group.GetDataType());
            head.InitHardHeader(channel, group.GetDataType(), group.GetClientSN());
            string defaultName;
            string newName;
            //如果不是更新而重新建立的（如组合通道）
            if (!bUpdate)
            {
                // A newly built signal always gets the generated name, a random colour, storage
                // off and a scale from -1000 to 1000.
                defaultName = GetSignalName(SIGNAL_TYPE.SIGNAL_TYPE_WIFI, channel.m_nMachineID, channel.m_nMacChnID, channel.m_nCellID, false, false);
                base.ChangeSignalName(defaultName);
                attri.m_Color = SignalAttri.GetRandomColor();
                attri.m_IsStoreData = false;
                attri.m_MaxScaleValue = 1000;//通道最大值
                attri.m_MinScaleValue = -1000;//最小值
            }
            else if (oldName == GetName())
            {
                // On update the name is regenerated only if it still equals the old generated
                // name.
                newName = GetSignalName(SIGNAL_TYPE.SIGNAL_TYPE_WIFI, channel.m_nMachineID, channel.m_nMacChnID, channel.m_nCellID, false, false);
                base.ChangeSignalName(newName);
            }

            SetUnit(channel.GetUnit());
            // The signal is marked used only when the channel is both in use and online.
            if (channel.IsChannelUsed() && channel.m_bOnLineFlag)
            {
                base.SetSignalUse(true);
            }
            else
            {
                base.SetSignalUse(false);
            }
            base.SetValid(0);
            attri.m_IsInside = true;
            SampleParam sampleInfo = group.GetSampleParam();
            base.SetMeasureType(channel.MeasureType, channel.m_nMeterageType);
            SetUnit(channel.GetUnit());
            // The analysis block size is fixed at 1024; the other sampling settings come from the
            // group's SampleParam.
            SetAnalysisBlockSize(1024);
            SetSampleBlockSize(sampleInfo.m_nSampleBlockSize);
            SetSampleFreq(sampleInfo.GetSampleFreq());
            SetSampleMode(sampleInfo.m_nSampleMode);
            SetTrigMode(sampleInfo.m_nSampleTrigMode);
            SetDelayPoints(sampleInfo.GetDelayPoints(), sampleInfo.m_bPositive);

        }
        #endregion 更新信号属性
    }
}
