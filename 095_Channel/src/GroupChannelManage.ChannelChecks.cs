/*
 * Runs pre-checks and fix-ups over the channel groups in m_lstGroupChannel before a configuration
 * is applied. It finds balance-locked analog channels, totals the storage needed per server, and
 * checks that group sample rates divide evenly. It also makes a channel's description or name
 * unique by adding a "(n)" suffix, and decides whether a channel may take a given strain channel
 * as its repair partner. All of these only read the groups, except that the name and description
 * checks rewrite their ref argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Channel
{
    public partial class GroupChannelManage
    {
        /// <summary>
        /// 平衡电桥通道锁定检测
        /// 作用:判断是否存在已平衡锁定的通道，并返回未锁定的通道
        /// </summary>
        /// <param name="lstChannelKey"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistLockChannelOfBalance(out List<Channel_Key> lstChannelKey)
        {
            // Only analog-style channels are considered, so other channel styles never count as
            // locked and never appear in the output list.
            List<HardChannel> allChannel = this.GetChannelBaseChannelStyle(CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
            lstChannelKey = new List<Channel_Key>();
            // With no channels the method returns false, and the out list is still an empty list
            // rather than null.
            if (allChannel == null || allChannel.Count <= 0)
            {
                return false;
            }
            bool bResult = false;
            // The first pass only decides the return value and stops at the first locked channel.
            foreach (HardChannel item in allChannel)
            {
                if (item.m_bBalanceLock)
                {
                    bResult = true;
                    break;
                }
            }
            // The second pass runs whatever the first found, so the caller always gets every
            // unlocked channel alongside the flag.
            foreach (HardChannel item in allChannel)
            {
                if (!item.m_bBalanceLock)
                {
                    Channel_Key key = new Channel_Key(item);
                    lstChannelKey.Add(key);
                }
            }
            return bResult;
        }


        /// <summary>
        /// 模拟通道空间数
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="time"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long GetControlNeedFreeSpace(string serverIP,int time)
        {
            long nResult = 0;
            int nCount = 0;
            // Groups on other servers are skipped, so the total covers only groups whose
            // m_strMachineIP equals serverIP.
            while (nCount < m_lstGroupChannel.Count)
            {
                ChannelGroup group = m_lstGroupChannel[nCount];
                if (group.m_strMachineIP != serverIP)
                {
                    nCount++;
                    continue;
                }
                // The cast to long comes after the whole product, so any fraction is dropped once
                // per group. For example, 4 × 1000 × 2 × 10 gives 80000 for that group.
                long nFreeSize = (long)(group.GetSampleNum() * group.GetSampleFrequency() * group.GetInstrumentDataSize(group.GetInstrumentType()) * time);
                nResult += nFreeSize;
                nCount++;
            }
            return nResult;
        }

        /// <summary>
        /// 检测采样率是否正确
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CheckSampleRatioCorrect()
        {
            // With zero or one group there is no ratio to compare, so the check passes with 1.
            if (m_lstGroupChannel.Count <= 1)
            {
                return 1;
            }

            float nBaseSample = m_lstGroupChannel[0].GetSampleFrequency();
            int nInstrumentType = m_lstGroupChannel[0].GetInstrumentType();
            int nCount = 0;
            float nGroupSample;

            //取采样率最高的通道组
            while (nCount <= m_lstGroupChannel.Count - 1)
            {
                nGroupSample = m_lstGroupChannel[nCount].GetSampleFrequency();
                // The comparison is strict, so on a tie the earliest group at the top rate
                // supplies nInstrumentType for the type-specific rules below.
                if (nGroupSample > nBaseSample)
                {
                    nBaseSample = nGroupSample;
                    nInstrumentType = m_lstGroupChannel[nCount].GetInstrumentType();
                }
                nCount++;
            }

            nCount = 0;
            while (nCount <= m_lstGroupChannel.Count - 1)
            {
                nGroupSample = m_lstGroupChannel[nCount].GetSampleFrequency();

                // nBaseSample is the maximum, so this ratio is at least 1. For example, 512000 /
                // 128000 gives 4.
                float nMax = nBaseSample / nGroupSample;

                int l_nCount = (int)nMax;

                // Up to 0.1 of fractional excess is tolerated. For example, 512000 / 500000 =
                // 1.024 passes as a ratio of 1, while a ratio of 2.5 fails with 0.
                if (nMax - l_nCount > 0.1)
                {
                    return 0;
                }

                // A return of 2 means a group is more than 10000 times slower than the fastest
                // group, which is kept apart from the uneven-ratio code 0.
                if (l_nCount > 10000)
                {
                    return 2;
                }

                // For instrument type 56, only certain integer ratios are allowed at each of four
                // top rates. At 512000 these are 1, 2 or 4; at 256000 they are 1 or 2; at 500000
                // and 128000 only 1 is allowed. Other top rates are not limited here.
                if (nInstrumentType == 56)
                {
                    if (System.Math.Abs(nBaseSample - 500000f) < 0.001)
                    {
                        if (l_nCount != 1)
                        {
                            return 0;
                        }
                    }
                    else if (System.Math.Abs(nBaseSample - 512000f) < 0.001)
                    {
                        if (l_nCount != 1 && l_nCount != 2 && l_nCount != 4)
                        {
                            return 0;
                        }
                    }
                    else if (System.Math.Abs(nBaseSample - 256000f) < 0.001)
                    {
                        if (l_nCount != 1 && l_nCount != 2)
                        {
                            return 0;
                        }
                    }
                    else if (System.Math.Abs(nBaseSample - 128000f) < 0.001)
                    {
                        if (l_nCount != 1)
                        {
                            return 0;
                        }
                    }
                }

                nCount++;
            }

            return 1;
        }
		
		/// <summary>
		/// 检测通道描述是否重复，重复时追加序号
		/// </summary>
		/// <param name="hard"></param>
		/// <param name="signalDetail"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckChannelDetail(HardChannel hard, ref string signalDetail)
		{
			// Null is normalized to an empty string, and an empty description is then returned
			// unchanged.
			if(signalDetail == null)
			{
				signalDetail = "";
			}
			
			if(!signalDetail.Equals(""))
			{
				bool b = false;
				string strAdd = signalDetail;
				List<HardChannel> lstChannel = this.GetAllChannel();

				// Only an exact match on another channel triggers renaming, so an existing "X(1)"
				// alone does not change "X". The channel being edited is skipped, so it does not
				// clash with itself.
				foreach( HardChannel channel1 in lstChannel )
				{
					if(channel1 == hard)
					{
						continue;
					}

					string strTemp = channel1.GetDetail();

					if(strTemp == strAdd)
					{
						b = true;

						break;
					}
				}

				if( b )
				{
					char seg1 = '(';
					char seg2 = ')';
					List<int> lstIndex = new List<int>();

					foreach( HardChannel channel3 in lstChannel )
					{
						if(channel3 == hard)
						{
							continue;
						}

						string strTempName = channel3.GetDetail();

						if(strTempName == strAdd)
						{
							// A channel that has the bare text counts as index 0, so the first
							// suffix given is (1).
							if( !lstIndex.Contains(0) )
							{
								lstIndex.Add(0);
							}
							continue;
						}

						// Names holding the text anywhere are checked for a trailing "(number)".
						// Names without one, or with an empty or non-integer value inside, are
						// ignored.
						if( strTempName.Contains(strAdd))
						{
							int pos = -1;
							int lastIndex = -1;
							pos = strTempName.LastIndexOf(seg1);
							lastIndex = strTempName.LastIndexOf(seg2);				
							if(pos == -1 || lastIndex == -1)
							{
								continue;
							}
							if(lastIndex <= pos)
							{
								continue;
							}
							if(lastIndex != strTempName.Length-1)
							{
								continue;
							}
							
							string str = strTempName.Substring(pos+1, lastIndex - pos - 1 );	
							int intVal = -1;
							if( string.IsNullOrEmpty(str) )
							{
								continue;
							}
							if( !int.TryParse(str,out intVal) )
							{
								continue;
							}
							if( lstIndex.Contains(intVal) )
							{
								continue;
							}
							lstIndex.Add( intVal );
						}
					}

					if( lstIndex.Count > 0 )
					{
						lstIndex.Sort();

						// The highest index plus one is appended. For example, existing "Acc",
						// "Acc(2)" and "Acc(5)" give indexes {0,2,5}, so "Acc" becomes "Acc(6)".
						// Gaps are never reused.
						int nIndex = lstIndex[lstIndex.Count - 1];

						signalDetail += "" + seg1 + (nIndex + 1).ToString() + seg2;
					}
				}
			}
		}

		/// <summary>
		/// 检测通道名称是否重复，重复时追加序号
		/// </summary>
		/// <param name="hard"></param>
		/// <param name="name"></param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckChannelName(HardChannel hard, ref string name)
		{
			char seg1 = '(';
			char seg2 = ')';

			// Unlike the description check, a null or empty name is returned at once as "".
			if (name == null || name.Equals("") )
			{
				name = "";
				return;
			}

			bool b = false;
			string strAdd = name;
			List<HardChannel> lstChannel = this.GetAllChannel();

			foreach (HardChannel channel1 in lstChannel)
			{
				if (channel1 == hard)
				{
					continue;
				}

				// The same suffix logic as the description check runs here, but it compares
				// m_cMeaName instead of GetDetail().
				string strTemp = channel1.m_cMeaName;

				if (strTemp == strAdd)
				{
					b = true;

					break;
				}
			}

			if (b)
			{
				List<int> lstIndex = new List<int>();

				foreach( HardChannel channel3 in lstChannel )
				{
					if (channel3 == hard)
					{
						continue;
					}

					string strTempName = channel3.m_cMeaName;

					if (strTempName == strAdd)
					{
						if( !lstIndex.Contains(0) )
						{
							lstIndex.Add(0);
						}
						continue;
					}

					if( strTempName.Contains(strAdd))
					{
						int pos = -1;
						int lastIndex = -1;
						pos = strTempName.LastIndexOf(seg1);
						lastIndex = strTempName.LastIndexOf(seg2);				
						if(pos == -1 || lastIndex == -1)
						{
							continue;
						}
						if(lastIndex <= pos)
						{
							continue;
						}
						if(lastIndex != strTempName.Length-1)
						{
							continue;
						}							
						string str = strTempName.Substring(pos+1, lastIndex - pos - 1 );	
						int intVal = -1;
						if( string.IsNullOrEmpty(str) )
						{
							continue;
						}
						if( !int.TryParse(str,out intVal) )
						{
							continue;
						}
						if( lstIndex.Contains(intVal) )
						{
							continue;
						}
						lstIndex.Add( intVal );
					}
				}

				if( lstIndex.Count > 0 )
				{
					lstIndex.Sort();

					int nIndex = lstIndex[lstIndex.Count - 1];

					name +="" + seg1 + (nIndex + 1).ToString() + seg2 ;
				}
			}
		}

		/// <summary>
		/// Returns false if repairChn already has a repair channel (m_nRepairChannelID not -1), if
		/// its measure type is not VIB or VIB_PULSE, or if some channel already names strainChannel
		/// as its repair channel. Otherwise it returns true.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsAllowVibStrainPartner(ChannelGroup group,HardChannel repairChn, HardChannel strainChannel, bool bRepairChnUseOtherMacChn)
		{
			//已配置修正通道的通道不能再配置
			if(repairChn.m_nRepairChannelID != -1)
			{
				return false;
			}

			//加速度通道目前可以配置速度修正通道
			if( repairChn.m_MeasureInfo.GetMeasureCommInfo().nMeasureType != MEASURETYPE.VIB_PULSE && 
				repairChn.m_MeasureInfo.GetMeasureCommInfo().nMeasureType != MEASURETYPE.VIB )
			{
				return false;
			}

			//判断修正通道是否被使用过
			if(bRepairChnUseOtherMacChn)
			{
				// When the repair channel may come from another machine, every group is searched,
				// so strainChannel can be the partner of at most one channel system-wide.
				int i = 0;
				while( i < m_lstGroupChannel.Count )
				{
					List<HardChannel> tempLstChannel = m_lstGroupChannel[i].GetAllChannel();

					int j = 0;
					while( j < tempLstChannel.Count )
					{
						// A channel counts as a partner only if machine IP, group ID and channel
						// ID all match strainChannel.
						if(tempLstChannel[j].m_strRepairMachineIP == strainChannel.m_strMachineIP && 
							tempLstChannel[j].m_nRepairChannelGroupID == strainChannel.m_nChannelGroupID &&
							tempLstChannel[j].m_nRepairChannelID == strainChannel.m_nChannelID )
						{
							return false;
						}

						j++;
					}
					
					i++;
				}
			}
			else
			{
				// Otherwise only the given group is searched, so the same strainChannel could
				// still be referenced from a channel in another group.
				List<HardChannel> lstChannel = group.GetAllChannel();
				int j=0;
				while( j < lstChannel.Count)
				{
					if(lstChannel[j].m_strRepairMachineIP == strainChannel.m_strMachineIP && 
						lstChannel[j].m_nRepairChannelGroupID == strainChannel.m_nChannelGroupID &&
						lstChannel[j].m_nRepairChannelID == strainChannel.m_nChannelID )
					{
						return false;
					}

					j++;
				}
			}
			
			return true;
		}


    }
}
