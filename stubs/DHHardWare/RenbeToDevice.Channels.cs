// Part of the device stand-in RenbeToDevice (RenbeToDevice.cs): the channels of the groups it is sent. It keeps
// the groups as the program's own GroupChannelManage (SetAllGroupChannel) and changes a parameter of a channel it
// holds with the channel's own HardChannel.ModifyParam (ModifyChannelsParam for linked channels,
// ModifyNotAssicateChnParam for the others, and the used flags), keeping each value it is sent; a signal source's
// level (44), frequency (45) and phase (46) it sets on the held channel's waveform (WaveChanParam). It hands a channel
// back as HardChannel.ConvertToXML (GetChannel, GetNotAssicateChannel, GetOutDataChannel) and takes a channel sent
// whole (SetChannel, SetOutChannel). A parameter's value is the channel's own, or else the last value sent for it,
// or else its camera's current one (frame size 92 "width*height", rate 93, compression 94: 640*480 at 12 frames a
// second, uncompressed "DIB "), or "". A choice list is the camera's offered sizes, rates or compression (it records
// uncompressed frames only), or else that one value. The parameters it shows are those a channel holds itself. It
// supports editing its channels' sensor coefficients, and has none of the other features the program asks about
// (EID, TEDS sensors, custom A, lead resistance test, balance, per-channel sample rates, changing the first channel
// and the channel count, changing the level while the source plays, a new signal source), and no client to send
// channels to.
using System.Collections.Generic;
using System.Xml;
using Channel;

namespace DHHardWare
{
    public partial class RenbeToDevice
    {
        /// <summary>
        /// 设备保存的通道组（下发的 GroupChannelManage）
        /// </summary>
        private readonly GroupChannelManage m_GroupChannelManage = new GroupChannelManage();

        /// <summary>
        /// 在保存的通道组中查找通道（GroupChannelManage.GetChannel / GetNotAssicateChannel / GetOutDataChannel）
        /// </summary>
        private delegate bool FindChannel(Channel_Key key, out ChannelGroup group, out HardChannel channel);

        /// <summary>
        /// 显示的参数：通道自身保存的参数（HardChannel.GetParamValue 所答的），通道表格据此显示通道的参数
        /// </summary>
        private static readonly int[] s_ShowParamID = { ParamShowDefine.SHOW_CHANNEL_DESCRIPTION, ParamShowDefine.SHOW_CHANNEL_USE,
            ParamShowDefine.SHOW_CHANNEL_FULLVALUE, ParamShowDefine.SHOW_CHANNEL_SENSECOEF, ParamShowDefine.SHOW_CHANNEL_EU,
            ParamShowDefine.SHOW_CHANNEL_UPFREQ, ParamShowDefine.SHOW_CHANNEL_DOWNFREQ, ParamShowDefine.SHOW_CHANNEL_INPUTMODE,
            ParamShowDefine.SHOW_CHANNEL_ANTIFILTER, ParamShowDefine.SHOW_TRIGGER_USE, ParamShowDefine.SHOW_TRIGGER_VALUE,
            ParamShowDefine.SHOW_TRIGGER_MODE };

        /// <summary>
        /// 摄像头的当前值（没有下发时）：帧大小、帧率、压缩格式（录像不压缩，DIB）
        /// </summary>
        private static readonly Dictionary<int, string> s_CameraValue = new Dictionary<int, string>
        {
            { ParamShowDefine.SHOW_VIDEO_RECT, "640*480" }, { ParamShowDefine.SHOW_VIDEO_FRAME, "12" }, { ParamShowDefine.SHOW_VIDEO_COMPRESS, "DIB " },
        };

