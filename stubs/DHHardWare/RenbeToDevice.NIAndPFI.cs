// Part of the device stand-in RenbeToDevice (RenbeToDevice.cs): its NI data source and PFI signal conditioner, as the
// NI output page (NICore) and the PFI conditioner page (PFICore) reach them. It keeps the NI channels' xml it is sent
// (HardwareSampleInfo, SetNIOutDataChannelParam) and hands it back as sent; its NI channels (all but those of slot -1)
// are an output-data group of the groups it holds (group 0, the NI source's output type), one output channel for each
// NI channel with its channel ID, measure type, name and used and on-line flags, and it answers the output-data
// groups (GetOutDataSourceGroupChannel) with the groups it holds. The PFI source's on/off, IP and port are kept with
// the output data sources. Its conditioner is one channel of its own (ID 0, a 28144 card measuring current), reached
// while the PFI source is on: its channel list, its choice lists (each the channel's one current value), a parameter
// set on the listed channels (answering the channel's xml), the channels' initial voltage and resistance (the
// channel's actual voltage and loop resistance), balance and constant-current adjustment (done once it is reached),
// and whether each NI channel's bound PFI is none or one of its channels.
using System;
using System.Collections.Generic;
using System.Xml;
using Channel;

namespace DHHardWare
{
    public partial class RenbeToDevice
    {
        /// <summary>
        /// NI 外扫数据源的输出类型（NICore 所用），其通道组的组号
        /// </summary>
        private const int NI_OUT_SOURCE = 0;

        /// <summary>
        /// PFI 外输出源在输出数据源中的键（程序的输出类型都不小于 0）
        /// </summary>
        private const int PFI_OUT_SOURCE = -1;

        private string m_strNIXML = "";

        /// <summary>
        /// 调理器：一个 28144 卡的电流通道
        /// </summary>
        private readonly GroupChannel28000 m_PFI = new GroupChannel28000 { m_lstChn = { new ChannelInfo28000 { m_nChnID = 0,
            m_nCardType = (int)CARD_TYPE_28000.CARD_TYPE_28144, m_nMeasureType = (int)CARD_MEASURE_TYPE_28000.CARD_MEASURE_TYPE_CURRENT,
            m_pChannelParam = new ChannelParam28144I() } } };

        /// <summary>
        /// 参数号 → 通道参数（Param）下的节点名
        /// </summary>
        private static readonly Dictionary<int, string> s_PFIParamName = new Dictionary<int, string> {
            { ParamShowDefine.SHOW_PFI_GAIN, "Gain" }, { ParamShowDefine.SHOW_PFI_FSIN, "FSIN" }, { ParamShowDefine.SHOW_PFI_FSOUT, "FSOUT" },
            { ParamShowDefine.SHOW_PFI_SEN, "SEN" }, { ParamShowDefine.SHOW_PFI_REQ, "REQ" }, { ParamShowDefine.SHOW_PFI_ACT, "ACT" },
            { ParamShowDefine.SHOW_PFI_PRG, "PRG" }, { ParamShowDefine.SHOW_PFI_POG, "POG" }, { ParamShowDefine.SHOW_PFI_EXC, "exc" },
            { ParamShowDefine.SHOW_PFI_WIZARD_MODE, "WizardMode" }, { ParamShowDefine.SHOW_PFI_FC, "FC" }, { ParamShowDefine.SHOW_PFI_FTYPE, "FTYPE" },
            { ParamShowDefine.SHOW_PFI_BYP, "BYP" }, { ParamShowDefine.SHOW_PFI_CPL, "CPL" }, { ParamShowDefine.SHOW_PFI_SUPORBALVALUE, "SupOrBalValue" },
            { ParamShowDefine.SHOW_PFI_SUPORBALMODE, "BalMode" }, { ParamShowDefine.SHOW_PFI_SUPORBALRANGE, "SupOrBalRange" } };

        /// <summary>
        /// NI 通道设置（HardwareSampleInfo 的 xml）：原样保存，其通道成为 NI 的外部数据通道组
        /// </summary>
        public override void SetNIOutDataChannelParam(string strNIParamXML)
        {
            m_strNIXML = strNIParamXML ?? "";
            List<ChannelGroup> groups = m_GroupChannelManage.GetAllOutDataSourceChnGroup();
            groups.RemoveAll(g => g.GroupID == NI_OUT_SOURCE && g.IP == "");
            ChannelGroup group = new ChannelGroup { GroupID = NI_OUT_SOURCE };
            foreach (ChannelInfo chn in NIChannels())
            {
                if (chn.m_nSlotNumber != -1)
                    group.AddChannel(new HardChannel { m_nChannelGroupID = NI_OUT_SOURCE, m_nChannelStyle = (int)CHANNEL_STYLE.OUT_CHANNEL_STYLE,
                        m_nChannelID = chn.m_nChannelID, MeasureType = (ushort)chn.m_nMeasureType, m_cMeaName = chn.m_strChnName,
                        m_bChanUsedFlag = chn.m_nEnabled != 0, m_bOnLineFlag = chn.m_nNotOnLine == 0 });
            }
            if (group.GetChannelCount() > 0)
                groups.Add(group);
        }

        public override void GetNIOutDataChannelParam(out string strNIParamXML)
        {
            strNIParamXML = m_strNIXML;
        }

        private List<ChannelInfo> NIChannels()
        {
            HardwareSampleInfo info = new HardwareSampleInfo();
            info.Load(m_strNIXML);
            return info.m_lstChannelInfo;
        }

