/*
 * Answers queries over three group lists held by GroupChannelManage: instrument groups
 * (m_lstGroupChannel), groups not associated with an instrument (m_lstNotAssicateInstrChnGroup)
 * and external data source groups (m_lstOutDataSourceChnGroup). The protected static
 * GetChannelBaseChannelStyle routes each channel style to the lists it reads, merges their
 * channels and sorts them with HardChannel.sort. The public style queries pass in either all
 * instrument groups or one team's groups. Other methods bucket instrument groups by sample
 * frequency and block size, collect team IDs, look up settings of external groups, and test
 * whether a kind of channel or module exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Channel
{
    //多组管理类
    public partial class GroupChannelManage
    {
        //获取所有的DeviceKey
        public List<Channel_Key> GetAllGroupIPByInstrTypeAndInterfaceType(int nInstrumentType, int nInterfaceType)
        {
            // Builds one key per matching instrument group, filling only the machine IP;
            // duplicates are not removed, so two groups on one machine give two keys with the same
            // IP.
            List<Channel_Key> deviceKeys = new List<Channel_Key>();
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                //测试工具类型和接口类型相同作为一组
                if (m_lstGroupChannel[i].GetInstrumentType() == nInstrumentType
                    && m_lstGroupChannel[i].GetInterfaceType() == nInterfaceType)
                {
                    Channel_Key deviceKey = new Channel_Key();
                    deviceKey.m_strIP = m_lstGroupChannel[i].GetMachineIP();
                    deviceKeys.Add(deviceKey);
                }
            }

            return deviceKeys;
        }

        /// <summary>
        /// Remarks:同一时间返回同步源的BUS类型的硬通道/视频通道/其他类型;
        /// </summary>
        /// <param name="nChannelStyle"></param>
        /// <returns></returns>
        public List<HardChannel> GetChannelBaseChannelStyle(CHANNEL_STYLE nChannelStyle)
        {
            // Passes every instrument group, so channels from all teams are gathered;
            // GetTeamChannelBaseChannelStyle narrows only this first list.
            return GetChannelBaseChannelStyle(m_lstGroupChannel
                , m_lstNotAssicateInstrChnGroup
                , m_lstOutDataSourceChnGroup
                , nChannelStyle);
        }

        /// <summary>
        /// 获取所有的非设备关联的数据源
        /// </summary>
        /// <returns></returns>
        public List<HardChannel> GetAllOutDataChannel()
        {
            // Joins every channel of every external group in list order, with no link check and no
            // style filter, unlike GetAllOutDataGroupID, which skips unlinked groups.
            List<HardChannel> drawChannels = new List<HardChannel>();
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; ++i)
            {
                List<HardChannel> drawChns = m_lstOutDataSourceChnGroup[i].GetAllChannel();
                drawChannels.AddRange(drawChns);
            }

            return drawChannels;
        }

        public List<int> GetAllOutDataGroupID()
        {
            // Only linked external groups add their ID, so the result can be shorter than
            // m_lstOutDataSourceChnGroup.
            List<int> nGroupIDs = new List<int>();
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; ++i)
            {
                if (m_lstOutDataSourceChnGroup[i].IsLink())
                {
                    nGroupIDs.Add(m_lstOutDataSourceChnGroup[i].GetChannelGroupID());
                }
            }

            return nGroupIDs;
        }

        public float GetOutDataGroupSampleFreq(int groupID)
        {
            // Linear search: if IDs repeat, the first external group with a matching ID wins.
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; ++i)
            {
                if (m_lstOutDataSourceChnGroup[i].GetChannelGroupID() == groupID)
                {
                    return m_lstOutDataSourceChnGroup[i].GetSampleParam().GetSampleFreq();
                }
            }

            // Fallback when no external group has this ID, so a caller cannot tell a missing group
            // from one that samples at 1000.
            return 1000;
        }

        public int GetOutDataGroupInstantBlockSize(int groupID)
        {
            for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; ++i)
            {
                if (m_lstOutDataSourceChnGroup[i].GetChannelGroupID() == groupID)
                {
                    return m_lstOutDataSourceChnGroup[i].GetSampleParam().m_nSampleBlockSize;
                }
            }

            // Same fallback pattern as the frequency lookup: an unknown group ID yields a block
            // size of 1024.
            return 1024;
        }

        //获取所有的有效的同步矢线通道
        public List<HardChannel> GetForceSignal()
        {
            List<HardChannel> SignalChannels = new List<HardChannel>();
            // Walks instrument groups only, without a link check; unassociated and external groups
            // are never searched here.
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                List<HardChannel> chns = m_lstGroupChannel[i].GetAllChannel();
                for (int j = 0; j < chns.Count; ++j)
                {
                    if (chns[j].IsForceSignalChn())
                    {
                        SignalChannels.Add(chns[j]);
                    }
                }
            }

            return SignalChannels;
        }

        public bool IsExistForceSignal()
        {
            // Stops at the first group that reports a force signal; unlike the GPS, MIC, 1553,
            // WiFi and audio checks below, the group need not be linked.
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (m_lstGroupChannel[i].IsExistForceSignal())
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsExistHideChn()
        {
            // Lets GetShowAnalogChannels skip its filtering pass when no instrument group reports
            // a hidden channel.
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (m_lstGroupChannel[i].IsExistHide())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Remarks:有效的模拟通道;
        /// Idea:
        /// 1.是否存在隐藏通道,若存在则去除;
        /// </summary>
        /// <returns></returns>
        public List<HardChannel> GetShowAnalogChannels()
        {
            // Analog falls to the router's last branch, so the list covers only instrument groups
            // and is already sorted; the filter below keeps that order.
            List<HardChannel> analogChannels = this.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            if (IsExistHideChn())
            {
                // Despite its name, this list collects the channels that are not hidden. It
                // replaces analogChannels only when some group reports a hidden channel.
                List<HardChannel> hideChns = new List<HardChannel>();
                for (int i = 0; i < analogChannels.Count; ++i)
                {
                    if (!analogChannels[i].IsHideChn())
                    {
                        hideChns.Add(analogChannels[i]);
                    }
                }
                analogChannels = hideChns;
            }

            return analogChannels;
        }

        /// <summary>
        /// Remarks:获取指定组号的指定分类通道,包含虚拟源;
        /// </summary>
        /// <param name="nTeamID"></param>
        /// <param name="nChannelStyle"></param>
        /// <returns></returns>
        public List<HardChannel> GetTeamChannelBaseChannelStyle(int nTeamID, CHANNEL_STYLE nChannelStyle)
        {
            // Only the instrument list is narrowed to the team. Unassociated and external groups
            // are passed in full, so video, digital, output, extra stat, VALROLOR IO and CAN
            // results can still contain channels from outside the team. An unknown team ID gives
            // an empty first list.
            List<ChannelGroup> group = GetTeamGroup(nTeamID);
            return GetChannelBaseChannelStyle(group
                , m_lstNotAssicateInstrChnGroup
                , m_lstOutDataSourceChnGroup
                , nChannelStyle);
        }


        public List<List<ChannelGroup>> GetAllSameFreqGroup()  
        {
            // Buckets instrument groups by sample frequency. Each group is compared only with the
            // first member of each existing bucket, and joins the first bucket within 1E-5 or
            // starts a new one. For example, frequencies 1000, 2000, 1000 give [g0, g2] and [g1].
            // Buckets follow the order in which each frequency first appears.
            List<List<ChannelGroup>> list = new List<List<ChannelGroup>>();

            if (m_lstGroupChannel.Count < 0)
            {
                return list;
            }

            for (int i=0;i<m_lstGroupChannel.Count;++i)
            {
                var curGroup = m_lstGroupChannel[i];
                float sampleFreq = curGroup.GetSampleParam().GetSampleFreq();

                bool isSames = false;

                for (int j=0;j<list.Count;++j)
                {
                    float eachSampleFreq = list[j][0].GetSampleParam().GetSampleFreq();
                    // The tolerance compare is against the bucket's first member only, so that
                    // group's frequency is the bucket's key even if later members drift within
                    // 1E-5 of it.
                    if (Math.Abs((sampleFreq - eachSampleFreq)) <1E-5)
                    {
                        list[j].Add(curGroup);
                        isSames = true;
                        break;
                    }
                }

                if (!isSames)
                {
                    var someGroups = new List<ChannelGroup>() ;
                    someGroups.Add(curGroup);

                    list.Add(someGroups);
                }
            }

            return list;
        }

        /// <summary>
        /// Remarks:根据采样率采样大小将连接分组,只关心数据采集组;
        /// </summary>
        /// <returns></returns>
        public List<List<ChannelGroup>> GetAllInstantSameFreqGroup()
        {
            // Same bucketing as GetAllSameFreqGroup, but a group joins a bucket only if its
            // frequency matches within 1E-5 and its block size matches exactly. For example,
            // (1000, 1024), (1000, 2048), (1000, 1024) give [g0, g2] and [g1].
            List<List<ChannelGroup>> list = new List<List<ChannelGroup>>();

            if (m_lstGroupChannel.Count < 0)
            {
                return list;
            }

            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                var curGroup = m_lstGroupChannel[i];
                float sampleFreq = curGroup.GetSampleParam().GetSampleFreq();
                int nBlockSize = curGroup.GetSampleParam().m_nSampleBlockSize;
                bool isSames = false;

                for (int j = 0; j < list.Count; ++j)
                {
                    float eachSampleFreq = list[j][0].GetSampleParam().GetSampleFreq();
                    int nSomeBlockSize = list[j][0].GetSampleParam().m_nSampleBlockSize;
                    // Block sizes are ints and must be equal. Two groups at the same rate with
                    // different block sizes therefore end up in separate buckets.
                    if (Math.Abs((sampleFreq - eachSampleFreq)) < 1E-5 && nBlockSize == nSomeBlockSize)
                    {
                        list[j].Add(curGroup);
                        isSames = true;
                        break;
                    }
                }

                if (!isSames)
                {
                    var someGroups = new List<ChannelGroup>();
                    someGroups.Add(curGroup);

                    list.Add(someGroups);
                }
            }

            return list;
        }

        public List<int> GetAllTeamID()
        {
            // Collects distinct TeamID values in first-seen order with a linear scan, costing
            // groups times distinct teams. For example, teams 3, 1, 3, 2 give [3, 1, 2].
            List<int> teamIDs = new List<int>();
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                int nName = m_lstGroupChannel[i].TeamID;
                bool bHasName = false;
                for (int j = 0; j < teamIDs.Count; ++j)
                {
                    if(nName == teamIDs[j])
                    {
                        bHasName = true;
                        break;
                    }
                }
                if (!bHasName)
                {
                    teamIDs.Add(nName);
                }
            }

            return teamIDs;
        }

        public List<ChannelGroup> GetTeamGroup(int nTeamID)
        {
            // Keeps list order and does not check links; an unknown team ID returns an empty list.
            var groups = new List<ChannelGroup>();
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (m_lstGroupChannel[i].TeamID == nTeamID)
                {
                    groups.Add(m_lstGroupChannel[i]);
                }
            }

            return groups;
        }

        /// <summary>
        /// Remarks:获取所有硬件通道;
        /// </summary>
        protected static List<HardChannel> GetChannelBaseChannelStyle(List<ChannelGroup> lstGroup
            ,List<ChannelGroup> lstNotAssicateInstrChnGroup
            ,List<ChannelGroup> lstOutDataSourceChnGroup
            , CHANNEL_STYLE nChannelStyle)
        {
            // The routing by style is as follows. Video takes each instrument group's own video
            // channels plus online video channels from unassociated groups. Digital takes only
            // online digital channels from unassociated groups. Output, extra stat and VALROLOR IO
            // take only external groups. CAN takes external groups and then instrument groups. Any
            // other style, analog included, takes instrument groups only.
            List<HardChannel> drawChannels = new List<HardChannel>();

            if (nChannelStyle == CHANNEL_STYLE.VIDEO_CHANNEL_STYLE)
            {
                for (int i = 0; i < lstGroup.Count; ++i)
                {
                    List<HardChannel> drawChns = lstGroup[i].GetChannelBaseChannelStyle(nChannelStyle);
                    drawChannels.AddRange(drawChns);
                }

                for (int i = 0; i < lstNotAssicateInstrChnGroup.Count; ++i)
                {
                    List<HardChannel> drawChns = lstNotAssicateInstrChnGroup[i].GetAllChannel();
                    for (int j = 0; j < drawChns.Count; ++j)
                    {
                        // Unassociated groups are filtered here by channel type and m_bOnLineFlag,
                        // not by the group's own style query, so their offline video channels are
                        // dropped.
                        if (drawChns[j].IsVideoChannel() && drawChns[j].m_bOnLineFlag)
                        {
                            drawChannels.Add(drawChns[j]);
                        }
                    }
                }
            }
            else if (nChannelStyle == CHANNEL_STYLE.DIGITAL_CHANNEL_STYLE)
            {
                for (int i = 0; i < lstNotAssicateInstrChnGroup.Count; ++i)
                {
                    List<HardChannel> drawChns = lstNotAssicateInstrChnGroup[i].GetAllChannel();
                    for (int j = 0; j < drawChns.Count; ++j)
                    {
                        // Digital channels come only from unassociated groups; instrument and
                        // external groups are not read for this style.
                        if (drawChns[j].IsDigitalChn() && drawChns[j].m_bOnLineFlag)
                        {
                            drawChannels.Add(drawChns[j]);
                        }
                    }
                }
            }
            else if (nChannelStyle == CHANNEL_STYLE.OUT_CHANNEL_STYLE)
            {
                for (int i = 0; i < lstOutDataSourceChnGroup.Count; ++i)
                {
                    List<HardChannel> drawChns = lstOutDataSourceChnGroup[i].GetChannelBaseChannelStyle(nChannelStyle);
                    drawChannels.AddRange(drawChns);
                }
            }
            else if (nChannelStyle == CHANNEL_STYLE.EXTRA_STAT_CHANNEL_STYLE)
            {
                for (int i = 0; i < lstOutDataSourceChnGroup.Count; ++i)
                {
                    List<HardChannel> drawChns = lstOutDataSourceChnGroup[i].GetChannelBaseChannelStyle(nChannelStyle);
                    drawChannels.AddRange(drawChns);
                }
            }
            else if (nChannelStyle == CHANNEL_STYLE.VALROLOR_IO_STYLE)
            {
                for (int i = 0; i < lstOutDataSourceChnGroup.Count; ++i)
                {
                    List<HardChannel> drawChns = lstOutDataSourceChnGroup[i].GetChannelBaseChannelStyle(nChannelStyle);
                    drawChannels.AddRange(drawChns);
                }
            }
            else
            {
                // CAN is the only fallback style that also draws from external groups; their
                // channels are added before those of the instrument groups.
                if (nChannelStyle == CHANNEL_STYLE.CAN_CHANNEL_STYLE)
                {
                    for (int i = 0; i < lstOutDataSourceChnGroup.Count; ++i)
                    {
                        List<HardChannel> drawChns = lstOutDataSourceChnGroup[i].GetChannelBaseChannelStyle(nChannelStyle);
                        drawChannels.AddRange(drawChns);
                    }
                }

                for (int i = 0; i < lstGroup.Count; ++i)
                {
                    List<HardChannel> drawChns = lstGroup[i].GetChannelBaseChannelStyle(nChannelStyle);
                    drawChannels.AddRange(drawChns);
                }
            }

            // Sorts the merged list in place with HardChannel.sort, so the final order depends on
            // that comparer, not on the order of the groups.
            drawChannels.Sort(HardChannel.sort);

            return drawChannels;
        }

        /// <summary>
        /// 判断是否存在同步信号源
        /// </summary>
        /// <returns></returns>
        public bool IsExistSignalSource()
        {
            // No link check here, as with IsExistForceSignal; any instrument group that reports a
            // signal source is enough.
            for (int i = 0; i < m_lstGroupChannel.Count; ++i)
            {
                if (m_lstGroupChannel[i].IsExistSignalSource())
                    return true;
            }

            return false;
        }

    
       public bool IsUseCoiefAndZero()
       {
           // Returns true as soon as any instrument group, linked or not, reports that it uses
           // coefficient and zero.
           for (int i = 0; i < m_lstGroupChannel.Count; ++i)
           {
               if (m_lstGroupChannel[i].IsUseCoiefAndZero())
                   return true;
           }

           return false;
       }

       /// <summary>
       /// 判断通道中是否存在GPS模块：
       /// </summary>
       /// <returns></returns>
       public bool IsExistGPS()
       {
           // A group counts only if it is linked and reports GPS; the first match returns, and an
           // empty list gives false.
           for (int i = 0; i < m_lstGroupChannel.Count; ++i)
           {
               if (m_lstGroupChannel[i].IsLink()
                   && m_lstGroupChannel[i].IsExistGPS())
               {
                   return true;
               }
           }

           return false;
       }

       /// <summary>
       /// 判断通道中是否存在MIC模块：
       /// </summary>
       /// <returns></returns>
       public bool IsExistMIC()
       {
           for (int i = 0; i < m_lstGroupChannel.Count; ++i)
           {
               // Same shape as the GPS check: an unlinked group with a MIC module does not count.
               if (m_lstGroupChannel[i].IsLink()
                   && m_lstGroupChannel[i].IsExistMIC())
               {
                   return true;
               }
           }

           return false;
       }

       /// <summary>
       /// 获取是否存在1553组通道
       /// </summary>
       /// <returns></returns>
       public bool IsExist1553()
       {
           for (int i = 0; i < m_lstGroupChannel.Count; ++i)
           {
               // A 1553 group counts only while linked, and only instrument groups are searched.
               if (m_lstGroupChannel[i].IsLink()
                   && m_lstGroupChannel[i].IsExist1553())
               {
                   return true;
               }
           }

           return false;
       }

       /// <summary>
       /// 获取是否存在WiFi通道
       /// </summary>
       /// <returns></returns>
       public bool IsExistWiFiChn()
       {
           for (int i = 0; i < m_lstGroupChannel.Count; ++i)
           {
               // Only linked instrument groups are checked for WiFi channels; external and
               // unassociated groups are ignored.
               if (m_lstGroupChannel[i].IsLink()
                   && m_lstGroupChannel[i].IsExistWiFiChn())
               {
                   return true;
               }
           }

           return false;
       }


       /// <summary>
       /// 判断设备管理器中是否存在采集声音的通道
       /// </summary>
       /// <returns>如果存在返回TRUE 否则返回FALSE</returns>
       public bool IsExistAudio()
       {
           // Requires a linked instrument group that reports audio; an empty list returns false.
           for (int i = 0; i < m_lstGroupChannel.Count; ++i)
           {
               if (m_lstGroupChannel[i].IsLink() && m_lstGroupChannel[i].IsExistAudio())
                   return true;
           }
           return false;
       }

       /// <summary>
       /// 判断当前是否存在输出通道
       /// </summary>
       /// <returns></returns>
       public bool IsExistOutDataChn()
       {
           // Searches external groups only, so an output channel inside an instrument group is not
           // found here.
           for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; ++i)
           {
               // Only linked external groups count as having output or Valrolor IO channels.
               if (m_lstOutDataSourceChnGroup[i].IsLink()
                   && m_lstOutDataSourceChnGroup[i].IsExistOutDataChn())
                   return true;
           }

           return false;
       }

       /// <summary>
       /// Remarks:判断当前是否存在Moog IO通道
       /// </summary>
       /// <returns></returns>
       public bool IsExistValrolorIOChn()
       {
           // Mirrors IsExistOutDataChn over external groups but asks each linked group for
           // VALROLOR IO channels instead.
           for (int i = 0; i < m_lstOutDataSourceChnGroup.Count; ++i)
           {
               if (m_lstOutDataSourceChnGroup[i].IsLink()
                   && m_lstOutDataSourceChnGroup[i].IsExistValrolorIOChn())
                   return true;
           }

           return false;
       }
    }
}