        /// <summary>
        /// 摄像头可选的帧大小、帧率、压缩格式（以 | 分隔）
        /// </summary>
        private static readonly Dictionary<int, string> s_CameraSelect = new Dictionary<int, string>
        {
            { ParamShowDefine.SHOW_VIDEO_RECT, "160*120|320*240|640*480" }, { ParamShowDefine.SHOW_VIDEO_FRAME, "5|10|12|15|25" },
            { ParamShowDefine.SHOW_VIDEO_COMPRESS, "DIB " },
        };

        private static Channel_Key Key(int channelGroupID, string strMachineIP, int channelStyle, int channelID, int cellID)
        {
            return new Channel_Key { m_nChannelGroupID = channelGroupID, m_strIP = strMachineIP, m_nChannelStyle = channelStyle,
                m_nChannelID = channelID, m_nCellID = cellID };
        }

        /// <summary>
        /// 下发参数的记录所用的通道标识：组、IP、类型、通道、单元
        /// </summary>
        private static string KeyText(Channel_Key key)
        {
            return string.Join("|", key.m_nChannelGroupID, key.m_strIP, key.m_nChannelStyle, key.m_nChannelID, key.m_nCellID);
        }

        private static HardChannel Find(FindChannel find, Channel_Key key)
        {
            ChannelGroup group;
            HardChannel channel;
            return find(key, out group, out channel) ? channel : null;
        }

        /// <summary>
        /// 修改保存的通道的参数（HardChannel.ModifyParam，随后重算换算系数；信号源的幅值、频率、相位设在其波形上），并记下下发的值
        /// </summary>
        private static void ChangeChannelParam(FindChannel find, Dictionary<string, Dictionary<int, string>> dicParam, Channel_Key key, int nParamID, string strValue)
        {
            HardChannel channel = Find(find, key);
            if (channel != null)
            {
                channel.ModifyParam(nParamID, strValue, true);
                SetWave(channel.m_MeasureInfo as WaveChanParam, nParamID, strValue);
            }
            KeepParam(dicParam, KeyText(key), nParamID, strValue ?? "");
        }

        /// <summary>
        /// 信号源通道的波形：幅值(44)、频率(45)、相位(46)
        /// </summary>
        private static void SetWave(WaveChanParam wave, int nParamID, string strValue)
        {
            if (wave == null)
                return;
            switch (nParamID)
            {
                case ParamShowDefine.SHOW_GENERATOR_LEVEL: float.TryParse(strValue, out wave.m_fltLevel); break;
                case ParamShowDefine.SHOW_GENERATOR_START_FREQ: float.TryParse(strValue, out wave.m_fltFreq1); break;
                case ParamShowDefine.SHOW_GENERATOR_PHASE: float.TryParse(strValue, out wave.m_fltPhase); break;
            }
        }

        /// <summary>
        /// 修改通道集合（Channel_Key 的 xml）中每个通道的参数
        /// </summary>
        private static void ChangeChannelsParam(FindChannel find, Dictionary<string, Dictionary<int, string>> dicParam, string strXML, int nParamID, string strValue)
        {
            List<Channel_Key> lstKey;
            Channel_Key.ConvertXMLToC(strXML, out lstKey);
            foreach (Channel_Key key in lstKey)
                ChangeChannelParam(find, dicParam, key, nParamID, strValue);
        }

        /// <summary>
        /// 参数值：通道自身保存的值，否则为最后下发的值
        /// </summary>
        private static string ParamValue(FindChannel find, Dictionary<string, Dictionary<int, string>> dicParam, Channel_Key key, int nParamID)
        {
            string strValue = "";
            HardChannel channel = Find(find, key);
            if (channel != null && channel.GetParamValue(nParamID, ref strValue))
                return strValue;
            Dictionary<int, string> param;
            dicParam.TryGetValue(KeyText(key), out param);
            return SentValue(param, nParamID);
        }

        /// <summary>
        /// 下发的参数值；没有下发时为摄像头的当前值，其余为空
        /// </summary>
        private static string SentValue(Dictionary<int, string> param, int nParamID)
        {
            string strValue;
            if (param != null && param.TryGetValue(nParamID, out strValue))
                return strValue;
            return s_CameraValue.TryGetValue(nParamID, out strValue) ? strValue : "";
        }

