/*
 * Finds channel groups and hardware channels in three group lists: the main list
 * m_lstGroupChannel, the not-associated list m_lstNotAssicateInstrChnGroup and the external-data
 * list m_lstOutDataSourceChnGroup. A group is identified by its GroupID together with its IP, and
 * every single-channel lookup first resolves the group and then hands the Channel_Key to that
 * group's own GetChannel. Many of the aggregate queries walk the lists and look only at groups
 * whose IsLink() is true. ChangeExistBackCount and ChangeChannelGroupID are the only methods here
 * that change state. GetChannelBaseMachineInfo puts channels of one style into buckets named by
 * the string GetGroupKey returns.
 */
using System;
using System.Collections.Generic;



namespace Channel
{
    /// <summary>
    /// 此类功能为管理 多层 通道分组 
    /// 可以新建子分组，修改子分组的IP地址  和 多个分组 通道总数
    /// 
    /// 
    /// </summary>
    public partial class GroupChannelManage
    {
        /// <summary>
        /// 
        /// 
        /// 获取外部注入数据的源通道
        /// </summary>
        /// <returns></returns>
        public bool GetOutDataGroupChannel(int nGroupID, string strIP, out ChannelGroup groupchannel)
        {
            
            // Linear search that returns the first group matching both the group id and the IP. A
            // group with the right id but a different IP does not match.
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; i++)
            {
                ChannelGroup currChnGroup = m_lstOutDataSourceChnGroup[i];
                // Empty slots in the external-data list are tolerated and skipped rather than
                // dereferenced.
                if (currChnGroup == null)
                {
                    continue;
                }
                if (currChnGroup.GroupID == nGroupID && currChnGroup.IP == strIP)
                {
                    groupchannel = currChnGroup;                    
                    return true;
                }
            }

            // An out parameter must be assigned on every path, so a failed search reports null
            // together with false.
            groupchannel = null;
            return false;      
        }
        
