/*
 * Collects and pushes sampling parameters across the channel groups held in m_lstGroupChannel and
 * the output data source groups in m_lstOutDataSourceChnGroup. The query methods read each group's
 * SampleParam (block size, sample frequency, sample times) and reduce it to a sum, a maximum, a
 * longest block duration or a per-ID map. The update methods take group lists from
 * GetAllChannelGroup, GetAllNotAssicateChnGroup, GetAllOutDataSourceChnGroup or GetTeamGroup and
 * write parameters back through SetSampleParam. Team queries group channel groups by TeamID and
 * order the teams by ascending ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;

namespace Channel
{
    public partial class GroupChannelManage
    {
        /// <summary>
        /// 得到瞬时数据采集频率
        /// </summary>
        /// <param name="fltSampleFreq">瞬时数据采集频率（Hz）</param>
        public void GetInstantSampleLongTime(out float fltSampleFreq,out int nInstantCount)
        {
            // Both outputs start at zero, so they stay 0 and 0 when neither list holds a group.
            fltSampleFreq = 0;
            nInstantCount = 0;
            double dltValueMax = 0;
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                // Block size divided by frequency gives the time one block covers in seconds. For
                // example, 1024 points at 512 Hz gives 2 s, which beats 2048 points at 2048 Hz (1
                // s). The comparison is strict, so on a tie the earlier group keeps the result.
                double dltValue =(m_lstGroupChannel[i].GetSampleParam().m_nSampleBlockSize / (double)m_lstGroupChannel[i].GetSampleParam().GetSampleFreq());
                if (dltValue > dltValueMax)
                {
                    fltSampleFreq = m_lstGroupChannel[i].GetSampleParam().GetSampleFreq();
                    nInstantCount= m_lstGroupChannel[i].GetSampleParam().m_nSampleBlockSize;
                    dltValueMax = dltValue;
                }
            }
            // dltValueMax carries over from the first loop, so an output group wins only if its
            // block lasts strictly longer than every channel group's block.
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; ++i)
            {
                double dltValue = (m_lstOutDataSourceChnGroup[i].GetSampleParam().m_nSampleBlockSize / (double)(m_lstOutDataSourceChnGroup[i].GetSampleParam().GetSampleFreq()));
                if (dltValue > dltValueMax)
                {
                    fltSampleFreq = m_lstOutDataSourceChnGroup[i].GetSampleParam().GetSampleFreq();
                    nInstantCount = m_lstOutDataSourceChnGroup[i].GetSampleParam().m_nSampleBlockSize;
                    dltValueMax = dltValue;
                }
            }

        }


        /// <summary>
        /// Adds up the block sizes of the channel groups only; output groups are counted separately
        /// by GetOutInstantSize.
        /// </summary>
        public long GetTotalInstantSize()
        {
            long lResult = 0;
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                // A group with no channels adds nothing. With blocks of 1024 and 2048 where the
                // second group has zero channels, the total is 1024.
                if (m_lstGroupChannel[i].GetChannelCount() <= 0)
                    continue;
                lResult += m_lstGroupChannel[i].GetSampleParam().m_nSampleBlockSize;
            }

            return lResult;
        }

        /// <summary>
        /// Unlike GetTotalInstantSize, every output group is counted whatever its channel count,
        /// and an empty list gives 0.
        /// </summary>
        public long GetOutInstantSize()
        {
            long lResult;
            if (m_lstOutDataSourceChnGroup.Count <=0)
            {
                lResult = 0;
            }
            else
            {
                lResult = 0;
                for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; i++)
                {
                    lResult += m_lstOutDataSourceChnGroup[i].GetSampleParam().m_nSampleBlockSize;
                }
            }
            return lResult;
        }

        /// <summary>
        /// 得到组的信息
        /// </summary>
        /// <returns></returns>
        public Dictionary<int, InstantInfo> GetAllGroupChannelInstantSize()
        {
            // The map is keyed by channel group ID. The values hold the sample frequency and block
            // size taken from each group's SampleParam.
            Dictionary<int, InstantInfo> dic = new Dictionary<int, InstantInfo>();

            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                InstantInfo instantInfo = new InstantInfo();
                instantInfo.fltSampleFreq = m_lstGroupChannel[i].GetSampleParam().GetSampleFreq();
                instantInfo.nInstantSize = m_lstGroupChannel[i].GetSampleParam().m_nSampleBlockSize;
                // The indexer overwrites instead of throwing, so a duplicate ID keeps the last
                // group's values.
                dic[m_lstGroupChannel[i].GetChannelGroupID()] = instantInfo;
            }
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; i++)
            {
                InstantInfo instantInfo = new InstantInfo();
                instantInfo.fltSampleFreq = m_lstOutDataSourceChnGroup[i].GetSampleParam().GetSampleFreq();
                instantInfo.nInstantSize = m_lstOutDataSourceChnGroup[i].GetSampleParam().m_nSampleBlockSize;
                // Output groups are written after the channel groups, so an output group that
                // shares an ID with a channel group replaces its entry.
                dic[m_lstOutDataSourceChnGroup[i].GetChannelGroupID()] = instantInfo;
            }
            return dic;
        }

        /// <summary>
        /// Returns the largest block size over both lists. It is 0 when both lists are empty, and
        /// never below 0 because the search starts at 0.
        /// </summary>
        public int GetMaxInstantSize()
        {
            int nResult = 0;

            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (m_lstGroupChannel[i].GetSampleParam().m_nSampleBlockSize  > nResult)
                    nResult = m_lstGroupChannel[i].GetSampleParam().m_nSampleBlockSize ;
            }
            if (m_lstOutDataSourceChnGroup.Count <= 0)
            {
                return nResult;
            }
            else 
            {
                for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; i++)
                {
                    if (m_lstOutDataSourceChnGroup[i].GetSampleParam().m_nSampleBlockSize > nResult)
                    {
                        nResult = m_lstOutDataSourceChnGroup[i].GetSampleParam().m_nSampleBlockSize;
                    }
                }
              }
            return nResult;
        }

        /// <summary>
        /// 得到一帧触发数据的点数
        /// </summary>
        /// <returns>触发点数</returns>
        public int GetTotalTrigCount()
        {
            // Only the first channel group's m_nSampleTimes is read. The result is 0 when there
            // are no channel groups.
            if (m_lstGroupChannel.Count > 0)
            {
                return m_lstGroupChannel[0].GetSampleParam().m_nSampleTimes;
            }
            return 0;
        }

        /// <summary>
        /// 所有板件设置采集样式
        /// </summary>
        /// <param name="nSampleMode">采集样式</param>
        public void ChangeSampleMode(int nSampleMode)
        {
            List<ChannelGroup> lstGroup = GetAllChannelGroup();
            for (int i = 0; i < lstGroup.Count; i++)
            {
                ChannelGroup singleGroup = lstGroup[i];
                SampleParam param = singleGroup.GetSampleParam();
                // The cast to byte keeps only the low 8 bits, so 256 becomes 0. The changed
                // parameter is then written back with the flag true.
                param.m_nSampleMode = (byte)nSampleMode;
                singleGroup.SetSampleParam(param, true);
            }
        }

        /// <summary>
        /// 所有板件设置额外通道数据类型
        /// </summary>
        /// <param name="nExtraTrigTtype">额外通道数据类型</param>
        public void ChangeExtraTrigType(int nExtraTrigTtype)
        {
            List<ChannelGroup> lstGroup = GetAllChannelGroup();
            for (int i = 0; i < lstGroup.Count; i++)
            {
                ChannelGroup singleGroup = lstGroup[i];
                SampleParam param = singleGroup.GetSampleParam();
                // Same byte truncation and write-back as in ChangeSampleMode, applied to the extra
                // trigger type.
                param.m_nExtraTrigType = (byte)nExtraTrigTtype;
                singleGroup.SetSampleParam(param, true);
            }
        }

        /// <summary>
        /// 更新输出队列采集参数
        /// </summary>
        /// <param name="group"></param>
        /// <param name="sampleparam"></param>
        public void UpdateOutDataSampleParm(ChannelGroup group, SampleParam sampleparam)
        {
            // This is the only update here that passes false as the second SetSampleParam
            // argument.
            group.SetSampleParam(sampleparam, false);
        }

        /// <summary>
        /// 更新无线通道组采集参数   
        /// </summary>
        /// <param name="sampleparam">采集所有通道组</param>
        public void UpdateSampleParam(SampleParam sampleparam)
        {
            // The same parameter is applied in three passes. A group that appears in more than one
            // of these lists receives SetSampleParam more than once.
            List<ChannelGroup> lstGroup = GetAllChannelGroup();
            for (int i = 0; i < lstGroup.Count; i++)
            {
                ChannelGroup singleGroup = lstGroup[i];
                singleGroup.SetSampleParam(sampleparam, true);
            }

            //非关联的队列，直接设置
            List<ChannelGroup> lstGroupNoTeam = GetAllNotAssicateChnGroup();
            for (int i = 0; i < lstGroupNoTeam.Count; i++)
            {
                ChannelGroup singleGroup = lstGroupNoTeam[i];
                singleGroup.SetSampleParam(sampleparam, true);
            }

            //对输出队列设置采集参数
            List<ChannelGroup> lstGroupOut = GetAllOutDataSourceChnGroup();
            for (int i = 0; i < lstGroupOut.Count; i++)
            {
                ChannelGroup singleGroup = lstGroupOut[i];
                // Output groups that are not WirelessChannelGroup instances keep their current
                // parameters.
                if (!(singleGroup is WirelessChannelGroup))
                {
                    continue;
                }
                singleGroup.SetSampleParam(sampleparam, true);
            }
        }

        /// <summary>
        /// 更新Team组采集参数   
        /// </summary>
        /// <param name="nTeamID">采集通道组ID</param>
        /// <param name="sampleparam">参数</param>
        public void UpdateTeamSampleParam(int nTeamID,SampleParam sampleparam)
        {
            // Only the given team's groups and the non-associated groups are updated. Output
            // groups are left as they are, unlike in UpdateSampleParam.
            List<ChannelGroup> lstGroup = GetTeamGroup(nTeamID);
            for (int i = 0; i < lstGroup.Count; i++)
            {
                ChannelGroup singleGroup = lstGroup[i];
                singleGroup.SetSampleParam(sampleparam, true);
            }

            //非关联的队列，直接设置
            List<ChannelGroup> lstGroupNoTeam =  GetAllNotAssicateChnGroup();
            for (int i = 0; i < lstGroupNoTeam.Count; i++)
            {
                ChannelGroup singleGroup = lstGroupNoTeam[i];
                singleGroup.SetSampleParam(sampleparam, true);
            }
        }

        /// <summary>
        /// 得到组的采集参数
        /// </summary>
        /// <param name="nTeamID">组的ID</param>
        /// <returns>采集参数</returns>
        public SampleParam GetTeamSampleParam(int nTeamID)
        {
            List<ChannelGroup> lstGroup =  GetTeamGroup(nTeamID);
            // A team ID with no groups yields a default-constructed SampleParam rather than null.
            // Otherwise the first group's parameter stands for the team.
            if (lstGroup.Count == 0)
            {
                return new SampleParam();
            }
            return lstGroup[0].GetSampleParam();
        }

        /// <summary>
        /// 获取所分配的团队的最大采集频率
        /// </summary>
        /// <returns></returns>
        public float GetAllTeamMaxSampleFreq()
        {
            // Each team is represented by its first group's frequency. Teams with no groups are
            // skipped, and the result is 0 when no team has any groups.
            float fltFreq = 0;
            List<int> lstTeamID = GetAllTeamID();
            for (int i = 0; i < lstTeamID.Count; i++)
            {
                List<ChannelGroup> lstGroup = GetTeamGroup(lstTeamID[i]);
                if(lstGroup.Count == 0)
                    continue;
                if (lstGroup[0].GetSampleParam().GetSampleFreq() > fltFreq)
                {
                    fltFreq = lstGroup[0].GetSampleParam().GetSampleFreq();
                }
            }
            return fltFreq;
        }

        /// <summary>
        /// 获取所有一级放大器通道
        /// </summary>
        /// <returns>一级放大器通道队列</returns>
        public List<HardChannel> GetFirstLevelAmpChannel()
        {
            // Results are concatenated in the order of m_lstGroupChannel; output groups are not
            // included.
            List<HardChannel> lstHardChannel = new List<HardChannel>();
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                lstHardChannel.AddRange(m_lstGroupChannel[i].GetFirstLevelAmpChannel());
            }
            return lstHardChannel;
        }

        /// <summary>
        /// 获取所有需要采集的校零通道
        /// </summary>
        /// <returns>校零通道队列</returns>
        public List<HardChannel> GetAllCalibrateAcqChannel()
        {
            // Same concatenation as GetFirstLevelAmpChannel, over each group's calibration
            // acquisition channels.
            List<HardChannel> lstHardChannel = new List<HardChannel>();
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                lstHardChannel.AddRange(m_lstGroupChannel[i].GetAllCalibrateAcqChannel());
            }
            return lstHardChannel;
        }

        /// <summary>
        /// 得到所有团队信息
        /// 首先通道组的可以分成多个子系统，这些子系统通过团队ID识别。
        ///得到团队ID及队员的ID
        /// </summary>
        public Dictionary<int, List<ChannelGroup>> GetTeamInfo()
        {
            // The first dictionary groups channel groups by TeamID. Groups keep their list order
            // within each team.
            Dictionary<int, List<ChannelGroup>> dicTemp1 = new Dictionary<int, List<ChannelGroup>>();
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                ChannelGroup group = m_lstGroupChannel[i];
                if (!dicTemp1.ContainsKey(group.TeamID))
                {
                    List<ChannelGroup> lstTemp = new List<ChannelGroup>();
                    lstTemp.Add(group);
                    dicTemp1.Add(group.TeamID, lstTemp);
                }
                else
                {
                    dicTemp1[group.TeamID].Add(group);
                }
            }
            // Team IDs are sorted ascending and the second dictionary is filled in that order.
            // Teams first met as 3, 1, 2 are inserted as 1, 2, 3.
            List<int> lstTeamId = dicTemp1.Keys.ToList();
            lstTeamId.Sort(SortTeamId);
            Dictionary<int, List<ChannelGroup>> dicTemp2 = new Dictionary<int, List<ChannelGroup>>();
            foreach (int nTeamId in lstTeamId)
            {
                dicTemp2.Add(nTeamId, dicTemp1[nTeamId]);
            }
            lstTeamId = null;
            dicTemp1 = null;
            return dicTemp2;
        }
       
        /// <summary>
        /// Ascending comparator that returns -1, 0 or 1 by comparing values directly. Unlike
        /// teamId1 - teamId2, it cannot overflow for extreme ints.
        /// </summary>
        private int SortTeamId(int teamId1, int teamId2)
        {
            if (teamId1 > teamId2)
                return 1;
            else if (teamId1 < teamId2)
                return -1;
            else
                return 0;
        }
        /// <summary>
        /// 更改无线上传的状态
        /// </summary>
        /// <param name="bWireless">无线上传的状态</param>
        public void ChangeWireless(bool bWireless)
        {
            // Only channel groups are switched; output groups are not touched.
            for (int nTeamIter = 0; nTeamIter < m_lstGroupChannel.Count; nTeamIter++)
            {
                m_lstGroupChannel[nTeamIter].ChangeWireless(bWireless);
            }
        }

        /// <summary>
        /// 更改与前状态相关的通道组状态
        /// </summary>
        /// <param name="manage">要更改的通道组管理</param>
        public void ChangeRebackStatusSame(GroupChannelManage manage)
        {
            // The loop walks the other manager's groups and looks up a group in this manager with
            // the same TeamID and IP. When found, that group's m_bTeamBack is copied into the
            // other manager's group, so this instance is the source and manage is the target.
            // Groups with no match are left unchanged.
            for (int nTeamIter = 0; nTeamIter < manage.m_lstGroupChannel.Count; nTeamIter++)
            {
                ChannelGroup group;
                if (!GetGroupChannel(manage.m_lstGroupChannel[nTeamIter].TeamID,
                    manage.m_lstGroupChannel[nTeamIter].IP, out group))
                {
                    continue;
                }
                manage.m_lstGroupChannel[nTeamIter].ChangeRebackEnableGroup(group.m_bTeamBack);
            }
        }
    }
}