        /// <summary>
        /// 外部数据源通道组：保存的通道组（GroupChannelManage 的 xml，程序取其中的外部数据组）
        /// </summary>
        public override void GetOutDataSourceGroupChannel(out string strGroupChannelXML)
        {
            GetAllGroupChannel(out strGroupChannelXML);
        }

        public override void SetPFIOutDataSourceStatus(int bUseOutDataSource, string strServerIP, int serverPort, out int returnValue)
        {
            SetOutDataSourceStatusEx(PFI_OUT_SOURCE, bUseOutDataSource, strServerIP, serverPort, out returnValue);
        }

        public override void GetPFIOutDataSourceStatus(out int bUseOutDataSource, out string strServerIP, out int serverPort)
        {
            GetOutDataSourceStatusEx(PFI_OUT_SOURCE, out bUseOutDataSource, out strServerIP, out serverPort);
        }

        /// <summary>
        /// PFI 外输出源打开时才连着调理器
        /// </summary>
        private bool PFIOn()
        {
            int bUse, nPort;
            string strIP;
            GetPFIOutDataSourceStatus(out bUse, out strIP, out nPort);
            return bUse == 1;
        }

        private static string ToXML(string strRoot, Action<XmlElement> save)
        {
            XmlElement root = new XmlDocument().CreateElement(strRoot);
            save(root);
            return root.OuterXml;
        }

        /// <summary>
        /// 调理器的通道（GroupChannel28000 的 xml）；未连着时为空
        /// </summary>
        public override void GetPFIOutDataChannelsInfo(out string strChannelInfoXML)
        {
            strChannelInfoXML = PFIOn() ? ToXML("GroupChannel28000", m_PFI.Save) : "";
        }

        /// <summary>
        /// 选择列表（GroupParamList28000 的 xml）：每个列表只有通道当前的那一个值
        /// </summary>
        public override void GetPFIOutDataSelectedList(out string strSelectedListXML)
        {
            GroupParamList28000 lists = new GroupParamList28000();
            foreach (ChannelInfo28000 chn in m_PFI.m_lstChn)
            {
                ChannelParam28144V param = (ChannelParam28144V)chn.m_pChannelParam;
                lists.m_lstChn.Add(new ChannelParamList28000 { m_nChnID = chn.m_nChnID, m_strWizardModeList = param.m_strWizardMode,
                    m_strFTYPEList = param.m_strFTYPE, m_strBYPList = param.m_strBYP, m_strCPLList = param.m_strCPL,
                    m_strPRGList = param.m_fltPRG.ToString(), m_strREQList = param.m_fltREQ.ToString(), m_strBalModeList = param.m_strBalMode,
                    m_strBalRangeList = param.m_strSupOrBalRange, m_strSupRangeList = param.m_strSupOrBalRange });
            }
            strSelectedListXML = PFIOn() ? ToXML("GroupParamList28000", lists.Save) : "";
        }

        /// <summary>
        /// 设置所列通道（以 , 分隔的通道号）的参数，返回最后一个通道（ChannelInfo28000 的 xml）；没有设到通道时返回 0
        /// </summary>
        public override void SetPFIOutDataChannelParam(int showParamID, string strParamValue, int nChnCount, string strChnIDList, out int result, out string strChannelInfoXML)
        {
            result = 0;
            strChannelInfoXML = "";
            string strName;
            if (!PFIOn() || !s_PFIParamName.TryGetValue(showParamID, out strName))
                return;
            foreach (string strID in strChnIDList.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                ChannelInfo28000 chn = m_PFI.m_lstChn.Find(c => c.m_nChnID.ToString() == strID);
                if (chn == null)
                    continue;
                XmlElement node = new XmlDocument().CreateElement("ChannelInfo28000");
                chn.Save(node);
                node.SelectSingleNode("Param/" + strName).InnerText = strParamValue;
                chn.Load(node);
                strChannelInfoXML = node.OuterXml;
                result = 1;
            }
        }

        /// <summary>
        /// 初始电压和电阻（Channel_Key_Value 的 xml）：各通道的实际电压和回路电阻
        /// </summary>
        public override void GetInitialVolAndRes(out string strXML)
        {
            List<Channel_Key_Value> lstValue = new List<Channel_Key_Value>();
            foreach (ChannelInfo28000 chn in m_PFI.m_lstChn)
            {
                ChannelParam28144I param = (ChannelParam28144I)chn.m_pChannelParam;
                lstValue.Add(new Channel_Key_Value(null) { m_nChannelID = chn.m_nChnID, m_fltValue = param.m_fltActualVoltage, m_fltValue2 = param.m_fltLoopRes });
            }
            strXML = PFIOn() ? Channel_Key_Value.ConvertListToXML(lstValue) : "";
        }

        /// <summary>
        /// 零点平衡、恒流调整：连着调理器即完成
        /// </summary>
        public override void PFIAmpBalance(out int returnValue)
        {
            returnValue = PFIOn() ? 1 : 0;
        }

        public override void PFIConstCurrentRegulate(out int returnValue)
        {
            returnValue = PFIOn() ? 1 : 0;
        }

        /// <summary>
        /// NI 通道绑定的 PFI 都为无（-1）或连着的调理器的通道
        /// </summary>
        public override void CheckNIBindPFIIsCorrect(out int returnValue)
        {
            bool bOn = PFIOn();
            returnValue = NIChannels().TrueForAll(c => c.m_nPFIID == -1 || (bOn && m_PFI.m_lstChn.Exists(p => p.m_nChnID == c.m_nPFIID))) ? 1 : 0;
        }
    }
}
