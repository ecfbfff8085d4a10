/*
 * Answers queries over the manager's channel-group lists. Sample-rate and sample-parameter getters
 * read only the first entry of m_lstGroupChannel; when that list is empty they fall back to the
 * first entry of m_lstOutDataSourceChnGroup, and then to a default. The "all"/"any" predicates
 * walk m_lstGroupChannel and stop at the first group that decides the answer. The lookup and
 * delete methods find groups in m_lstGroupChannel or m_lstNotAssicateInstrChnGroup through
 * IsSameGroup, which matches by group ID or by IP depending on whether the source IP is local.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Linq;

namespace Channel
{
    public partial class GroupChannelManage
    {
        /// <summary>
        /// 外界使用配置文件类型和硬件接口类型叠加在一起用
        /// </summary>
        public static bool IsSupportRunRebackData(int nInstrumentType, int nInterfaceType)
        {
            // The flag stays false unless IsLinuxSystemMac passes, so the result always equals
            // that check.
            bool bResult = false;
            if (!IsLinuxSystemMac(nInstrumentType, nInterfaceType))
                return bResult;
            bResult = true;
            return bResult;
        }
        public static bool IsLinuxSystemMac(int nInstrumentType ,int nInterfaceType)
        {
            // Any interface type other than 6 is rejected before the instrument type is examined.
            if (nInterfaceType != 6)
                return false;

            // An instrument type listed below is accepted only together with interface 6: (13, 6)
            // gives true, (13, 5) and (35, 6) give false.
            switch (nInstrumentType)
            {
                case 13:
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                case 36:
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 91:
                case 93:
                case 94:
                case 126:
                    return true;
                default:
                    break;
            }
            
            return false;
        }
        
        public static bool IsSameGroup(int nCompareGroupID, string strCompareIP, int nSourceGroupID, string strSourceIP)
        {
            // For a local source IP the IP strings are never compared and only the group IDs
            // decide. For a remote IP the group IDs are ignored and only exact string equality of
            // the IPs counts, so two remote groups sharing an IP but with different IDs match.
            if (CCommonFuncForCS.IsLocalIP(strSourceIP))
            {
                return nCompareGroupID == nSourceGroupID;
            }
            return strCompareIP.Equals(strSourceIP);
        }
        public List<Channel_Key> GetAllChannelKey()
        {
            List<Channel_Key> lstTmpChannelKey = new List<Channel_Key>();
            // Only linked groups contribute, and keys are appended in group order, then channel
            // order; if no group is linked the list is empty.
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (m_lstGroupChannel[i].IsLink())
                {
                    List<HardChannel> lstTmpChannel = m_lstGroupChannel[i].GetAllChannel();
                    for (int j = 0; j < lstTmpChannel.Count; j++)
                    {
                        Channel_Key tmpChannelKey = new Channel_Key(lstTmpChannel[j]);
                        lstTmpChannelKey.Add(tmpChannelKey);
                    }
                }
            }
            return lstTmpChannelKey;
        }

        public float GetSampleFreq()
        {
            // Fallback order is the first primary group, then the first external data-source
            // group, then 1000; the rates of later groups are never consulted.
            if (m_lstGroupChannel.Count == 0)
            {
                if (m_lstOutDataSourceChnGroup.Count > 0)
                    return m_lstOutDataSourceChnGroup[0].GetSampleParam().GetSampleFreq();
                return 1000;
            }
            return m_lstGroupChannel[0].GetSampleParam().GetSampleFreq();
        }


        public float GetSampleFreq(int nChannelGroupID)
        {
            // The first group whose ID matches wins, even if a later group has the same ID.
            for (int nChannelGroupIndex = 0; nChannelGroupIndex < m_lstGroupChannel.Count; nChannelGroupIndex++)
            {
                if (m_lstGroupChannel[nChannelGroupIndex].GetChannelGroupID() == nChannelGroupID)
                {
                    return m_lstGroupChannel[nChannelGroupIndex].GetSampleParam().GetSampleFreq();
                }
            }
            // Whether the list is empty or the ID was simply not found, the result is the same
            // 1000.
            if (m_lstGroupChannel.Count == 0)
            {
                return 1000;
            }
            return 1000;
        }

        public SampleParam GetSampleParam()
        {
            // Uses the same fallback order as GetSampleFreq(). The last case builds a new
            // SampleParam rather than returning null, so callers get default-constructed values.
            if (m_lstGroupChannel.Count == 0)
            {
                if(m_lstOutDataSourceChnGroup.Count>0)
                    return m_lstOutDataSourceChnGroup[0].GetSampleParam();
                else
                    return new SampleParam();
            }
            return m_lstGroupChannel[0].GetSampleParam();
        }

        /// <summary>
        /// 高速采样下，（实时，回放，记录）
        /// 1.设置为普通采样类型
        /// </summary>
        public void ChangeHighSampleToCommonSampleParam()
        {
            // Both the primary and the external data-source groups are switched, so the fallback
            // getters above also see the common parameters afterwards.
            for (int nGroupIndex = 0; nGroupIndex < m_lstGroupChannel.Count; nGroupIndex++)
            {
                m_lstGroupChannel[nGroupIndex].ChangeToCommonSampleParam();
            }
            for (int nGroupIndex = 0; nGroupIndex < m_lstOutDataSourceChnGroup.Count; nGroupIndex++)
            {
                m_lstOutDataSourceChnGroup[nGroupIndex].ChangeToCommonSampleParam();
            }
        }

        public bool IsAllChnSignalSource()
        {
            // An empty list gives false here, while IsAllInstrumentSameType returns true for the
            // same case.
            if (m_lstGroupChannel.Count == 0)
                return false;

            for (int nGroupIndex = 0; nGroupIndex < m_lstGroupChannel.Count; nGroupIndex++)
            {
                if (!m_lstGroupChannel[nGroupIndex].IsAllSignalSourceChannel())
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsExistAnalogChnOn()
        {
            if (m_lstGroupChannel.Count == 0)
                return false;
            // Returns true as soon as one group reports an analog channel on; groups after it are
            // not checked.
            for (int i = 0; i < m_lstGroupChannel.Count; i++)
            {
                if (m_lstGroupChannel[i].IsExistAnalogChannelOn())
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsAllInstrExistChn()
        {
            int nCheckGroupCount = m_lstGroupChannel.Count;
            // With no groups the check fails outright.
            if (nCheckGroupCount == 0) return false;

            for (int nGroupIndex = 0; nGroupIndex < m_lstGroupChannel.Count; nGroupIndex++)
            {
                // Two is subtracted from the analog count only when the extra channel is online,
                // and the group fails only if that leaves zero or less. With 2 analog channels
                // plus the extra one, 2 - 2 = 0 gives false; with 3, one remains and the group
                // passes. A group without the extra channel passes even with no analog channels.
                // The out index and group count are not used.
                int nAnalogCount = m_lstGroupChannel[nGroupIndex].GetAnalogChannelCount();
                bool bExistExtraAs = false;
                int nExtraAsGroupCount;
                int nExtraInGroupIndex;
                if (m_lstGroupChannel[nGroupIndex].IsExistExtraAsChnOnLine(out nExtraInGroupIndex, out nExtraAsGroupCount))
                {
                    bExistExtraAs = true;
                    nAnalogCount -= 2;
                }
                if (nAnalogCount <= 0 && bExistExtraAs)
                    return false;
            }
            return true;	
        }

        public bool IsAllInstrumentType(int nInstrumentType)
        {
            // An empty list gives false, even though no group differs.
            if (m_lstGroupChannel.Count == 0)
                return false;
            for (int nGroupIndex = 0; nGroupIndex < m_lstGroupChannel.Count; nGroupIndex++)
            {
                if (m_lstGroupChannel[nGroupIndex].GetInstrumentType() != nInstrumentType)
                { 
                    return false;
                }
            }
            return true;
        }

        public bool IsAllInstruExistAudio()
        {

            // An empty list gives false; otherwise every group must report an audio channel.
            if (m_lstGroupChannel.Count == 0)
                return false;
            for (int nGroupIndex = 0; nGroupIndex < m_lstGroupChannel.Count; nGroupIndex++)
            {
                if (!m_lstGroupChannel[nGroupIndex].ExistAudioChannel())
                { 
                    return false;
                }
            }
            return true;
        }

        public bool IsAllInstrumentSameType()
        {
            int nFirstInstrType;
            // An empty list counts as all the same type and returns true.
            if (m_lstGroupChannel.Count <= 0)
            {
                return true;
            }
            nFirstInstrType = m_lstGroupChannel[0].GetInstrumentType();
            // The loop starts at index 0, so the first group is compared with itself, which always
            // passes.
            for (int nGroupIndex = 0; nGroupIndex < m_lstGroupChannel.Count; nGroupIndex++)
            {
                if (m_lstGroupChannel[nGroupIndex].GetInstrumentType() != nFirstInstrType)
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsContinueSample()
        {
            // With no primary groups, the first external data-source group decides: sample mode 2
            // or 3 gives true, any other mode false. With neither list populated the result is
            // false.
            if (this.m_lstGroupChannel.Count <= 0)
            {
                if (this.m_lstOutDataSourceChnGroup.Count > 0)
                {
                    SampleParam osampleparam = this.m_lstOutDataSourceChnGroup[0].GetSampleParam();
                    if (osampleparam.m_nSampleMode == 2)
                    {
                        return true;
                    }
                    else if (osampleparam.m_nSampleMode == 3)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            // The primary list is non-empty here, so GetSampleParam returns the first primary
            // group's parameters and the same mode 2 or 3 test applies.
            SampleParam sampleParam = GetSampleParam();
            if (sampleParam == null)
            {
                return false;
            }
            else if (sampleParam.m_nSampleMode == 2)
            {
                return true;
            }
            else if(sampleParam.m_nSampleMode==3)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ＩＰ一样时，应根据通道ＩＤ进行判断
        /// </summary>
        public bool DelChannelGroup(string strDelIP, int nDelGroupChannelID)
        {
            bool bResult = false;
            ChannelGroup compareChnGrp = null;

            // The search stops at the first match, so only one group is removed even if several
            // satisfy IsSameGroup.
            for (int iChn = 0; iChn < m_lstGroupChannel.Count(); iChn++)
            {
                compareChnGrp = m_lstGroupChannel[iChn];
                if ( IsSameGroup(compareChnGrp.GetChannelGroupID(), compareChnGrp.GetMachineIP(), nDelGroupChannelID, strDelIP))
                {
                    break;
                }
                // Resetting on each miss is what leaves compareChnGrp null when the loop ends
                // without a match.
                compareChnGrp = null;
            }

            if (compareChnGrp != null)
            {
                // Remove deletes the first list entry equal to the group found; bResult reports
                // whether a group was found and deleted.
                m_lstGroupChannel.Remove(compareChnGrp);
                bResult = true;
            }
            return bResult;
        }
        /// <summary>
        /// Searches the non-associated list with the same first-match rule as
        /// GetNotAsscateGroupChannel, for use inside the class.
        /// </summary>
        private bool GetNotAssicateInstrGroupChannel(int nGroupID, string strIP, out ChannelGroup  groupchannel)
        {
            bool bResult = false;
            ChannelGroup   compareChnGrp = null;
            for (int iChn = 0; iChn < m_lstNotAssicateInstrChnGroup.Count(); iChn++)
            {
                compareChnGrp = m_lstNotAssicateInstrChnGroup[iChn];
                if (IsSameGroup(compareChnGrp.GetChannelGroupID(), compareChnGrp.GetMachineIP(), nGroupID, strIP))
                {
                    break;
                }
                compareChnGrp = null;
            }
            // The out parameter is always assigned: the matched group, or null when nothing
            // matched.
            groupchannel = compareChnGrp;
            if (groupchannel != null)
            {
                bResult = true;
            }
            return bResult;
        }
        /// <summary>
        /// Applies the same first-match search to the primary list. It returns false with a null
        /// group when nothing matches, so callers must check the result before using the group.
        /// </summary>
        public bool GetGroupChannel(int nGroupID, string strIP, out ChannelGroup   groupchannel)
        {
            bool    bResult = false;
            ChannelGroup compareChnGrp = null;
            for (int iChn = 0; iChn < m_lstGroupChannel.Count(); iChn++)
            {
                compareChnGrp = m_lstGroupChannel[iChn];
                if ( IsSameGroup(compareChnGrp.GetChannelGroupID(), compareChnGrp.GetMachineIP(), nGroupID, strIP))
                {
                    break;
                }
                compareChnGrp = null;
            }
            
            if ( compareChnGrp != null)
            {
                bResult = true;
            }
            groupchannel = compareChnGrp;
            return bResult;
        }

        /// <summary>
        /// Gives the same result as the private GetNotAssicateInstrGroupChannel: the first group in
        /// m_lstNotAssicateInstrChnGroup that IsSameGroup accepts, or null with false.
        /// </summary>
        public bool GetNotAsscateGroupChannel(int nGroupID, string strIP, out ChannelGroup groupchannel)
        {
            bool bResult = false;
            ChannelGroup compareChnGrp = null;
            for (int iChn = 0; iChn < m_lstNotAssicateInstrChnGroup.Count(); iChn++)
            {
                compareChnGrp = m_lstNotAssicateInstrChnGroup[iChn];
                if (IsSameGroup(compareChnGrp.GetChannelGroupID(), compareChnGrp.GetMachineIP(), nGroupID, strIP))
                {
                    break;
                }
                compareChnGrp = null;
            }
            
            if (compareChnGrp != null)
            {
                bResult = true;
            }
            groupchannel = compareChnGrp;
            return bResult;
        }
    }
}
