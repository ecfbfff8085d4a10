/*
 * Key-phase hardware signal whose attributes and header are typed as TYPE_LowKeyPhase and which
 * stores no data. UpdateSignalAttri runs the base update, then rebuilds the attributes and header
 * from the channel and group. It names the signal from the machine and channel IDs, sets its
 * color, in-use state and hidden flag, and copies the group's sample parameters. A single
 * sample-parameter change event is fired at the end. On a re-update, a name the user has changed
 * is kept; only a name that still matches the generated one is refreshed.
 */
using ObdeVio;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// 转速信号和相位信号
    /// </summary>
    public class KeyPhaseSignal : HardWareSignal
    {
        public KeyPhaseSignal()                       
            : base()
        {
            // The attribute and header are created here as hardware types, which the casts in
            // GetkeyPhaseAttri and GetHardHeader rely on.
            m_SignalAttri = new HardChnAttri();
            m_Header = new HardwareChnHeader();
            //初始化attribute
            m_SignalAttri.m_SignalType = DHConstants.TYPE_LowKeyPhase;
            //初始化header
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            // An empty buffer and m_IsStoreData false mean key-phase samples are not kept by this
            // signal.
            m_DataBuffer = new DataBuffer(0);
            m_SignalAttri.m_IsStoreData = false;
        }
        public HardChnAttri GetkeyPhaseAttri()
        {
            // Relies on m_SignalAttri still being the HardChnAttri assigned in the constructor.
            return (HardChnAttri)m_SignalAttri; ;
        }
        public HardwareChnHeader GetHardHeader()
        {
            return (HardwareChnHeader)m_Header; ;
        }
        public override string GetXUnit()
        {
            return "s";
        }
        private string GetSignalName(int nMachineID, int nMacChnID)
        {
            string strSignalName;
            // The type name comes from the query when one is set; otherwise a fixed prefix is
            // used.
            if (m_DHQuery != null)
            {
                strSignalName = m_DHQuery.GetSignalTypeName(DHConstants.TYPE_LowKeyPhase);
            }
            else
            {
                strSignalName = "Rennelia" ;
            }
            // Machine and channel numbers are shown 1-based. For example, machine 0, channel 2
            // gives "Rennelia1-3" when no query is set.
            string strMacChnName = (nMachineID + 1) + "-" + (nMacChnID + 1);
            //组合名称
            if (strSignalName != "")
                strSignalName += strMacChnName;
            else
                strSignalName = strMacChnName;
            // If the prefix is empty, only the machine-channel part is returned.
            return strSignalName;
        }
        /// <summary>
        /// 根据操作更新属性
        /// </summary>
        public override void UpdateSignalAttri(HardChannel channel, ChannelGroup groupchannel, bool bUpdate = true)
        {
            base.UpdateSignalAttri(channel, groupchannel, bUpdate);
            HardChnAttri keyPhaseAtri = GetkeyPhaseAttri();
            HardwareChnHeader header = GetHardHeader();
            // Captured before InitHardAttri overwrites the machine and channel IDs, so it holds
            // the generated name for the previous channel.
            string lastSignalName = GetSignalName(keyPhaseAtri.m_MachineID, keyPhaseAtri.m_MacChnID);
            //统一更新
            keyPhaseAtri.InitHardAttri(channel, groupchannel.GetDataType());
            //初始化header
            header.InitHardHeader(channel, groupchannel.GetDataType(), groupchannel.GetClientSN());

            //设置属性
            if (!bUpdate)
            {
                string strSignalName = GetSignalName(channel.m_nMachineID, channel.m_nMacChnID);
                //设置通道名称
                ChangeSignalName(strSignalName);
                // Flattens machine and channel into one index for the default color; for example,
                // 16 channels per case, machine 1, channel 2 gives 18.
                int nChannelID = (groupchannel.GetChannelPerCase() * channel.m_nMachineID + channel.m_nMacChnID);
                keyPhaseAtri.m_Color = SignalAttri.GetDefaultColor(nChannelID);
            }
            else
            {
                //更新名称
                if (lastSignalName == GetName())
                {
                    // Reached only when the current name equals the old generated name, so a name
                    // the user changed is left alone.
                    string strSignalName = GetSignalName(channel.m_nMachineID, channel.m_nMacChnID);
                    //设置通道名称
                    ChangeSignalName(strSignalName);
                }
            }
            //设置最大最小值
            UpdateMaxMinCoordValue(2, -1);
            // The signal counts as used only when its channel is used and the group is linked.
            if (channel.IsChannelUsed() && groupchannel.IsLink())
            {
                SetSignalUse(true);
            }
            else
            {
                SetSignalUse(false);
            }
            //初始化各种状态
            SetValid(DataState.Normal);
            //增速/相位通道默认一定是内部通道
            keyPhaseAtri.m_IsInside = SignalAttri.g_bRenneliaKeyPhaseHide;
            //初始化采样参数
            SampleParam sampleParam = groupchannel.GetSampleParam();

            //设置图形缺省为1024缺省值
            m_SignalAttri.m_AnalysisBlockSize = 1024;
            // Header and attribute are both set to 1024 so the two stay consistent.
            m_Header.m_AnalysisBlockSize = 1024;
            // Each sample setting is copied from the group's parameters; the change is announced
            // once by FireSampleParamChange below rather than per setter.
            SetSampleFreq(sampleParam.GetSampleFreq());
            SetMeasureType(channel.MeasureType, channel.m_nMeterageType);
            SetSampleBlockSize(sampleParam.m_nSampleBlockSize, false);
            SetSampleMode(sampleParam.m_nSampleMode, false);
            SetClockMode(sampleParam.m_nSampleClkMode, false);
            SetTrigMode(sampleParam.m_nSampleTrigMode, false);
            SetDelayPoints(sampleParam.GetDelayPoints(), sampleParam.m_bPositive,false);
            FireSampleParamChange();
        }
    }
}
