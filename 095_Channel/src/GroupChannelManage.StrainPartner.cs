/*
 * Holds part of the channel group manager: it sets up shared static defaults, decides whether a
 * repair channel may pair with a strain channel, and applies status reports from acquisition
 * stations to matching channel groups. Groups are found by channel group ID and IP address, and
 * report entries with no matching group or channel are skipped. It also raises the data block size
 * when some channel group needs data sent back, based on the highest sample rate.
 */
using System.Collections.Generic;
using ObdeVio;
using Algorithm;



namespace Channel
{
    public partial class GroupChannelManage
    {
        #region 静态构造函数
        //静态构造函数
        static GroupChannelManage()
        {
            GroupCount = 8;
            m_DicEIDInfo = new Dictionary<string, EIDAssManage>();
            m_bCSUseIP = true;
            m_AllServerIP = new List<string>();
            m_AllDomain = new List<string>();
        }
        #endregion
        #region 是否允许修补通道和他通道组成应变
        /// <summary>
        /// 是否允许修补通道和他通道组成应变
        /// </summary>
        /// <param name="group">修补通道所在的通道组</param>
        /// <param name="repairChn">修补通道</param>
        /// <param name="strainChannel">应变通道</param>
        /// <param name="bRepairChnUseOtherMacChn">是否是使用非当前机器的通道</param>
        /// <returns>在bRepairChnUseOtherMacChn为真，还有一种情况，源数据通道是整桥，
        /// 可以引用使用IP地址相同但使用另外机器通道组的通道</returns>
        public bool IsAllowStrainPartner(ChannelGroup group,HardChannel repairChn, HardChannel strainChannel,bool bRepairChnUseOtherMacChn)
        {
            List<HardChannel> lstinfo;
            StrainParam sourceStrain=null;
            StrainParam repairStrain=null;

            // The strain channel must have interface type 2 and carry a StrainParam, or the
            // pairing is refused.
            if (strainChannel.GetInterfaceType() != 2)
            {
                return false;
            }
            else
            {
                sourceStrain = strainChannel.m_MeasureInfo as StrainParam;
                if (sourceStrain == null)
                {
                    return false;
                }
            }

            //整桥类型，允许互引
            if (!StrainParam.IsUseBridgeInitValue(sourceStrain))
            {
                return false;
            }

            // Measure type 181 on the repair channel is accepted at once, so the repair-reference,
            // half-bridge and duplicate-reference checks below do not apply to it.
            if (repairChn.MeasureType == 181)
            {
                return true;
            }

            // A repair channel that already references another channel (ID not -1) cannot take a
            // second partner.
            if (repairChn.m_nRepairChannelID != -1)
            {
                return false;
            }

            if (repairChn.GetInterfaceType() == 2)
            {
                repairStrain = repairChn.m_MeasureInfo as StrainParam;

                if (repairStrain == null)
                {
                    return false;
                }

                if (!StrainParam.IsHalfBridgeType(repairStrain))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            // Bridge types 15 and 6 are refused as a pair in either order.
            if (repairStrain.m_nBridgeType == 15 && sourceStrain.m_nBridgeType == 6)
            {
                return false;
            }

            if (repairStrain.m_nBridgeType == 6 && sourceStrain.m_nBridgeType == 15)
            {
                return false;
            }

            // Searches every channel group when the repair channel may come from another machine,
            // otherwise only the given group, for a channel that already references this strain
            // channel by machine IP, group ID and channel ID; each source channel can be
            // referenced only once.
            if (bRepairChnUseOtherMacChn)
            {
                for (int j = 0; j < this.m_lstGroupChannel.Count; j++)
                {
                    lstinfo = m_lstGroupChannel[j].GetAllChannel();

                    for (int i = 0; i < lstinfo.Count; i++)
                    {

                        if (lstinfo[i].m_strRepairMachineIP != strainChannel.m_strMachineIP)
                            continue;

                        //源数据通道已被引用
                        if (lstinfo[i].m_nRepairChannelGroupID == strainChannel.m_nChannelGroupID
                            && lstinfo[i].m_nRepairChannelID == strainChannel.m_nChannelID)
                            return false;

                    }
                }
            }
            else
            {
                lstinfo = group.GetAllChannel();

                for (int i = 0; i < lstinfo.Count; i++)
                {

                    if (lstinfo[i].m_strRepairMachineIP != strainChannel.m_strMachineIP)
                        continue;

                    //源数据通道已被引用
                    if (lstinfo[i].m_nRepairChannelGroupID == strainChannel.m_nChannelGroupID
                        && lstinfo[i].m_nRepairChannelID == strainChannel.m_nChannelID)
                        return false;

                }
            }

            return true;
        }

        #endregion
        #region 采集站已连通通道组通道数量更新和是否占用
        /// <summary>
        /// 更新采集站已连通通道组通道数量
        /// </summary>
        /// <param name="lstChnStatus">通道组列表信息</param>
        public void UpdateGroupChannelNumber(List<Channel_Key> lstChnStatus)
        {
            for (int i = 0; i < lstChnStatus.Count; i++)
            {
                ChannelGroup group;
                // GetGroupChannel fails for unknown group ID and IP pairs, and those entries are
                // ignored.
                if (this.GetGroupChannel(lstChnStatus[i].m_nChannelGroupID, lstChnStatus[i].m_strIP, out group))
                {
                    group.SetChannelFirstAndNumber(lstChnStatus[i].m_nMachineID
                        ,lstChnStatus[i].m_nMacChnID);
                }
            }
        }

        /// <summary>
        /// 更新通道在采集站已使用标志
        /// </summary>
        /// <param name="lstChnStatus">通道组列表信息</param>
        public void UpdateChannelStatus(List<Channel_Key> lstChnStatus)
        {
            ChannelGroup group;
            HardChannel channel;

            for (int i = 0; i < lstChnStatus.Count; i++)
            {
                if (this.GetGroupChannel(lstChnStatus[i].m_nChannelGroupID, lstChnStatus[i].m_strIP, out group))
                {

                    if (group.GetChannel(lstChnStatus[i], out channel))
                    {

                        // A nonzero machine channel ID marks the channel as used on the station;
                        // zero clears the flag.
                        channel.m_bChanUsedFlag = (lstChnStatus[i].m_nMacChnID != 0);

                    }
                }

            }

        }
        #endregion
        /// <summary>
        /// Without groups that need data sent back, the requested size is returned unchanged.
        /// </summary>
        public int JudgeBlockSize(int nBlockSize)
        {
            //是否有串口数据回传通道组
            if (this.IsExistNeedRebackData() == true)
            {
                int nSendBlockSaizeMinute, nMaxSampleRate;

                nMaxSampleRate = this.GetMaxSampleRate();

                bool bFound = false;
                nSendBlockSaizeMinute = 1 * 1024;
                int i = 2;
                // Tries sizes from 2048 upward in steps of 1024 and stops at the first size that
                // holds at least 100 times the highest sample rate. For example, a maximum rate of
                // 100 gives 10240, since 9216/100 is 92.16 and 10240/100 is 102.4. A maximum rate
                // of 0 divides to infinity, so 2048 is taken.
                while (nSendBlockSaizeMinute < 1 * 1024 * 32)
                {
                    nSendBlockSaizeMinute = 1 * 1024 * i;
                    i++;

                    if ((nSendBlockSaizeMinute / (float)nMaxSampleRate) >= 100f)
                    {
                        bFound = true;
                        break;
                    }
                }

                // A found size only raises the requested size, never lowers it.
                if (bFound)
                {
                    if (nSendBlockSaizeMinute > nBlockSize)
                        nBlockSize = nSendBlockSaizeMinute;
                }
                else
                {
                    //不大于32K
                    nBlockSize = 1 * 1024 * 32;
                }

            }
            return nBlockSize;
        }

    }
}