        /// <summary>
        /// 选择值（以 | 分隔）：摄像头可选的值，其余为设备保存的那一个值（没有时为空）
        /// </summary>
        private static string SelectValue(int nParamID, string strValue)
        {
            string strSelect;
            return s_CameraSelect.TryGetValue(nParamID, out strSelect) ? strSelect : strValue;
        }

        /// <summary>
        /// 送回保存的通道（HardChannel.ConvertToXML，ParseXML 读取）；没有该通道时为空、返回 0
        /// </summary>
        private static void SendChannel(FindChannel find, Channel_Key key, out string strXMLChannel, out int returnValue)
        {
            HardChannel channel = Find(find, key);
            strXMLChannel = channel != null ? channel.ConvertToXML() : "";
            returnValue = channel != null ? 1 : 0;
        }

        public override void GetChannel(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, out string strXMLChannel, out int returnValue)
        {
            SendChannel(m_GroupChannelManage.GetChannel, Key(groupChannelID, strMachineIP, channelStyle, channelID, cellID), out strXMLChannel, out returnValue);
        }

        public override void GetNotAssicateChannel(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, out string strXMLChannel, out int returnValue)
        {
            SendChannel(m_GroupChannelManage.GetNotAssicateChannel, Key(groupChannelID, strMachineIP, channelStyle, channelID, cellID), out strXMLChannel, out returnValue);
        }

        public override void GetOutDataChannel(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, out string strXMLChannel, out int returnValue)
        {
            SendChannel(m_GroupChannelManage.GetOutDataChannel, Key(groupChannelID, strMachineIP, channelStyle, channelID, cellID), out strXMLChannel, out returnValue);
        }

        /// <summary>
        /// 下发整个通道（HardChannel.DownChannel 的 xml）：保存的通道照此载入
        /// </summary>
        public override void SetChannel(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, string strXMLChannel, out int returnValue)
        {
            HardChannel channel = Find(m_GroupChannelManage.GetChannel, Key(groupChannelID, strMachineIP, channelStyle, channelID, cellID));
            returnValue = channel != null && channel.ParseXML(strXMLChannel) ? 1 : 0;
        }

        /// <summary>
        /// 下发外部数据通道（strKey 为通道集合的 xml）：保存的通道照此载入
        /// </summary>
        public override void SetOutChannel(string strKey, string strXMLChannel, out int returnValue)
        {
            List<Channel_Key> lstKey;
            Channel_Key.ConvertXMLToC(strKey, out lstKey);
            returnValue = 0;
            foreach (Channel_Key key in lstKey)
            {
                HardChannel channel = Find(m_GroupChannelManage.GetOutDataChannel, key);
                if (channel != null && channel.ParseXML(strXMLChannel))
                    returnValue = 1;
            }
        }

        /// <summary>
        /// 通道参数写入硬件：所用的即是保存的通道
        /// </summary>
        public override void SendChannelParamCode(string strXMLChn, out int returnValue)
        {
            returnValue = 1;
        }

        public override void ChangeChannelUsedStatus(string strXMLChn, int nUsedFlag)
        {
            ChangeChannelsParam(m_GroupChannelManage.GetChannel, m_DicChnParam, strXMLChn, ParamShowDefine.SHOW_CHANNEL_USE, nUsedFlag.ToString());
        }

        public override void ChangeNotAssicateChnUsedStatus(string strXMLChn, int nUsedFlag)
        {
            ChangeChannelsParam(m_GroupChannelManage.GetNotAssicateChannel, m_DicNotAssicateChnParam, strXMLChn, ParamShowDefine.SHOW_CHANNEL_USE, nUsedFlag.ToString());
        }