        /// <summary>
        /// 
        /// 修改存储器的数值
        /// </summary>
        /// <param name="nGroupID"></param>
        public void ChangeExistBackCount(int nGroupID, long nExistCount)
        {
            ChannelGroup cg = null;

            // Only the group id is compared and the IP is ignored, so the first main-list group
            // with that id is updated. If no group has that id, the call does nothing and reports
            // nothing.
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                cg = m_lstGroupChannel[i];
                if (cg.GroupID == nGroupID)
                {
                    cg.ExistCount = nExistCount;
                    return;
                }
            }
        }
        
        /// <summary>
        /// 
        /// 获取一个特定的外部注入数据的通道的通道组
        /// </summary>
        /// <param name="channelinfo"></param>

        public bool GetOutDataChannel(
           Channel_Key channelinfo,
           out ChannelGroup channelgroup, out HardChannel channel)
        {
            // Assigned up front because the early false return would otherwise leave the out
            // parameter unassigned. The group out value is already set by the group lookup on both
            // paths.
            channel = null;
            if (!GetOutDataGroupChannel(channelinfo.m_nChannelGroupID, channelinfo.m_strIP, out channelgroup))
            {
                return false;
            }
            else
            {
                // After the group is found, the lookup of the channel itself is left to that
                // group, and its result is returned as is. The group can therefore come back
                // non-null while the channel is null and the result is false.
                return channelgroup.GetChannel(channelinfo, out channel);
            }
        }


        /// <summary>
        /// 
        /// 获取一个特定的无关联关系的通道的通道组
        /// </summary>
        /// <param name="channelinfo"></param>
        /// <param name="channelgroup"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        public bool GetNotAssicateChannel(
           Channel_Key channelinfo,
           out ChannelGroup channelgroup, out HardChannel channel)
        {
            channel = null;
            // Same two-step pattern as GetOutDataChannel, but the group is looked up by id and IP
            // through GetNotAsscateGroupChannel.
            if (!GetNotAsscateGroupChannel(channelinfo.m_nChannelGroupID, channelinfo.m_strIP, out channelgroup))
            {
                return false;
            }
            else
            {
                return channelgroup.GetChannel(channelinfo, out channel);
            }

        }

        
        /// <summary>
        /// 
        /// 根据一个硬件通道信息 从硬件通道中查找一个 ID通道
        /// 
        /// 查找到硬件通道 返回硬件通道引用， 查找不到 返回null
        /// </summary>
        /// <param name="nMacID"></param>
        /// <param name="nChnID"></param>
        /// <returns></returns>
        public HardChannel GetAnalogChannel(int nMacID, int nChnID)
        {

            List<HardChannel> lstHardChannel = null;

            // Unlike most queries in this file, there is no IsLink check, so groups that are not
            // linked are searched too. Only the main list is searched.
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                lstHardChannel = m_lstGroupChannel[i].GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);

                for (int j = 0; j < lstHardChannel.Count; j++)
                {
                    // A channel matches only when both its machine id and its per-machine channel
                    // id are equal to the arguments. The first match in list order wins.
                    if (lstHardChannel[j].m_nMachineID != nMacID)
                    {
                        continue;
                    }
                    if (lstHardChannel[j].m_nMacChnID != nChnID)
                    {
                        continue;
                    }
                    else
                    {
                        return lstHardChannel[j];
                    }
                }
            }


            return null;
        }


        /// <summary>
        /// 
        /// 根据一个通道信息查找 对应的通道组中的通道
        /// 并返回查找到的通道组 和通道
        /// </summary>
        /// <param name="channelinfo"></param>
        /// <param name="channelgroup"></param>
        /// <param name="channel"></param>
        /// <returns>返回变量为 true 查找到通道， false 没有查找到通道</returns>
        public bool GetChannel(
            Channel_Key channelinfo,
            out ChannelGroup channelgroup, out HardChannel channel)
        {
            channel = null;
            // Resolves the group in the main lookup through GetGroupChannel, using the key's group
            // id and IP, before the channel is looked up inside that group.
            if (!GetGroupChannel(channelinfo.m_nChannelGroupID,channelinfo.m_strIP, out channelgroup))
            {
                return false;
            }
            else
            {
                return channelgroup.GetChannel(channelinfo, out channel);
            }
        }

        /// <summary>
        /// 
        /// 根据一个硬件通道信息获取对应的通道组
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public ChannelGroup GetChannelGroup(HardChannel channel)
        {
            ChannelGroup cg;
            // The found flag is discarded, so the result is whatever GetGroupChannel wrote to its
            // out parameter when no group matched. Callers must check the result before using it.
            GetGroupChannel(channel.m_nChannelGroupID, channel.m_strMachineIP, out cg);
            return cg;
        }

        /// <summary>
        ///  获取所有分组中的通道组成一个集合
        /// </summary>
        /// <returns></returns>
        public List<HardChannel> GetAllChannel()
        {
            List<HardChannel> lstallhardChaennel = new List<HardChannel>();
            

            // The main list is copied before sorting, so m_lstGroupChannel keeps its own order
            // while the result is ordered by ChannelGroup.IPSort.
            List<ChannelGroup> lstcopygroup=new List<ChannelGroup>();
            lstcopygroup.AddRange(m_lstGroupChannel);
            lstcopygroup.Sort(ChannelGroup.IPSort);

           
            
            // Only linked groups contribute. The result holds the sorted main groups first, then
            // the not-associated groups, then the external-data groups, and those last two keep
            // their list order.
            for (int i = 0; i <lstcopygroup.Count; i++)
            {
               
                if (lstcopygroup[i].IsLink())
                {
                    List<HardChannel> lstGroupChannel = lstcopygroup[i].GetAllChannel();
                    lstallhardChaennel.AddRange(lstGroupChannel);
                }
            }


            for (int i = 0; i < m_lstNotAssicateInstrChnGroup.Count; i++)
            {
                if (m_lstNotAssicateInstrChnGroup[i].IsLink())
                {
                    List<HardChannel> lstGroupChannel = m_lstNotAssicateInstrChnGroup[i].GetAllChannel();
                    lstallhardChaennel.AddRange(lstGroupChannel);
                }

            }


            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; i++)
            {
                if (m_lstOutDataSourceChnGroup[i].IsLink())
                {
                    List<HardChannel> lstGroupChannel = m_lstOutDataSourceChnGroup[i].GetAllChannel();
                    lstallhardChaennel.AddRange(lstGroupChannel);
                }

            }
            
            return lstallhardChaennel;
        }


        /// <summary>
        /// 
        /// 是否存在旋转倍频通道
        /// </summary>
        /// <returns></returns>
        public bool IsExistRotateChn()
        {
            // Only linked groups in the main list are asked. The first group reporting
            // IsExistRennelia ends the scan with true.
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (!m_lstGroupChannel[i].IsLink())
                {
                    continue;
                }
                if (m_lstGroupChannel[i].IsExistRennelia())
                {
                    return true;
                }
            }
            return false;
        }


        public bool IsExistVideoChn()
        {
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (!m_lstGroupChannel[i].IsLink())
                {
                    continue;
                }
                if (m_lstGroupChannel[i].IsExistVideo())
                {
                    return true;
                }
            }

            // The not-associated groups are checked without an IsLink filter, unlike the main list
            // above, so an unlinked group here can still make the result true.
            for (int i = 0; i < m_lstNotAssicateInstrChnGroup.Count; i++)
            {
                if (m_lstNotAssicateInstrChnGroup[i].IsExistVideo())
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// 
        /// 是否存在 外部数据注入 和 CAN卡
        /// </summary>
        /// <returns></returns>
        public bool IsExistCAN()
        {
            // A CAN match counts in linked main groups and in linked external-data groups. The
            // not-associated list is not consulted.
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (!m_lstGroupChannel[i].IsLink())
                {
                    continue;
                }
                if (m_lstGroupChannel[i].IsExistCAN())
                {
                    return true;
                }
            }

            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count;i++)
            {
                if (!m_lstOutDataSourceChnGroup[i].IsLink())
                {
                    continue;
                }
                if (m_lstOutDataSourceChnGroup[i].IsExistCAN())
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsExistPlus()
        {
            // Only linked main groups are checked, and IsExistLineVolPlus decides the result.
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (!m_lstGroupChannel[i].IsLink())
                {
                    continue;
                }
                if (m_lstGroupChannel[i].IsExistLineVolPlus())
                {
                    return true;
                }
            }
            return false;
        }

       //更新通道组ID
        public void ChangeChannelGroupID(int nChannelGroupID, string strIP,int nNewChannelGroupID)
        {
            ChannelGroup cg;
            // Looks the group up by its old id and IP. If none matches, nothing is renamed and no
            // references are touched.
            bool b = GetGroupChannel(nChannelGroupID,strIP,out cg);
            if (!b)
            {
                return;
            }

            cg.GroupID = nNewChannelGroupID;

            for (int i = 0; i < m_lstGroupChannel.Count;i++)
            {
                // Every main group is asked to replace references to the old id with the new one,
                // so associations that point at the renamed group follow the change.
                m_lstGroupChannel[i].ChangeAssicateChnGroupID(nChannelGroupID,nNewChannelGroupID);
            }
      

            // Runs last, after both the group's own id and all references to it have been changed.
            SortChannelGroup();
        }

        public static string GetGroupKey(int macId)
        {
            string group_key;
           
            // Ids from 1 to GroupCount inclusive all map to "1". Any id outside that range takes
            // the other branch and is divided up to the next whole number.
            if (macId < 1 || macId > GroupCount)
            {
                // For example, with a GroupCount of 8, an id of 16 divides exactly to "2", while
                // 17 gives 17/8 + 1 = "3". An id of 0 also divides exactly and gives "0".
                if (macId % GroupCount == 0)
                {
                    group_key = (macId / GroupCount).ToString();
                }
                else
                {
                    group_key = (macId / GroupCount + 1).ToString();
                }
            }
            else
            {
               group_key = "1";
            }
            return group_key;
        }

        //获取机型号为key的对应通道组
        public Dictionary<string, List<HardChannel>>
           GetChannelBaseMachineInfo(CHANNEL_STYLE nChannelStyle,List<Channel_Key> lstChannelKey)
        {
            Dictionary<string, List<HardChannel>> dicRetVal = new Dictionary<string, List<HardChannel>>();

            // Keys that share a group id select the same channels, so only the first is kept.
            HashSet<int> seenGroupIDs = new HashSet<int>();
            // FindAll returns a new list, and it is assigned only to the local parameter, so the
            // caller's list is left unchanged. HashSet.Add returns false for an id it has already
            // seen, which filters out the later duplicates.
            lstChannelKey = lstChannelKey.FindAll(key => seenGroupIDs.Add(key.m_nChannelGroupID));

            if (nChannelStyle == CHANNEL_STYLE.ANALOG_CHANNEL_STYLE)
            {
                // Each distinct group id in the list is handled once, so a key given twice does
                // not add the same channels to its bucket twice.
                foreach (var item in lstChannelKey)
                {
                    // The bucket name comes from the key's group id plus one. Several distinct ids
                    // can therefore share one bucket: with a GroupCount of 8, ids 0 to 7 become 1
                    // to 8 and all land in "1", while id 8 becomes 9 and lands in "2".
                    string machine_type = GetGroupKey(item.m_nChannelGroupID + 1);
                    for (int j = 0; j < m_lstGroupChannel.Count; j++)
                    {
                        if (m_lstGroupChannel[j].IsLink() == false)
                        {
                            continue;
                        }
                        // Only linked main-list groups are scanned. Channels in the not-associated
                        // and external-data lists never appear in the result.
                        List<HardChannel>  lstHardChannel= m_lstGroupChannel[j].GetAllChannel();
                        for (int i = 0; i < lstHardChannel.Count; i++)
                        {
                            if (!lstHardChannel[i].IsAnalogChn())
                            {
                                continue;
                            }
                            // The key's group id is compared with each channel's machine id. That
                            // comparison, together with the style predicate, decides which
                            // channels go into the bucket.
                            if (lstHardChannel[i].m_nMachineID != item.m_nChannelGroupID)
                            {
                                continue;
                            }
                            HardChannel hc = lstHardChannel[i];
                            // The bucket's list is created the first time a channel is added to
                            // it. A bucket with no matching channels never appears as a key.
                            if (dicRetVal.ContainsKey(machine_type))
                            {
                                dicRetVal[machine_type].Add(hc);
                            }
                            else
                            {
                                dicRetVal.Add(machine_type, new List<HardChannel>() { hc });
                            }
                        }
                    }
                }
            }
            else if (nChannelStyle == CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE)
            {
                foreach (var item in lstChannelKey)
                {
                    string machine_type = GetGroupKey(item.m_nChannelGroupID + 1);
                    for (int j = 0; j < m_lstGroupChannel.Count; j++)
                    {
                        if (m_lstGroupChannel[j].IsLink() == false)
                        {
                            continue;
                        }
                        List<HardChannel> lstHardChannel = m_lstGroupChannel[j].GetAllChannel();
                        for (int i = 0; i < lstHardChannel.Count; i++)
                        {
                            // Same scan as the analog branch, but channels are selected with
                            // IsRotateChn.
                            if (!lstHardChannel[i].IsRotateChn())
                            {
                                continue;
                            }
                            if (lstHardChannel[i].m_nMachineID != item.m_nChannelGroupID)
                            {
                                continue;
                            }
                            HardChannel hc = lstHardChannel[i];
                            if (dicRetVal.ContainsKey(machine_type))
                            {
                                dicRetVal[machine_type].Add(hc);
                            }
                            else
                            {
                                dicRetVal.Add(machine_type, new List<HardChannel>() { hc });  
                            }
                        }
                    }
                }
            }
            else if (nChannelStyle == CHANNEL_STYLE.EXTRA_SIGNAL_CHANNEL_STYLE)
            {
                foreach (var item in lstChannelKey)
                {
                    string machine_type = GetGroupKey(item.m_nChannelGroupID + 1);
                    for (int j = 0; j < m_lstGroupChannel.Count; j++)
                    {
                        if (m_lstGroupChannel[j].IsLink() == false)
                        {
                            continue;
                        }
                        List<HardChannel> lstHardChannel = m_lstGroupChannel[j].GetAllChannel();
                        for (int i = 0; i < lstHardChannel.Count; i++)
                        {
                            // Same scan, selecting channels for which IsSignalSource is true.
                            if (!lstHardChannel[i].IsSignalSource())
                            {
                                continue;
                            }
                            if (lstHardChannel[i].m_nMachineID != item.m_nChannelGroupID)
                            {
                                continue;
                            }
                            HardChannel hc = lstHardChannel[i];
                            if (dicRetVal.ContainsKey(machine_type))
                            {
                                dicRetVal[machine_type].Add(hc);
                            }
                            else
                            {
                                dicRetVal.Add(machine_type, new List<HardChannel>() { hc });
                            }
                        }
                    }
                }
            }
            else if (nChannelStyle == CHANNEL_STYLE.GPS_CHANNEL_STYLE)
            {
                foreach (var item in lstChannelKey)
                {
                    string machine_type = GetGroupKey(item.m_nChannelGroupID + 1);
                    for (int j = 0; j < m_lstGroupChannel.Count; j++)
                    {
                        if (m_lstGroupChannel[j].IsLink() == false)
                        {
                            continue;
                        }
                        List<HardChannel> lstHardChannel = m_lstGroupChannel[j].GetAllChannel();
                        for (int i = 0; i < lstHardChannel.Count; i++)
                        {
                            // Same scan, selecting channels for which IsGPS is true.
                            if (!lstHardChannel[i].IsGPS())
                            {
                                continue;
                            }
                            if (lstHardChannel[i].m_nMachineID != item.m_nChannelGroupID)
                            {
                                continue;
                            }
                            HardChannel hc = lstHardChannel[i];
                            if (dicRetVal.ContainsKey(machine_type))
                            {
                                dicRetVal[machine_type].Add(hc);
                            }
                            else
                            {
                                dicRetVal.Add(machine_type, new List<HardChannel>() { hc });
                            }
                        }
                    }
                }
            }
            else if (nChannelStyle == CHANNEL_STYLE.CAN_CHANNEL_STYLE)
            {
                foreach (var item in lstChannelKey)
                {
                    string machine_type = GetGroupKey(item.m_nChannelGroupID + 1);
                    for (int j = 0; j < m_lstGroupChannel.Count; j++)
                    {
                        if (m_lstGroupChannel[j].IsLink() == false)
                        {
                            continue;
                        }
                        List<HardChannel> lstHardChannel = m_lstGroupChannel[j].GetAllChannel();
                        for (int i = 0; i < lstHardChannel.Count; i++)
                        {
                            // Same scan, selecting channels for which IsCAN is true.
                            if (!lstHardChannel[i].IsCAN())
                            {
                                continue;
                            }
                            if (lstHardChannel[i].m_nMachineID != item.m_nChannelGroupID)
                            {
                                continue;
                            }
                            HardChannel hc = lstHardChannel[i];
                            if (dicRetVal.ContainsKey(machine_type))
                            {
                                dicRetVal[machine_type].Add(hc);
                            }
                            else
                            {
                                dicRetVal.Add(machine_type, new List<HardChannel>() { hc });
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (var item in lstChannelKey)
                {
                    string machine_type = GetGroupKey(item.m_nChannelGroupID + 1);
                    for (int j = 0; j < m_lstGroupChannel.Count; j++)
                    {
                        if (m_lstGroupChannel[j].IsLink() == false)
                        {
                            continue;
                        }
                        List<HardChannel> lstHardChannel = m_lstGroupChannel[j].GetAllChannel();
                        for (int i = 0; i < lstHardChannel.Count; i++)
                        {
                            // Every other style is matched by comparing the channel's stored
                            // numeric style with the enum value, instead of calling a helper
                            // predicate.
                            if (lstHardChannel[i].m_nChannelStyle != (int)nChannelStyle)
                            {
                                continue;
                            }
                            if (lstHardChannel[i].m_nMachineID != item.m_nChannelGroupID)
                            {
                                continue;
                            }
                            HardChannel hc = lstHardChannel[i];
                            if (dicRetVal.ContainsKey(machine_type))
                            {
                                dicRetVal[machine_type].Add(hc);
                            }
                            else
                            {
                                dicRetVal.Add(machine_type, new List<HardChannel>() { hc });
                            }
                        }
                    }
                }
            }
            // The dictionary is never null at this point. An empty key list, or a list with no
            // matching channels, gives back an empty dictionary.
            if (dicRetVal!=null&&dicRetVal.Count>0)
            {
                List<HardChannel> lstTemp;
                foreach (string machine_type in dicRetVal.Keys)
                {
                    lstTemp = dicRetVal[machine_type];
                    // Each bucket is sorted in place with HardChannel.sort. Only the lists'
                    // contents change, not the dictionary, so iterating Keys while sorting is
                    // allowed.
                    lstTemp.Sort(HardChannel.sort);
                }
            }
            
            return dicRetVal;
        }

        //获取机型key
        public List<Channel_Key>
            GetChannelKeyBaseChannelStyle(CHANNEL_STYLE nChannelStyle)
        {
            // Gathers the channels of the requested style from all three group lists, unlike
            // GetChannelBaseMachineInfo, which reads only the main list.
            List<HardChannel> lstHardChannel = GetChannelBaseChannelStyle(m_lstGroupChannel,
                    m_lstNotAssicateInstrChnGroup,
                    m_lstOutDataSourceChnGroup,
                    nChannelStyle);
            List<Channel_Key> lstChannelKey = new List<Channel_Key>();

            for (int i = 0; i < lstHardChannel.Count; i++)
            {
                // One key is made for each channel, so several keys can share a group id.
                // GetChannelBaseMachineInfo keeps only the first key for each group id.
                Channel_Key ck = new Channel_Key(lstHardChannel[i]);
                lstChannelKey.Add(ck);
            }

            
            return lstChannelKey;
            
        }
    }
}
