/*
 * Answers questions about, and pushes state changes into, the channel groups in m_lstGroupChannel
 * and the output data source groups in m_lstOutDataSourceChnGroup. Most methods walk one of these
 * lists in order and either stop at the first group that passes a test or apply the same call to
 * every group. The reback checks combine a per-group operate-client flag with a configuration
 * lookup through IniCfgQuery, and the link checks report whether none, some or all groups are
 * linked. Other methods build lists of Channel_Key or Channel_Key_Value records that identify a
 * group by its channel group ID and machine IP. None of these methods add or remove groups; they
 * only read the lists and call methods on the groups in them.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Channel;

namespace Channel
{
    public partial class GroupChannelManage
    {
        /// <summary>
        /// 判断在需要的通道数据中是否存在需要补发的数据
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistNeedRebackData(List<Channel_Key> check)
        {
            // The first loop records whether any group is an operate client; if none is, the
            // method goes on only when the configuration lists reback for some group's instrument.
            bool bFind = false;
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (m_lstGroupChannel[i].IsOperateClient())
                {
                    bFind = true;
                    break;
                }
            }
            if (!bFind)
            {
                // With no operate client and no instrument type that supports reback, there is
                // nothing to resend, so the per-group flags are never read.
                if (!IsExistDataRebackFunc()) return false;
            }

            //判断是否存在需要补发的数据
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                m_lstGroupChannel[i].GetInstrumentType();
                // A group counts only if it needs reback and some entry of check matches it on
                // both channel group ID and machine IP. An empty check list therefore always gives
                // false. For example, group 3 needing reback is found only by an entry with ID 3
                // and that group's exact IP string.
                if (m_lstGroupChannel[i].IsNeedRebackData())
                {
                    for (int j = 0; j < check.Count; ++j)
                    {
                        if (check[j].m_nChannelGroupID == m_lstGroupChannel[i].GetChannelGroupID() 
                            && check[j].m_strIP == m_lstGroupChannel[i].GetMachineIP())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistNeedRebackData()
        {
            bool b = false;
            int i = 0;
            for (i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (m_lstGroupChannel[i].IsOperateClient())
                {
                    b = true;
                    break;
                }
            }
            if (!b)
            {
                if (!IsExistDataRebackFunc()) return false;
            }

            //判断是否存在需要补发的数据
            for (int j = 0; j < m_lstGroupChannel.Count; ++j)
            {
                m_lstGroupChannel[j].GetInstrumentType();
                if (m_lstGroupChannel[j].IsNeedRebackData())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 查看指定设备是否需要重传数据
        /// </summary>
        /// <param name="machineID"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsNeedRebackData(int machineID)
        {
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                // Only the first group whose channel group ID equals machineID is consulted, and
                // its flag is returned at once. Later groups with the same ID are never checked,
                // and no match gives false.
                if (m_lstGroupChannel[i].GetChannelGroupID() != machineID) continue;

                return m_lstGroupChannel[i].IsNeedRebackData();
            }
            return false;
        }

        /// <summary>
        /// 取得目前设备数据中。最高的采样率
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMaxSampleRate()
        {
            // Starting at 1 means an empty list, or groups whose rates are all 1 or lower, yield 1
            // and never 0. For example, rates 500, 2000 and 1000 yield 2000.
            int nSelect = 1;
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                int check = m_lstGroupChannel[i].GetSampleRate();
                if (check > nSelect)
                {
                    nSelect = check;
                }
            }
            return nSelect;
        }

        /// <summary>
        /// 改变设备的高速存储状态
        /// </summary>
        /// <param name="bHighStoreStatus"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeHighSpeedStoreStatus(bool bHighStoreStatus)
        {
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                // Every group receives the same flag, with no filter by link state or IP.
                m_lstGroupChannel[i].ChangeHighSpeedStoreStatus(bHighStoreStatus);
            }
        }

        /// <summary>
        /// 是否存在数据重传的功能。由于外部已经做了保存，不需要重传的仪器不再需要重传功能
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistDataRebackFunc()
        {
            // Returns true as soon as any group's instrument type and interface type pair is
            // listed in the configuration as supporting reback. An empty list gives false.
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                //得到通道仪器类型
                int nType = m_lstGroupChannel[i].GetInstrumentType();

                //得到仪器的类型
                int nIntrType = m_lstGroupChannel[i].GetInterfaceType();

                //判断是否存在补发功能
                if (IniCfgQuery.IsExistRebackData(nType, nIntrType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 是否全部链接
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsAllLink()
        {
            //没有任何的分组 全部为没有链接
            if (m_lstGroupChannel.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                // A single unlinked group is enough to fail the check.
                if (m_lstGroupChannel[i].IsLink() == false) return false;
            }
            return true;
        }

        /// <summary>
        /// 是否存在链接的数据
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistLink()
        {
            // An empty list gives false here, so with no groups both IsExistLink and IsAllLink
            // report false.
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (m_lstGroupChannel[i].IsLink() == true)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 是否存在相同的通道组ID
        /// </summary>
        /// <param name="bIgnoreUnlink">忽略未连接的通道组</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistSameChannelGroupID(bool bIgnoreUnlink)
        {
            // Compares group IDs across every pair of groups, ignoring IP, so two machines using
            // the same ID count as a duplicate. With bIgnoreUnlink set, an unlinked group is
            // skipped on either side. For example, linked groups with IDs 1, 2, 1 give true at
            // i=0, j=2; if the second 1 is unlinked and bIgnoreUnlink is true, the result is
            // false.
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (bIgnoreUnlink)
                {
                    if (!m_lstGroupChannel[i].IsLink()) continue;
                }

                int nCheckGroup = m_lstGroupChannel[i].GetChannelGroupID();
                for (int j = 0; j < m_lstGroupChannel.Count; ++j)
                {
                    // Skipping the same index stops a group from matching itself, which would
                    // otherwise make any non-empty list report a duplicate.
                    if (j == i) continue;

                    if (bIgnoreUnlink)
                    {
                        if (!m_lstGroupChannel[j].IsLink()) continue;
                    }
                    if (nCheckGroup == m_lstGroupChannel[j].GetChannelGroupID())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 是否存在相同输出数据组下面的重复通道组ID
        /// 只应用于计算通道的输出数据组的第一次运算发送数据
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistSameOutGroupSameGroupID()
        {
            // Compares across the two lists: true when any output source group has the same
            // channel group ID as any channel group. Either list being empty gives false.
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; ++i)
            {
                int nOutDataGroup = m_lstOutDataSourceChnGroup[i].GetChannelGroupID();
                for (int j = 0; j < m_lstGroupChannel.Count; ++j)
                {
                    if (nOutDataGroup != m_lstGroupChannel[j].GetChannelGroupID()) continue;

                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 是否输出数据链接
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsOutDataSourceLink()
        {
            // Unlike IsAllLink, an empty output source list gives true here.
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; ++i)
            {
                if (m_lstOutDataSourceChnGroup[i].IsLink() == false)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 是否所有输出的通道组连续（以及配置的输出通道组连续）
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsOutContinueSample()
        {
            // Unlinked output groups are skipped rather than failing; only a linked group whose
            // continue number is 0 makes the result false. An empty list gives true.
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; ++i)
            {
                if (!m_lstOutDataSourceChnGroup[i].IsLink())
                    continue;
                if (m_lstOutDataSourceChnGroup[i].GetContinueNumber() == 0)
                    return false;

            }
            return true;
        }
        /// <summary>
        /// 用于目前主机可采集状态
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsValrolorCanSample()
        {
            // Every output source must be linked first. After that, each group that has a Valrolor
            // output channel must also have a channel in use.
            if (!IsOutDataSourceLink())
                return false;
            // Output groups that have no Valrolor output channel are not checked for a channel in
            // use.
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; ++i)
            {
                if (m_lstOutDataSourceChnGroup[i].IsExistValrolorOutDataChn())
                {
                    if (!m_lstOutDataSourceChnGroup[i].IsExistChnUsed())
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 得到没有链接的仪器和IP
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Channel_Key_Value> GetLinkErrorMacInfo()
        {
            // A new list is built on each call and is empty when every group is linked.
            List<Channel_Key_Value> lstMac = new List<Channel_Key_Value>();
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (!m_lstGroupChannel[i].IsLink())
                {
                    Channel_Key_Value check = new Channel_Key_Value(null);
                    check.m_strIP = m_lstGroupChannel[i].GetMachineIP();
                    check.m_nChannelGroupID = m_lstGroupChannel[i].GetChannelGroupID();
                    // m_bStatus is 1 when the configuration marks the group's instrument and
                    // interface type pair as a move instrument, and 0 otherwise.
                    check.m_bStatus = IniCfgQuery.IsExistMoveInstr(m_lstGroupChannel[i].GetInstrumentType(),
                        m_lstGroupChannel[i].GetInterfaceType()) ? 1 : 0;
                    lstMac.Add(check);
                }
            }
            return lstMac;
        }

        /// <summary>
        /// 改变链接的状态
        /// </summary>
        /// <param name="strIP"></param>
        /// <param name="nMachineID"></param>
        /// <param name="bLink"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeLinkStatus(string strIP, int nMachineID, bool bLink)
        {
            ChannelGroup check;
            // The group is found by machine ID and IP through GetGroupChannel; an unknown pair is
            // ignored without any report to the caller.
            if (!GetGroupChannel(nMachineID, strIP, out check))
            {
                return;
            }
            check.ChangeLink(bLink);
        }

        /// <summary>
        /// 改变服务器链接相关的通道链接状态
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="bLink"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ChannelGroup> ChangeServerLinkStatus(string serverIP, bool bLink)
        {
            // Groups are matched on their server IP by exact string comparison. Each matched group
            // is updated and returned so the caller can act on exactly those groups; no match
            // returns an empty list.
            List<ChannelGroup> lstGroupChn = new List<ChannelGroup>();
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (m_lstGroupChannel[i].GetServerIP() != serverIP) continue;
                m_lstGroupChannel[i].ChangeServerLink(bLink);
                lstGroupChn.Add(m_lstGroupChannel[i]);
            }
            return lstGroupChn;
        }

        /// <summary>
        /// Sets the link state on every output source group; the channel groups in
        /// m_lstGroupChannel are not touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeOutDataLinkStatus(bool bLink)
        {
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; ++i)
            {
                m_lstOutDataSourceChnGroup[i].ChangeLink(bLink);
            }
        }

        /// <summary>
        /// 重新指定通道的补发数据标志(用于其它的客户端请求)
        /// </summary>
        /// <param name="nChannelGroup"></param>
        /// <param name="strIP"></param>
        /// <param name="bNeedRebackData"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SetNeedRebackDataStatus(int nChannelGroup, string strIP, bool bNeedRebackData)
        {
            ChannelGroup channelGroup;
            // Returns false when no group matches both ID and IP, so the caller can tell that the
            // flag was not set.
            if (!GetGroupChannel(nChannelGroup, strIP, out channelGroup))
            {
                return false;
            }
            channelGroup.SetNeedRebackDataStatus(bNeedRebackData);
            return true;
        }

        /// <summary>
        /// Applies the flag to every group, unlike SetNeedRebackDataStatus, which targets one group
        /// by ID and IP.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAllNeedRebackData(bool bNeedReback)
        {
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                m_lstGroupChannel[i].SetNeedRebackDataStatus(bNeedReback);
            }
        }

        /// <summary>
        /// 计算数据通道所需要的可用空间
        /// </summary>
        /// <param name="nDataCount">数据个数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong GetAllDataNeedSize(ulong nDataCount)
        {
            // The result is the sum over groups of real channel count times nDataCount. For
            // example, groups with 4 and 8 real channels and nDataCount 1000 give 12000.
            ulong nSpace = 0;
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                nSpace += (ulong)m_lstGroupChannel[i].GetRealChannelCount() * nDataCount;
            }
            return nSpace;
        }

        /// <summary>
        /// 得到需要回传前面数据的机器信息(只有需要回传数据的时候才能调用)
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Channel_Key_Value> GetNeedRebackDataMachineInfo(long nLastDataCount)
        {
            // Each group that needs reback yields one record. m_nValue3 carries nLastDataCount,
            // and m_bStatus carries the group's existing reback count minus nLastDataCount, cast
            // to int. For example, an existing count of 1500 with nLastDataCount 1000 gives 500.
            List<Channel_Key_Value> lstMac = new List<Channel_Key_Value>();
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (m_lstGroupChannel[i].IsNeedRebackData())
                {
                    Channel_Key_Value check = new Channel_Key_Value(null);
                    check.m_nChannelGroupID = m_lstGroupChannel[i].GetChannelGroupID();
                    check.m_strIP = m_lstGroupChannel[i].GetMachineIP();
                    check.m_nValue3 = nLastDataCount;
                    check.m_bStatus = (int)(m_lstGroupChannel[i].GetExistRebackCount() - nLastDataCount);
                    lstMac.Add(check);
                }
            }
            return lstMac;
        }

        /// <summary>
        /// 得到通道组所在的机器列表
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Channel_Key> GetAllMachineInfo()
        {
            // Machines are taken from the hardware channels rather than from the groups, so one
            // group whose channels sit on several machines adds several entries.
            List<Channel_Key> lstMac = new List<Channel_Key>();
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                List<HardChannel> lstTempChn = m_lstGroupChannel[i].GetAllChannel();
                for (int j = 0; j < lstTempChn.Count; ++j)
                {
                    // The channel's machine ID is stored in the m_nChannelGroupID field of the
                    // key.
                    int nChannelGroupID = lstTempChn[j].m_nMachineID;
                    string strIP = lstTempChn[j].m_strMachineIP;

                    // A linear search keeps each ID and IP pair once, in first-seen order. For
                    // example, channels on (1, A), (1, A) and (2, A) give two keys.
                    bool bFind = false;
                    for (int z = 0; z < lstMac.Count; ++z)
                    {
                        if (lstMac[z].m_nChannelGroupID == nChannelGroupID && lstMac[z].m_strIP == strIP)
                        {
                            bFind = true;
                            break;
                        }
                    }
                    if (!bFind)
                    {
                        Channel_Key check = new Channel_Key();
                        check.m_nChannelGroupID = nChannelGroupID;
                        check.m_strIP = strIP;
                        lstMac.Add(check);
                    }
                }
            }
            return lstMac;
        }

    }
}