        public override void GetParamValue(int channelGroupID, string strMachineIP, int channelStyle, int channelID, int cellID, int paramShowID, out string strParamValue)
        {
            strParamValue = ParamValue(m_GroupChannelManage.GetChannel, m_DicChnParam, Key(channelGroupID, strMachineIP, channelStyle, channelID, cellID), paramShowID);
        }

        public override void GetNotAssicateChnParamValue(int channelGroupID, string strMachineIP, int channelStyle, int channelID, int cellID, int paramShowID, out string strParamValue)
        {
            strParamValue = ParamValue(m_GroupChannelManage.GetNotAssicateChannel, m_DicNotAssicateChnParam, Key(channelGroupID, strMachineIP, channelStyle, channelID, cellID), paramShowID);
        }

        public override void GetParamSelectValue(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, int showParamID, out string strSelectValue)
        {
            GetParamValue(groupChannelID, strMachineIP, channelStyle, channelID, cellID, showParamID, out strSelectValue);
            strSelectValue = SelectValue(showParamID, strSelectValue);
        }

        public override void GetNotAssicateChnParamSelectValue(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, int showParamID, out string strSelectValue)
        {
            GetNotAssicateChnParamValue(groupChannelID, strMachineIP, channelStyle, channelID, cellID, showParamID, out strSelectValue);
            strSelectValue = SelectValue(showParamID, strSelectValue);
        }

        public override void GetShowParamInfo(int nInstrumentType, int nInterfaceType, int nMeasureType, out string strXMLShowParamInfo)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Root");
            foreach (int nParamID in s_ShowParamID)
            {
                string strName;
                IniCfgQuery.GetParamName(nParamID, out strName);
                XmlNode info = root.AppendChild(doc.CreateElement("ShowParamInfo"));
                info.AppendChild(doc.CreateElement("ShowParamID")).InnerText = nParamID.ToString();
                info.AppendChild(doc.CreateElement("ShowParamName")).InnerText = strName;
            }
            strXMLShowParamInfo = root.OuterXml;
        }

        /// <summary>
        /// 没有客户端连接本设备（IsExistClientControl 为 0）：不向客户端发送
        /// </summary>
        public override void ChangeNeedSendClientStatus(int bDeal)
        {
        }

        public override void UpdateClientChannelParam(string keyxml)
        {
        }

        /// <summary>
        /// 设备没有以下功能
        /// </summary>
        public override void IsSupportEID(out int bSupport)
        {
            bSupport = 0;
        }

        /// <summary>
        /// 支持修改各通道的传感器系数（标定所需）
        /// </summary>
        public override void IsSupportEditSensorCoief(int nInstrumentType, out int returnValue)
        {
            returnValue = 1;
        }

        public override void IsSupportReadTedsSensor(out int returnValue)
        {
            returnValue = 0;
        }

        public override void IsSupportCustomA(int groupChannelID, string strMachineIP, int channelStyle, int channelID, int cellID, out int returnValue)
        {
            returnValue = 0;
        }

        public override void IsSupportLeadResistanceTest(string strXML, out int returnValue)
        {
            returnValue = 0;
        }

        public override void IsSupportBalance(out int returnValue)
        {
            returnValue = 0;
        }

        /// <summary>
        /// 所有通道按组的采样频率采样
        /// </summary>
        public override void IsSupportChnMultiFreq(out int bSupport)
        {
            bSupport = 0;
        }

        public override void IsSupportChangeFirstChnIDAndChnNumber(int nInstrumentType, int nInterfaceType, out int bSupport)
        {
            bSupport = 0;
        }

        /// <summary>
        /// 信号源播放中不能改变幅值：先停下，改后再启动
        /// </summary>
        public override void IsSupportChangeWaveFormVlt(out int returnValue)
        {
            returnValue = 0;
        }

        public override void IsExistNewSignalSouce(out int returnValue)
        {
            returnValue = 0;
        }
    }
}
