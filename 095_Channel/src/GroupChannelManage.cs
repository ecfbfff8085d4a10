/*
 * Keeps three lists of ChannelGroup objects: groups tied to hardware servers, groups with no
 * instrument behind them, and groups for internal out-data sources. The lists are filled from XML
 * strings or from length-prefixed binary buffers, and written back to XML in a fixed element
 * order. Link-status and reback-data queries scan the hardware list or route to the one group
 * matched by group ID and server address. Static members hold the server address lists, the
 * IP-or-domain switch and the EID dictionary, so all instances share them. Each XML loader empties
 * its target before parsing and then calls Read and, for the hardware groups, SortChannelGroup.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Algorithm;

namespace Channel
{
    /// <summary>
    /// 管理数字量设备的软通道/组软通道 和 硬通道/组硬通道的关系
    /// 
    /// 注意，组硬通道中存在多个匹配的，使用目前的机制只能全部返回，所以此种情况暂时不支持！
    /// </summary>
    public partial class GroupChannelManage
    {
        /// <summary>
        /// Name of the element the XML loaders select directly under the document, so the root
        /// element of the incoming XML must carry exactly this name.
        /// </summary>
        public const string GROUPCHANNELMANAGE = "GroupChannelManage";
        /// <summary>
        /// 没有对应硬通道的GroupChannel
        /// 这类groupchannel其实就是传感器服务器发回的数据封装成的group数据结构，里面存放的一般是软通道和数字采集卡的对应关系
        /// </summary>
        protected List<ChannelGroup> m_lstNotAssicateInstrChnGroup = new List<ChannelGroup>();
        /// <summary>
        /// 对应硬件设备的GroupChannel
        /// </summary>
        protected List<ChannelGroup> m_lstGroupChannel = new List<ChannelGroup>();
        /// <summary>
        /// 内部数字源对应的Group
        /// </summary>
        protected List<ChannelGroup> m_lstOutDataSourceChnGroup = new List<ChannelGroup>();

        /// <summary>
        /// Saved first, as a SoftSampleParam element, ahead of every group element in Save.
        /// </summary>
        public SoftSampleParam m_SoftSampleParam = new SoftSampleParam();

        /// <summary>
        /// These three fields are static, so every instance reads the same lists and switch;
        /// GetCSServerIP chooses between the two lists by the flag.
        /// </summary>
        public static List<string> m_AllServerIP = new List<string>();
        public static List<string> m_AllDomain = new List<string>();
        public static bool m_bCSUseIP = false;
        // 丢数据
        protected bool m_bExistLostData = false;
        // EID管理信息
        public static Dictionary<string, EIDAssManage> m_DicEIDInfo = new Dictionary<string, EIDAssManage>();

        public static int GroupCount = 10;

        /// <summary>
        /// 是否存在丢数据
        /// </summary>
        /// <returns></returns>
        public bool IsExistLostData()
        {
            return this.m_bExistLostData;
        }
        public void SetExistLostData(bool bLostData)
        {
            m_bExistLostData = bLostData;// 置位
        }

        public GroupChannelManage()
        {
        }

        /// <summary>
        /// Looks up the out-data group by the ID the signal produces, with an empty server address.
        /// A hit is reused, so calling twice with the same signal returns the same instance and
        /// adds no duplicate; a miss builds a new group and appends it.
        /// </summary>
        public ChannelGroup CreateInsideOutGroup(Signal signal, out HardChannel channel)
        {
            int iGroupID = signal.CreateInsideOutGroupID();
            ChannelGroup group;
            channel = null;
            if (GetOutDataGroupChannel(iGroupID, "", out group))
            {
                List<HardChannel> lstChannels = group.GetAllChannel();
                // A found group with no channels leaves the out parameter null while still
                // returning the group.
                if (lstChannels.Count > 0)
                {
                    channel = lstChannels[0];
                }
            }
            else
            {
                group = ChannelGroup.CreateInsideOutGroup(signal, out channel);
                m_lstOutDataSourceChnGroup.Add(group);
            }
            return group;
        }

        public ChannelGroup DelInsideOutGroup(Signal signal)
        {
            ChannelGroup group;
            // Uses the same ID and empty address as CreateInsideOutGroup, so only groups made that
            // way are found; returns the removed group, or null when none matched.
            if (GetOutDataGroupChannel(signal.CreateInsideOutGroupID(), "", out group))
            {
                m_lstOutDataSourceChnGroup.Remove(group);
                return group;
            }
            return null;
        }

        /// <summary>
        /// 有效服务器是否连接正常
        /// </summary>
        public bool IsServerLink()
        {
            // An empty hardware list counts as not linked, so callers never get true before any
            // group is loaded.
            if (m_lstGroupChannel.Count == 0)
            {
                return false;
            }
            // Every group must report a link; the first group that does not ends the scan with
            // false.
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (!m_lstGroupChannel[i].IsServerLink())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 返回需要回退数据的通道
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="groupID"></param>
        /// <param name="chnID"></param>
        /// <returns></returns>
        public bool IsChnNeedRebackData(string ip, int groupID, int chnID)
        {
            ChannelGroup group;
            // An unknown group or server address is answered with false rather than an error.
            if (!GetGroupChannel(groupID, ip, out group))
            {
                return false;
            }

            return group.IsChnNeedRebackData(chnID);
        }

        /// <summary>
        /// 设置通道数据回退EID或者m_uiCurSampID
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="groupID"></param>
        /// <param name="chnID"></param>
        /// <param name="bNeedRebackData"></param>
        public void ChangeNeedRebackData(string ip, int groupID, int chnID, bool bNeedRebackData)
        {
            ChannelGroup group;
            // An unknown group is ignored silently, so the flag change is simply dropped.
            if (!GetGroupChannel(groupID, ip, out group))
            {
                return ;
            }

            group.ChangeNeedRebackData(chnID, bNeedRebackData);
        }

        /// <summary>
        /// 获取所有需要回退的通道
        /// </summary>
        /// <returns></returns>
        public List<HardChannel> GetAllNeedRebackDataChn()
        {
            List<HardChannel> lstNeedRebackDataChn = new List<HardChannel>();

            // Results are concatenated in list order; nothing is removed when two groups return
            // the same channel.
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                List<HardChannel> lstChnTemp = m_lstGroupChannel[i].GetAllNeedRebackDataChn();
                lstNeedRebackDataChn.AddRange(lstChnTemp);
            }

            return lstNeedRebackDataChn;
        }

        /// <summary>
        /// 检查所有需要回退的通道当前修改状态
        /// </summary>
        public void CheckAllNeedRebackDataStatus()
        {
            for (int j = 0; j < m_lstGroupChannel.Count; j++)
            {
                m_lstGroupChannel[j].CheckAllNeedRebackDataStatus();
            }
        }

        /// <summary>
        /// 获取所有与CS连接的服务器地址：使用IP连接时返回IP列表，否则返回域名列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetCSServerIP()
        {
            // Returns the static list itself, so callers that modify the result change the shared
            // state.
            return GroupChannelManage.m_bCSUseIP ? GroupChannelManage.m_AllServerIP : GroupChannelManage.m_AllDomain;
        }

        /// <summary>
        /// 获取所有未和CS连接的IP
        /// </summary>
        /// <returns></returns>
        public List<string> GetUnLinkServerIP()
        {
            // Works in two passes. Example: configured A, B, C; groups for A (linked), A
            // (unlinked) and D (unlinked). Pass one gives B, C; pass two adds A and D, giving B,
            // C, A, D. D is reported although it is not configured. Addresses are compared as
            // exact strings, so they must match what GetServerIP returns.
            List<string> lstAllServerIP = GetCSServerIP();

            List<string> lstUnLinkServerIP = new List<string>();

            // With no groups loaded, every configured address counts as unlinked; the copy keeps
            // the shared list unchanged.
            if (m_lstGroupChannel.Count == 0)
            {
                lstUnLinkServerIP.AddRange(lstAllServerIP);
                return lstUnLinkServerIP;
            }

            // 先找到CS没有连接的服务器IP
            for (int i = 0; i < lstAllServerIP.Count; i++)
            {
                bool bHaveLink = false;
                for (int j = 0; j < m_lstGroupChannel.Count; ++j)
                {
                    if (lstAllServerIP[i] == m_lstGroupChannel[j].GetServerIP())
                    {
                        bHaveLink = true;
                        break;
                    }
                }

                if (!bHaveLink)
                {
                    lstUnLinkServerIP.Add(lstAllServerIP[i]);
                }
            }

            // 再寻找CS连接的服务器IP中的异常IP
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (!m_lstGroupChannel[i].IsServerLink())
                {
                    bool bAlreadyExist = false;
                    for (int j = 0; j < lstUnLinkServerIP.Count; ++j)
                    {
                        if (lstUnLinkServerIP[j] == m_lstGroupChannel[i].GetServerIP())
                        {
                            bAlreadyExist = true;
                            break;
                        }
                    }

                    if (!bAlreadyExist)
                    {
                        lstUnLinkServerIP.Add(m_lstGroupChannel[i].GetServerIP());
                    }
                }
            }

            return lstUnLinkServerIP;
        }

        /// <summary>
        /// 获取所有已经连接的IP
        /// </summary>
        /// <returns></returns>
        public List<string> GetLinkServerIP()
        {
            List<string> lstLinkServerIP = new List<string>();

            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                // A server with one linked and one unlinked group is listed here and also by
                // GetUnLinkServerIP.
                if (m_lstGroupChannel[i].IsServerLink())
                {
                    bool bAlreadyExist = false;
                    // Linear search keeps each address once even when several groups use the same
                    // server.
                    for (int j = 0; j < lstLinkServerIP.Count; ++j)
                    {
                        if (lstLinkServerIP[j] == m_lstGroupChannel[i].GetServerIP())
                        {
                            bAlreadyExist = true;
                            break;
                        }
                    }
                    if (!bAlreadyExist)
                    {
                        lstLinkServerIP.Add(m_lstGroupChannel[i].GetServerIP());
                    }
                }
            }

            return lstLinkServerIP;
        }

        /// <summary>
        /// 服务器上是否存在未连接上的组通道
        /// </summary>
        /// <param name="serverIP"></param>
        /// <returns></returns>
        public bool IsServerExistUnLinkGroupChannel(string serverIP)
        {
            // Example: groups for the server linked and linked give false; one unlinked among them
            // gives true; no group for the server gives true.
            bool bIsServerLinked = false;
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (serverIP == m_lstGroupChannel[i].GetServerIP())
                {
                    bIsServerLinked = true;
                    if (!m_lstGroupChannel[i].IsServerLink())// 只要有一个不正常，就可以返回了
                    {
                        return true;
                    }
                }
            }

            // 服务器上没有任何组通道时，视为存在未连接的组通道
            return !bIsServerLinked;
        }

        /// <summary>
        /// 获取EID管理信息，不存在时创建
        /// </summary>
        /// <param name="strEID"></param>
        /// <returns></returns>
        public static EIDAssManage GetEIDManage(string strEID)
        {
            EIDAssManage eidManage;
            // A null or empty key gets a fresh object that is not stored, so changes made to it
            // are not seen by later calls.
            if (string.IsNullOrEmpty(strEID))
            {
                return new EIDAssManage();
            }

            // Otherwise get-or-create: the first call stores a new entry and later calls return
            // that same instance.
            if (!m_DicEIDInfo.ContainsKey(strEID))
            {
                eidManage = new EIDAssManage();
                m_DicEIDInfo[strEID] = eidManage;
            }
            else
            {
                eidManage = m_DicEIDInfo[strEID];
            }

            return eidManage;
        }

        /// <summary>
        /// 判断是否存在该EID的管理信息
        /// </summary>
        /// <param name="strEID"></param>
        /// <returns></returns>
        public static bool IsContainEID(string strEID)
        {
            // Unlike GetEIDManage this does not screen null, and Dictionary.ContainsKey throws
            // ArgumentNullException for a null key.
            if (!m_DicEIDInfo.ContainsKey(strEID))
            {
                return false;
            }
            return true;
        }

        #region 初始化时，读取配置文件相关

        public bool Save(XmlElement node)
        {
            // Elements are created through the owner document of node, so node must belong to a
            // document. The output order is SoftSampleParam, GroupChannel,
            // NotAssicateInstrGroupChannel, OutDataSourceInstrGroupChannel; the method always
            // returns true.
            XmlElement child = node.OwnerDocument.CreateElement("SoftSampleParam");
            m_SoftSampleParam.Save(child);
            node.AppendChild(child);

            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                child = node.OwnerDocument.CreateElement("GroupChannel");
                m_lstGroupChannel[i].Save(child);
                node.AppendChild(child);
            }

            for (int i = 0; i < m_lstNotAssicateInstrChnGroup.Count; i++)
            {
                child = node.OwnerDocument.CreateElement("NotAssicateInstrGroupChannel");
                m_lstNotAssicateInstrChnGroup[i].Save(child);
                node.AppendChild(child);
            }

            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; i++)
            {
                child = node.OwnerDocument.CreateElement("OutDataSourceInstrGroupChannel");
                m_lstOutDataSourceChnGroup[i].Save(child);
                node.AppendChild(child);
            }

            return true;
        }

        public bool Load(XmlNode node)
        {
            // Every child must be an element carrying both Value and DataType attributes; if one
            // is absent the indexer yields null and reading Value throws.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                LoadValueNotCreate(node.ChildNodes[i], node.ChildNodes[i].Attributes["Value"].Value, node.ChildNodes[i].Attributes["DataType"].Value);
            }

            // Sorting runs once, after every child has been handled.
            SortChannelGroup();

            return true;
        }

        public bool LoadAndCreateNotAssicateGroup(string strXML)
        {
            XmlDocument doc = null;          
            XmlNode root;

            // Emptied before parsing, so a failed parse leaves the list empty and returns false.
            m_lstNotAssicateInstrChnGroup.Clear();

            try
            {
                doc = ObdeVio.ExtFun.ToXmlDoc(strXML);
                root = doc.SelectSingleNode(GROUPCHANNELMANAGE);
            }
            catch
            {
                doc = null;
                root = null;
            }

            if(root == null)
            {
                return false;
            }

            Read(root);

            return true;
        }

        public bool LoadAndCreateChannelGroup(string strXML, bool bNeedCheck, bool bUseTeam)
        {
            XmlDocument doc;
            XmlNode root;

            // The hardware groups are cleared before parsing, so on a false return they stay
            // cleared.
            ClearAllGroupChannel();

            try
            {
                doc = ObdeVio.ExtFun.ToXmlDoc(strXML);
                root = doc.SelectSingleNode(GROUPCHANNELMANAGE);
            }
            catch
            {
                doc = null;
                root = null;
            }

            if (root == null)
            {
                return false;
            }

            Read(root);

            SortChannelGroup();

            // Without a check the method returns true right after sorting; with one it calls
            // CheckSoftParam, whose outcome does not change the return value.
            if (!bNeedCheck)
            {
                return true;
            }

            CheckSoftParam(bUseTeam);

            return true;
        }

        /// <summary>
        /// Layout: a 2-byte group count, then for each group a 4-byte length followed by that many
        /// bytes, which ReadFromBinary reads from the current offset. Example: count 2, lengths 10
        /// and 6, needs 2+4+10+4+6 = 26 bytes; with dataLength 25 the second length check fails and
        /// false is returned while the first group stays in the list.
        /// </summary>
        public bool LoadAndCreateNotAssicateChannelGroupFromBinary(IntPtr point, int dataLength)
        {
            int iIndex = 0;
            short iLength = 0;
            ChannelGroup chnGroup;

            m_lstNotAssicateInstrChnGroup.Clear();

            if (!HasBytes(iIndex, 2, dataLength))
            {
                return false;
            }
            // Marshal reads values in the machine's byte order; a zero or negative count skips the
            // loop and returns true with an empty list.
            iLength = System.Runtime.InteropServices.Marshal.ReadInt16(point, iIndex);
            iIndex += 2;

            for (int i = 0; i < iLength; i++)
            {
                if (!HasBytes(iIndex, 4, dataLength))
                {
                    return false;
                }
                int iGroupLength = System.Runtime.InteropServices.Marshal.ReadInt32(point, iIndex);
                iIndex += 4;
                if (!HasBytes(iIndex, iGroupLength, dataLength))
                {
                    return false;
                }

                chnGroup = new ChannelGroup();
                chnGroup.ReadFromBinary(point, iIndex, true);
                // The offset advances by the declared length, not by what ReadFromBinary consumed,
                // so each length prefix must match its group's real size.
                iIndex += iGroupLength;

                m_lstNotAssicateInstrChnGroup.Add(chnGroup);
            }

            return true;
        }

        public bool LoadAndCreateOutChannelGroupFromBinary(IntPtr point, int dataLength)
        {
            int iIndex = 0;
            int iLength = 0, iGroupLength = 0;
            ChannelGroup chnGroup;
            short iGroupCount = 0;
            short iSignalCount = 0;
            int iSignalLength = 0, iSignalLengthTemp = 0;

            m_lstOutDataSourceChnGroup.Clear();

            // Header is two 4-byte values; here only whether each is zero matters, choosing
            // whether the group section and then the signal section follow.
            if (!HasBytes(iIndex, 8, dataLength))
            {
                return false;
            }
            iLength = System.Runtime.InteropServices.Marshal.ReadInt32(point, iIndex);
            iIndex += 4;
            iSignalLength = System.Runtime.InteropServices.Marshal.ReadInt32(point, iIndex);
            iIndex += 4;

            if (iLength != 0)
            {
                if (!HasBytes(iIndex, 2, dataLength))
                {
                    return false;
                }
                // The group section uses the same layout as the other binary loader: a 2-byte
                // count, then length-prefixed groups.
                iGroupCount = System.Runtime.InteropServices.Marshal.ReadInt16(point, iIndex);
                iIndex += 2;
                for (int i = 0; i < iGroupCount; i++)
                {
                    if (!HasBytes(iIndex, 4, dataLength))
                    {
                        return false;
                    }
                    iGroupLength = System.Runtime.InteropServices.Marshal.ReadInt32(point, iIndex);
                    iIndex += 4;                   
                    if (!HasBytes(iIndex, iGroupLength, dataLength))
                    {
                        return false;
                    }
                    chnGroup = new ChannelGroup();
                    chnGroup.ReadFromBinary(point, iIndex, true);
                    iIndex += iGroupLength;

                    m_lstOutDataSourceChnGroup.Add(chnGroup);
                }
            }

            if (iSignalLength != 0)
            {
                if (!HasBytes(iIndex, 2, dataLength))
                {
                    return false;
                }
                // The signal section has the same layout and its groups go into the same list,
                // after those of the group section.
                iSignalCount = System.Runtime.InteropServices.Marshal.ReadInt16(point, iIndex);
                iIndex += 2;

                for (int j = 0; j < iSignalCount; j++)
                {
                    if (!HasBytes(iIndex, 4, dataLength))
                    {
                        return false;
                    }
                    iSignalLengthTemp = System.Runtime.InteropServices.Marshal.ReadInt32(point, iIndex);
                    iIndex += 4;
                    if (!HasBytes(iIndex, iSignalLengthTemp, dataLength))
                    {
                        return false;
                    }

                    chnGroup = new ChannelGroup();
                    chnGroup.ReadFromBinary(point, iIndex, true);
                    iIndex += iSignalLengthTemp;

                    m_lstOutDataSourceChnGroup.Add(chnGroup);
                }
            }

            return true;
        }

        private static bool HasBytes(int iIndex, int iCount, int dataLength)
        {
            // Written as a subtraction so that iIndex + iCount cannot overflow. Example: iIndex
            // 20, iCount 6, dataLength 25 gives 6 <= 5, so false; a negative length read from the
            // buffer also fails.
            return iIndex >= 0 && iCount >= 0 && iCount <= dataLength - iIndex;
        }

        #endregion
    }
}
