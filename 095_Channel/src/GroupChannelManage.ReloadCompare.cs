/*
 * Loads, compares and copies the three channel-group lists of GroupChannelManage (ordinary groups,
 * not-associated-instrument groups and external-data-source groups) together with its soft
 * sampling parameters. XML nodes are routed by element name. LoadValueCreate builds a new group
 * for each node and appends it. LoadValueNotCreate only refreshes groups that are already in the
 * lists. LoadOutDataSourceNode rebuilds the external-data list from scratch.
 * IsKeepContinueSameParam checks another manager against this one, comparing the sampling
 * parameters first and then each list in both directions, while the getters hand out the live
 * lists themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;


namespace Channel
{
    /// <summary> 所有通道组管理类</summary>
    public partial class GroupChannelManage
    {
        /// <summary>
        /// Reloads channels into groups that already exist, matched through IsSameGroup (group ID
        /// for a local IP, machine IP otherwise; both for the external-data kind).
        /// A node with no matching group, or missing its key elements, is
        /// ignored and creates nothing.
        /// </summary>
        protected void LoadValueNotCreate(System.Xml.XmlNode node, String strName, String strValue)
        {
            XmlNode machineNode;
            XmlNode groupIDNode;
            if (strName == "GroupChannel")
            {
                XmlNode xmlNode;
                int nGroupID = 0;
                String strIP = "";
               
                // MachineIP is read before GroupChannelID, and a missing element of either kind
                // ends the call without touching any group.
                machineNode = node.SelectSingleNode("MachineIP");  
                if (machineNode == null)
                {
                    return;
                }
                strIP = machineNode.InnerText;
               
                xmlNode = node.SelectSingleNode("GroupChannelID");
                if (xmlNode == null)
                {
                    return;
                }
                // A non-numeric ID leaves nGroupID at 0; the lookup then can match a group whose
                // ID is 0.
                Int32.TryParse(xmlNode.InnerText, out nGroupID);
               
                ChannelGroup chnGroup;
                // On a match, only the existing group's channels are rebuilt from the node; the
                // group object keeps its place in the list.
                if (GetGroupChannel(nGroupID, strIP, out chnGroup))
                {
                    chnGroup.LoadReCreateChannel(node);
                    return;
                }            

            }
            else if (strName == "NotAssicateInstrGroupChannel")
            {
                int nGroupID = 0;
                String strIP = "";

                groupIDNode = node.SelectSingleNode("GroupChannelID");
                machineNode  = node.SelectSingleNode("MachineIP");
                if (groupIDNode == null || machineNode == null)
                {
                    return;
                }
                Int32.TryParse(groupIDNode.InnerText, out nGroupID);
                strIP = machineNode.InnerText;
                ChannelGroup chnGroup;
                if (GetNotAssicateInstrGroupChannel(nGroupID, strIP, out chnGroup))
                {
                    chnGroup.LoadReCreateChannel(node);
                    return;
                }            

            }
            else if (strName == "OutDataSourceInstrGroupChannel")
            {
                int nGroupID = 0;
                String strIP = "";

                groupIDNode = node.SelectSingleNode("GroupChannelID");
                machineNode = node.SelectSingleNode("MachineIP");
                if (groupIDNode == null || machineNode == null)
                {
                    return;
                }
                Int32.TryParse(groupIDNode.InnerText, out nGroupID);
                strIP = machineNode.InnerText;
                ChannelGroup chnGroup;
                if (GetOutDataGroupChannel(nGroupID, strIP, out chnGroup))
                {
                    chnGroup.LoadReCreateChannel(node);
                    return;
                }            
               
            }
            else if (strName == "SoftSampleParam")
            {
                // Sampling parameters load into the existing object in both load paths, so this
                // element is handled the same way whether groups are created or not.
                m_SoftSampleParam.Load(node);
            }

        }
        /// <summary>
        /// Counterpart of LoadValueNotCreate: each group element becomes a new ChannelGroup
        /// appended to its list, with no check for an existing group with the same ID and IP, so
        /// loading a node twice yields two entries.
        /// </summary>
        protected void LoadValueCreate(System.Xml.XmlNode node, String strName, String strValue)
        {
            if (strName == "GroupChannel")
            {
                ChannelGroup chnGroup = new ChannelGroup();
                chnGroup.Load(node);
                m_lstGroupChannel.Add(chnGroup);
                return;
            }
            else if (strName == "NotAssicateInstrGroupChannel")
            {
                ChannelGroup chnGroup = new ChannelGroup();
                chnGroup.Load(node);
                m_lstNotAssicateInstrChnGroup.Add(chnGroup);
                return;
            }
            else if (strName == "OutDataSourceInstrGroupChannel")
            {
                ChannelGroup chnGroup = new ChannelGroup();
                chnGroup.Load(node);
                m_lstOutDataSourceChnGroup.Add(chnGroup);
                return;
            }
            else if (strName == "SoftSampleParam")
            {
                m_SoftSampleParam.Load(node);
                return;
            }
            
        }

        public void LoadOutDataSourceNode(System.Xml.XmlNode node)
        {
            // Clearing first makes this a full replacement: after the call the list holds exactly
            // one group per matching child element, in document order, and none when there are no
            // such children.
            m_lstOutDataSourceChnGroup.Clear();
            XmlNodeList instrChnNodeList = node.SelectNodes("OutDataSourceInstrGroupChannel");
            if (instrChnNodeList != null)
            {
                for (int i = 0; i < instrChnNodeList.Count;i++ )
                {
                    ChannelGroup instrChn = new ChannelGroup();
                    // New groups are filled through LoadReCreateChannel here, not through Load as
                    // in LoadValueCreate.
                    instrChn.LoadReCreateChannel(instrChnNodeList[i]);
                    m_lstOutDataSourceChnGroup.Add(instrChn);
                }

            }
        }

        /// <summary>
        /// Reports a modification for every instance; no stored state is consulted.
        /// </summary>
        public bool IsModify()
        {
            return true;
        }


        /// <summary> 是否存在触发通道并且被选中</summary>
        public bool IsExistTrigChnOnline()
        {
            // Each level trigger is turned into a Channel_Key (style, channel ID, group ID, IP,
            // cell ID), and the first key that GetChannel resolves ends the search with true; an
            // empty trigger list gives false.
            foreach(LevelTrigCondition trig in m_SoftSampleParam.m_StartStoreParam.m_lstSignalTrig)
            {
                Channel_Key channelKey = new Channel_Key();
                channelKey.m_nChannelStyle = trig.m_nChannelStyle;
                channelKey.m_nChannelID = trig.m_nChannelID;
                channelKey.m_nChannelGroupID = trig.m_nGroupChannelID;
                channelKey.m_strIP = trig.m_strIP;
                channelKey.m_nCellID = trig.m_nCellID;
                ChannelGroup grp;
                HardChannel chnGet;
                if (GetChannel(channelKey, out grp, out chnGet))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the sampling-parameter comparison code unchanged when it is not 1, otherwise 0
        /// on the first group mismatch and 1 when everything matches; builder collects messages
        /// from the group comparisons.
        /// </summary>
        public Int32 IsKeepContinueSameParam(GroupChannelManage check,Boolean bLoadParamCheck,out StringBuilder builder)
        {
            builder = new StringBuilder();
            Int32 nRet = m_SoftSampleParam.IsKeepContinueSameParam(check.m_SoftSampleParam);
            if(nRet != 1)
            {
                if (bLoadParamCheck)
                {
                    // The localized text is only added when the caller asked for load-parameter
                    // checking; the return code is the same either way.
                    builder.AppendLine(ObdeVio.MultiLanguage.GetText(1398));
                }
                return nRet;
            }
            
            for (int i = 0; i < m_lstGroupChannel.Count;i++ )
            {
                ChannelGroup channelGroup;
                // Groups are paired by group ID plus machine IP, not by list position, so the two
                // managers may order their groups differently.
                if (!check.GetGroupChannel(m_lstGroupChannel[i].GetChannelGroupID(),m_lstGroupChannel[i].GetMachineIP(),out channelGroup))
                {
                    return 0;
                }
                if(!m_lstGroupChannel[i].IsKeepContinueSameParam(channelGroup,bLoadParamCheck,builder))
                {
                    return 0;
                }
            }
            // The loop only proves that every group here has a partner in check; the count test
            // catches extra groups there. Example: 2 groups here, 3 in check, both matched, gives
            // 2 != 3 and a result of 0.
            if (check.m_lstGroupChannel.Count != m_lstGroupChannel.Count)
            {
                return 0;
            }
            
            for (int i = 0; i < m_lstNotAssicateInstrChnGroup.Count; i++)
            {
                ChannelGroup channelGroup;
                if (!check.GetNotAsscateGroupChannel(m_lstNotAssicateInstrChnGroup[i].GetChannelGroupID(),m_lstNotAssicateInstrChnGroup[i].GetMachineIP(), out channelGroup))
                {
                    return 0;
                }
                if (!m_lstNotAssicateInstrChnGroup[i].IsKeepContinueSameParam(channelGroup, bLoadParamCheck, builder))
                {
                    return 0;
                }
            }

            if (check.m_lstNotAssicateInstrChnGroup.Count != m_lstNotAssicateInstrChnGroup.Count)
            {
                return 0;
            }

            // Same two-way pairing as above, applied to the external-data-source groups.
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; i++)
            {
                ChannelGroup channelGrp;
                if (!check.GetOutDataGroupChannel(m_lstOutDataSourceChnGroup[i].GetChannelGroupID(), m_lstOutDataSourceChnGroup[i].GetMachineIP(),out channelGrp))
                {
                    return 0;
                }
                if (!m_lstOutDataSourceChnGroup[i].IsKeepContinueSameParam(channelGrp, bLoadParamCheck, builder))
                {
                    return 0;
                }
            }
            if (check.m_lstOutDataSourceChnGroup.Count != m_lstOutDataSourceChnGroup.Count)
            {
                return 0;
            }

            return 1;
        }

        /// <summary>
        /// Each group and the sampling parameters are copied through their own Clone methods, so
        /// the copy does not share ChannelGroup objects with this instance.
        /// </summary>
        public GroupChannelManage Clone()
        {
            GroupChannelManage group = new GroupChannelManage();
            foreach (ChannelGroup chnGroup in m_lstGroupChannel)
            {
                group.m_lstGroupChannel.Add(chnGroup.Clone());
            }
            foreach (ChannelGroup chnGroup in m_lstNotAssicateInstrChnGroup)
            {
                group.m_lstNotAssicateInstrChnGroup.Add(chnGroup.Clone());
            }
            foreach (ChannelGroup chnGroup in m_lstOutDataSourceChnGroup)
            {
                group.m_lstOutDataSourceChnGroup.Add(chnGroup.Clone());
            }
            group.m_SoftSampleParam = m_SoftSampleParam.Clone();
            return group;
        }
        /// <summary>
        /// These getters return the internal lists themselves, so adding, removing or sorting
        /// through the result changes this manager.
        /// </summary>
        public  List<ChannelGroup> GetAllChannelGroup()
        {
            return m_lstGroupChannel;
        }
        public List<ChannelGroup> GetAllNotAssicateChnGroup()
        {
            return m_lstNotAssicateInstrChnGroup;
        }
        public List<ChannelGroup> GetAllOutDataSourceChnGroup()
        {
            return m_lstOutDataSourceChnGroup;
        }
        private void SortChannelGroup()
        {
            // Sorts in place with the IPSort comparison; only the ordinary group list is
            // reordered.
            m_lstGroupChannel.Sort(ChannelGroup.IPSort);
        }
        /// <summary>
        /// Only ordinary groups are asked; the not-associated and external-data lists are not
        /// checked.
        /// </summary>
        public bool IsExistUseCoiefAndZero()
        {
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (m_lstGroupChannel[i].IsExistUseCoiefAndZero())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary> 根据组ID是否存在某个组通道</summary>
        public  Boolean IsExistChannelGroup(int nGroupID, String strIP)
        {
            for (int i = 0; i < m_lstGroupChannel.Count;i++ )
            {
                // Both ID and IP must match, and the IP strings are compared exactly (ordinal,
                // case-sensitive), so the same address written differently is not found.
                if (m_lstGroupChannel[i].GetChannelGroupID() == nGroupID &&
                    m_lstGroupChannel[i].GetMachineIP() == strIP)
                {

                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Stops at the first ordinary group with the given instrument type; an empty list gives
        /// false.
        /// </summary>
        public  Boolean IsExistInstrumentType(int nInstrumentType)
        {
            for (int i = 0; i < m_lstGroupChannel.Count;i++ )
            {
                if (m_lstGroupChannel[i].GetInstrumentType() == nInstrumentType)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
