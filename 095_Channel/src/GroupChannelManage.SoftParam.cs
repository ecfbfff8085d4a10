/*
 * Builds the manager's channel groups from a binary buffer, derives trigger conditions and store
 * settings in m_SoftSampleParam from those groups, pushes m_SoftSampleParam back into the groups,
 * and writes or reads the groups as XML. LoadAndCreateChannelGroupFromBinary parses the buffer,
 * sorts the groups and, if asked, calls CheckSoftParam, which rebuilds the trigger lists and store
 * settings. The Update methods then copy m_SoftSampleParam into each group in the other direction.
 * All methods share m_lstGroupChannel, m_lstNotAssicateInstrChnGroup, m_lstOutDataSourceChnGroup
 * and m_SoftSampleParam, so the trigger lists are only current after CheckSoftParam has run on the
 * current groups.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml;

namespace Channel
{
    public partial class GroupChannelManage
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Boolean LoadAndCreateChannelGroupFromBinary(IntPtr point, int dataLength, bool bNeedCheck, bool bUseTteam)
        {
            // RemoveBondChannel runs on the current list before any parsing, and the newly parsed
            // groups are then appended to m_lstGroupChannel.
            RemoveBondChannel(m_lstGroupChannel);

            // recordLength is the running byte offset into the buffer at point.
            int recordLength = 0;
            // The buffer starts with a 2-byte group count, followed by one record per group: a
            // 4-byte length and then that many bytes of group data. For example, with a count of 2
            // and a first length of 100, the first group's data starts at offset 6, the second
            // length is read at 106, and the second group's data starts at 110.
            Int16 m_nGroupCount = Marshal.ReadInt16(point, recordLength);//共几个组：附带的推算组和一路下载一个chn到全内存的条件组
            recordLength += 2;

            int nRetLength;
            // A count of zero or less skips the loop, so no groups are added.
            for (int i = 0; i < m_nGroupCount; i++)
            {
                nRetLength = Marshal.ReadInt32(point, recordLength);//第一组长度
                recordLength += 4;
                ChannelGroup chnGroup = new ChannelGroup();

                // Load gets the offset of this group's data. The offset then moves on by the
                // declared length, not by whatever Load actually reads.
                chnGroup.Load(point, recordLength, true);
                recordLength += nRetLength;
                m_lstGroupChannel.Add(chnGroup);
            }
            // Sorting happens before CheckSoftParam, so trigger conditions are built in sorted
            // group order.
            SortChannelGroup();

            // With bNeedCheck false, the trigger lists and store settings in m_SoftSampleParam are
            // left as they were. Both paths return true.
            if (!bNeedCheck)
            {
                return true;
            }
            CheckSoftParam(bUseTteam);
            return true;
        }

        /// <summary>
        /// Rebuilds both trigger-condition lists from scratch out of the current groups, then sets
        /// store type, team trigger type and stop settings either per team (bUseTeam) or once for
        /// team 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void CheckSoftParam(bool bUseTeam)
        {
            // Both locals refer to lists held inside m_SoftSampleParam, so the Clear and Add calls
            // below change m_SoftSampleParam directly.
            List<LevelTrigCondition> lstTrigCondition = m_SoftSampleParam.m_StartStoreParam.m_lstSignalTrig;
            List<LevelTrigCondition> lstValrolorTrigCondition = m_SoftSampleParam.m_StartStoreParam.m_ValrolorTrigCondition.m_TrigCondition;
            lstValrolorTrigCondition.Clear();
            lstTrigCondition.Clear();

            List<HardChannel> lstChnInfo;
            // First pass: only Valrolor-type channels with m_bTrigger set produce a condition.
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                lstChnInfo = m_lstGroupChannel[i].GetAllChannel();
                for (int j = 0; j < lstChnInfo.Count; j++)
                {
                    if (!lstChnInfo[j].IsValrolorType)
                    {
                        continue;
                    }
                    if (!lstChnInfo[j].m_TrigInfo.m_bTrigger)
                    {
                        continue;
                    }
                    LevelTrigCondition trigCondition = new LevelTrigCondition();

                    trigCondition.m_nChannelStyle = lstChnInfo[j].m_nChannelStyle;
                    trigCondition.m_nGroupChannelID = lstChnInfo[j].m_nChannelGroupID;
                    trigCondition.m_strIP = lstChnInfo[j].m_strMachineIP;
                    trigCondition.m_nChannelID = lstChnInfo[j].m_nChannelID;
                    trigCondition.m_nCellID = lstChnInfo[j].m_nCellID;

                    trigCondition.m_SignalType = GeneralSignalType.VALROLOR;

                    trigCondition.m_fltTriggerLevel
                        = lstChnInfo[j].m_TrigInfo.m_fltTriggerLevel;
                    trigCondition.m_fltDbTriggerLevel = lstChnInfo[j].m_TrigInfo.m_fltDBTrigValue;

                    trigCondition.m_TrigType = lstChnInfo[j].m_TrigInfo.m_nTriggerPolarity;
                    trigCondition.m_DealType = lstChnInfo[j].m_TrigInfo.m_nDealType;

                    // Channel triggers go into both lists, with a separate clone in the Valrolor list
                    // so that changing one list's entry does not change the other.
                    lstTrigCondition.Add(trigCondition);
                    lstValrolorTrigCondition.Add(trigCondition.Clone());
                }
            }

            // Second pass: IO channels whose m_MeasureInfo is an IOChnParam, with one condition
            // for each enabled entry.
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                List<HardChannel> lstIOChn = m_lstGroupChannel[i].GetAllIOChannel();
                for (int j = 0; j < lstIOChn.Count; j++)
                {
                    // The as-cast yields null for any other measure type, and those channels are
                    // skipped.
                    IOChnParam ioParam = lstIOChn[j].m_MeasureInfo as IOChnParam;
                    if (ioParam == null)
                    {
                        continue;
                    }
                    for (int p = 0; p < ioParam.m_TrigParam.Count; p++)
                    {
                        if (!(ioParam.m_TrigParam[p].m_bTrigger))
                        {
                            continue;
                        }

                        LevelTrigCondition outTrigCondition = new LevelTrigCondition();

                        outTrigCondition.m_nChannelStyle = lstIOChn[j].m_nChannelStyle;
                        outTrigCondition.m_nGroupChannelID = lstIOChn[j].m_nChannelGroupID;
                        outTrigCondition.m_strIP = lstIOChn[j].m_strMachineIP;
                        outTrigCondition.m_nChannelID = lstIOChn[j].m_nChannelID;
                        outTrigCondition.m_nCellID = lstIOChn[j].m_nCellID;

                        outTrigCondition.m_SignalType = GeneralSignalType.PHYSICAL;

                        outTrigCondition.m_TrigType = ioParam.m_TrigParam[p].m_nTriggerPolarity;
                        outTrigCondition.m_DealType = ioParam.m_TrigParam[p].m_nTriggerDealType;
                        // These conditions record the output index in m_nSignalIndex and carry no
                        // trigger level.
                        outTrigCondition.m_nSignalIndex = ioParam.m_TrigParam[p].m_nOutIndex;

                        // IO output triggers go only into the Valrolor list. Each IO channel adds one
                        // condition for every enabled entry in its m_TrigParam.
                        lstValrolorTrigCondition.Add(outTrigCondition.Clone());
                    }
                }
            }

            //从out里面去创建条件
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; i++)
            {
                // Third pass: every triggered channel of the out-data-source groups goes into the
                // Valrolor list only, added directly without a clone.
                List<HardChannel> lstAllChn = m_lstOutDataSourceChnGroup[i].GetAllChannel();
                for (int j = 0; j < lstAllChn.Count; j++)
                {
                    if (!lstAllChn[j].m_TrigInfo.m_bTrigger)
                    {
                        continue;
                    }
                    LevelTrigCondition trigCondition = new LevelTrigCondition();

                    trigCondition.m_nChannelStyle = lstAllChn[j].m_nChannelStyle;
                    trigCondition.m_nGroupChannelID = lstAllChn[j].m_nChannelGroupID;
                    trigCondition.m_strIP = lstAllChn[j].m_strMachineIP;
                    trigCondition.m_nChannelID = lstAllChn[j].m_nChannelID;
                    trigCondition.m_nCellID = lstAllChn[j].m_nCellID;

                    trigCondition.m_fltTriggerLevel = lstAllChn[j].m_TrigInfo.m_fltTriggerLevel;
                    trigCondition.m_fltDbTriggerLevel = lstAllChn[j].m_TrigInfo.m_fltDBTrigValue;

                    trigCondition.m_TrigType = lstAllChn[j].m_TrigInfo.m_nTriggerPolarity;
                    trigCondition.m_DealType = lstAllChn[j].m_TrigInfo.m_nDealType;

                    if (lstAllChn[j].IsMotor)
                    {
                        trigCondition.m_SignalType = GeneralSignalType.MOTOR;
                    }
                    else if (lstAllChn[j].IsValrolorIOChn())
                    {
                        trigCondition.m_SignalType = GeneralSignalType.MOOGIO;
                    }

                    // A source channel that is neither motor nor Valrolor IO keeps the default
                    // m_SignalType of a new LevelTrigCondition.
                    lstValrolorTrigCondition.Add(trigCondition);
                }
            }

            //update m_SoftSampleParam
            if (bUseTeam)
            {
                // Teams 0 to 7 are processed in order. A team with no groups leaves its settings
                // unchanged.
                for (int nTeam = 0; nTeam < 8; nTeam++)
                {
                    List<ChannelGroup> lstInstrChn = GetTeamGroup(nTeam);
                    if (lstInstrChn.Count == 0)
                    {
                        continue;
                    }
                    // The first group of a team supplies the sample parameters for the whole team.
                    SampleParam teamSampleParam = lstInstrChn[0].GetSampleParam();
                    m_SoftSampleParam.ChangeExtraType(nTeam, teamSampleParam.m_nExtraTrigType);
                    // Sample mode 1 sets store type 1, a team trigger type of 3 when the sample
                    // trigger mode is 2 and 1 otherwise, stop trigger type 2 and stop mode 1. Any
                    // other mode forces store type 0. ChangeStoreType takes no team index, so a
                    // later team's call comes after an earlier team's call.
                    if (teamSampleParam.m_nSampleMode == 1)
                    {
                        m_SoftSampleParam.ChangeStoreType(1);
                        if (teamSampleParam.m_nSampleTrigMode == 2)
                        {
                            m_SoftSampleParam.m_StartStoreParam.ChangeTeamTrigType(nTeam, 3);
                        }
                        else
                        {
                            m_SoftSampleParam.m_StartStoreParam.ChangeTeamTrigType(nTeam, 1);
                        }
                        m_SoftSampleParam.m_StopStoreParam.TriggerType = 2;
                        m_SoftSampleParam.m_StopStoreParam.StopMode = 1;
                    }
                    else if (m_SoftSampleParam.GetStoreType() != 0)
                    {
                        m_SoftSampleParam.ChangeStoreType(0);
                    }
                    m_SoftSampleParam.UpdateSoftParamOnlyInstantSample(nTeam, teamSampleParam);
                }
                // The team path ends here and skips the single-team logic below.
                return;
            }

            // The non-team path uses the manager-wide sample parameters and writes only team 0.
            SampleParam sampleParam = GetSampleParam();
            m_SoftSampleParam.ChangeExtraType(0, sampleParam.m_nExtraTrigType);
            // Any mode except 2, with at least one group, sets store type 1. Mode 1 also sets the
            // same trigger and stop settings as the team path, and mode 3 sets only team trigger
            // type 3. Other modes such as 0 change nothing beyond the store type.
            if (sampleParam.m_nSampleMode != 2 && m_lstGroupChannel.Count != 0)
            {
                m_SoftSampleParam.ChangeStoreType(1);
                if (sampleParam.m_nSampleMode == 1)
                {
                    if (sampleParam.m_nSampleTrigMode == 2)
                    {
                        m_SoftSampleParam.m_StartStoreParam.ChangeTeamTrigType(0, 3);
                    }
                    else
                    {
                        m_SoftSampleParam.m_StartStoreParam.ChangeTeamTrigType(0, 1);
                    }
                    m_SoftSampleParam.m_StopStoreParam.TriggerType = 2;
                    m_SoftSampleParam.m_StopStoreParam.StopMode = 1;
                    // Since groups exist on this branch, UpdateSoftParamOnlyInstantSample is
                    // called again further below with the same arguments.
                    m_SoftSampleParam.UpdateSoftParamOnlyInstantSample(0, sampleParam);
                }
                else if (sampleParam.m_nSampleMode == 3)
                {
                    m_SoftSampleParam.m_StartStoreParam.ChangeTeamTrigType(0, 3);
                }
            }
            else
            {
                // In mode 2 or with no groups, a leftover setup of store type 1 with team trigger
                // type 3 is reset to store type 0.
                if (m_lstGroupChannel.Count != 0
                    && m_SoftSampleParam.GetStoreType() == 1
                    && m_SoftSampleParam.m_StartStoreParam.GetTeamTrigType(0) == 3)
                {
                    m_SoftSampleParam.ChangeStoreType(0);
                }

                bool bChnTrigger = false;
                // The scan stops at the first group that reports a channel trigger.
                for (int i = 0; i < m_lstGroupChannel.Count; i++)
                {
                    if (m_lstGroupChannel[i].HaveChannelTrigger())
                    {
                        bChnTrigger = true;
                        break;
                    }
                }
                // With a channel trigger present, every store type other than 0 and 4 is forced to
                // 0.
                if (bChnTrigger
                    && m_SoftSampleParam.GetStoreType() != 0
                    && m_SoftSampleParam.GetStoreType() != 4)
                {
                    m_SoftSampleParam.ChangeStoreType(0);
                }
            }

            // With no groups, the instant-sample parameters in m_SoftSampleParam are left
            // untouched.
            if (m_lstGroupChannel.Count > 0)
            {
                m_SoftSampleParam.UpdateSoftParamOnlyInstantSample(0, sampleParam);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateParamFromSoftSampleParam()
        {
            // Copies m_SoftSampleParam into every group, using team 0 for all of them.
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                m_lstGroupChannel[i].UpdateSampleParam(m_SoftSampleParam, 0);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateParamFromSoftSampleParamUseTeam()
        {
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                // Each group receives the settings of the team number that GetTeamNoByGroupIndex
                // returns for it.
                m_lstGroupChannel[i].UpdateSampleParam(m_SoftSampleParam, GetTeamNoByGroupIndex(m_lstGroupChannel[i]));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ClearAllGroupChannel()
        {
            // Unlike the binary load, this covers all three group lists.
            RemoveBondChannel(m_lstGroupChannel);
            RemoveBondChannel(m_lstNotAssicateInstrChnGroup);
            RemoveBondChannel(m_lstOutDataSourceChnGroup);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string ConvertAllChannelGroupToXML()
        {
            // The root element is created by xmlDoc but never appended to it. Its OuterXml alone
            // is returned, with children in this order: instrument groups, then not-associated
            // groups, then out-data-source groups.
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement object_node = xmlDoc.CreateElement(GROUPCHANNELMANAGE);
            for (int i = 0; i < m_lstGroupChannel.Count; i++ )
            {
                // The element name tells which of the three lists the group belongs to when the
                // XML is read back.
                XmlElement group_node = xmlDoc.CreateElement("GroupChannel");
                m_lstGroupChannel[i].Save(group_node);
                object_node.AppendChild(group_node);
            }
            for (int i = 0; i < m_lstNotAssicateInstrChnGroup.Count; i++)
            {
                XmlElement group_node = xmlDoc.CreateElement("NotAssicateInstrGroupChannel");
                m_lstNotAssicateInstrChnGroup[i].Save(group_node);
                object_node.AppendChild(group_node);
            }
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; i++)
            {
                XmlElement group_node = xmlDoc.CreateElement("OutDataSourceInstrGroupChannel");
                m_lstOutDataSourceChnGroup[i].Save(group_node);
                object_node.AppendChild(group_node);
            }
            return object_node.OuterXml;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Boolean Read(XmlNode node)
        {
            // Each child node is passed with its name and inner text to LoadValueCreate, which
            // gets the element name to dispatch on. The method returns true in every case.
            for (int m = 0; m < node.ChildNodes.Count; m++)
            {
                LoadValueCreate(node.ChildNodes[m], node.ChildNodes[m].Name, node.ChildNodes[m].InnerText);
            }

            return true;
        }

        /// <summary>
        /// 把Save写出的参数载入已有的通道组（按IP、组号匹配，不新建组）
        /// </summary>
        public void LoadGroupChannel(XmlNode node)
        {
            for (int m = 0; m < node.ChildNodes.Count; m++)
            {
                // Each child goes to LoadValueNotCreate in document order, and the groups are
                // sorted once after all children are applied.
                LoadValueNotCreate(node.ChildNodes[m], node.ChildNodes[m].Name, node.ChildNodes[m].InnerText);
            }
            SortChannelGroup();
        }
    }

}
