/*
 * Routes acquired data into the analysis groups held by AnalysisTime and reads it back from their
 * files. Save and pick calls find the target group by channel group ID and a style code. They then
 * hand the bytes to that group's own save or pickup method, and a missing group makes the call do
 * nothing or return zero. Analog data shares one interleaved buffer: GetGroupIDDicBufferIndex
 * ranks the valid time groups by ID in m_BufferIndex, and each group's slice starts at the widest
 * per-sample size times its rank times the per-channel count. CreateAnalogSampleData sizes that
 * buffer and ReadAnalogDataFromFile fills it with one task per group, while the other read methods
 * build one SampleData per group and drop any that read nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Channel;
using Common;
using ObdeVio;
using System.Windows.Forms;

namespace Algorithm
{
	/// <summary>
	/// 用于表示分解数据文件组合的类
	/// </summary>
	public partial class AnalysisTime : Analysis, IAnalysisTime,ITimeAnalysisQuery
	{
		/// <summary>
		/// 查找分析组时所用的组类型
		/// </summary>
		private enum GROUPSTYLE
		{
			/// <summary>
			/// These codes are passed as the style argument of the group finders for CAN, GPS, IO,
			/// audio, digital, WiFi and the out-data kinds, where the remaining kinds in this file
			/// pass a CHANNEL_STYLE value instead.
			/// </summary>
			CAN = 2,
			GPS = 3,
			IO = 6,
			AUDIO = 8,
			OutData = 9,
			DIGITAL = 10,
			WIFI = 11,
			OutBoardData = 12,
			OutStatData = 22
		}

        private static SerialNumberManage m_SerialNumberManage = new SerialNumberManage();		

        public bool SaveAnalogMultiChnData(int nChannelGroupID, List<int> multiChnIDs,int teamID, int nBlockIndex, long lPos, int nPerChnCount,  byte[] data)
        {
            return false;
        }
		public float GetHardSampleFreq(int nChannelGroupID)
		{
			// The third finder argument is true here, while the out-data, ValrolorIO and digital
			// lookups pass false; the result is 0 when no analog group has this ID.
			TimeGroup group = FindGroupBaseChannelGroupID <TimeGroup>(nChannelGroupID, (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE,true);
			if (group == null) { return 0f; }

			return group.GetHardSampleFreq(0);
		}
        public float GetNIGroupSampleFreq(int nChannelGroupID)
        {
            // Looks only among groups of the OutStatData type, not OutData or OutBoardData, and
            // reports 0 when none matches.
            OutDataGroup group = FindGroupBaseChannelGroupID<OutDataGroup>(nChannelGroupID,(int)GROUPSTYLE.OutStatData, false);
            if (group == null) { return 0f; }

            return group.GetHardSampleFreq();
        }
		/// <summary>
		/// 保存模拟量数据
		/// </summary>
		/// <param name="nBlockIndex"></param>
		/// <param name="lPos"></param>
		/// <param name="nPerChnCount"></param>
		/// <param name="saveChnCount"></param>
		/// <param name="data"></param>
		public long SaveAnalogData( int nBlockIndex, long lPos, int nPerChnCount,int saveChnCount, byte[] data,List<int> lstNoData)
		{
			// Holds the byte count from the most recent group saved, so the return value reflects
			// only the last group that was not skipped, or 0 when every group was skipped.
			long nSaveBytesNum=0;

			// The rank table is built lazily; once filled it is reused as it stands until
			// GetGroupIDDicBufferIndex runs again.
			if (m_BufferIndex.Count == 0) { GetGroupIDDicBufferIndex(); }			

            List<TimeGroup> groups = GetAllGroup<TimeGroup>((int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
			Dictionary<int, int> dicInfo;
			// The widest per-sample size over the valid groups sets a fixed stride, so every group
			// slice has equal length even when groups differ in sample size.
			int nMaxBytes=GetMaxOneDataBytes(groups,out dicInfo);
			for (int i = 0; i < groups.Count; i++)
			{
				TimeGroup group = groups[i];
				if (group.IsValid() == false) { continue; }
				// A group listed as having no data is skipped here, but its rank still counts in
				// the offsets of the other groups, because m_BufferIndex is built without regard
				// to lstNoData.
				if(IsGroupNoData(group.GetChannelGroupID(), lstNoData)){continue;}

				int index =0;
				if(m_BufferIndex.ContainsKey(group.GetChannelGroupID()))
				{
					index = m_BufferIndex[group.GetChannelGroupID()];
				}
				// Offset of this group's slice in data is stride times rank times samples per
				// channel. For example, stride 8, rank 2 and 1000 samples give 16000, just after
				// the slices of ranks 0 and 1. A group absent from m_BufferIndex falls back to
				// rank 0.
				int groupBufferIndex = nMaxBytes * index * nPerChnCount;

				// saveChnCount goes to the group unchanged; nPerChnCount is used only for the
				// offset above.
				nSaveBytesNum = group.SaveAnalogData((int)MACHINETYPE.LOCAL, nBlockIndex, lPos, saveChnCount, data, groupBufferIndex);

			}
			return nSaveBytesNum;
		}

        public long SaveOutDataSouceData(int nChannelGroupID, int nBlockIndex, long lPos, int nPerChnCount, byte[] data)
        {
            // Tries the OutData, OutBoardData and OutStatData group types in that order and saves
            // into the first one that has this ID; 0 when none does.
            OutDataGroup group = FindGroupBaseChannelGroupID<OutDataGroup>(nChannelGroupID, (int)GROUPSTYLE.OutData, false);
            if(group==null)
            {
                group = FindGroupBaseChannelGroupID<OutDataGroup>(nChannelGroupID, (int)GROUPSTYLE.OutBoardData, false);
            }
            if (group == null)
            {
                group = FindGroupBaseChannelGroupID<OutDataGroup>(nChannelGroupID, (int)GROUPSTYLE.OutStatData, false);
            }
            if (group == null) { return 0; }
            return group.SaveOutDataSourceData(nBlockIndex, lPos, nPerChnCount, data);
        }
        
        /// <summary>
        /// Clears only a group of the OutData type and returns false when none has this ID, so
        /// board and stat out-data groups are not touched.
        /// </summary>
        public bool ClearOutData(int nChannelGroupID)
        {
            OutDataGroup group = FindGroupBaseChannelGroupID<OutDataGroup>(nChannelGroupID, (int)GROUPSTYLE.OutData, false);
            if (group == null)
            {
                return false;
            }
            else
            {
                group.ClearData();
                return true;
            }
        }

		/// <summary>
		/// 保存MoogIO数据
		/// </summary>
		/// <param name="nBlockIndex"></param>
		/// <param name="lPos"></param>
		/// <param name="nPerChnCount"></param>
		/// <param name="data"></param>
		public long SaveValrolorIOSourceData(int nChannelGroupID,int nBlockIndex, long lPos, int nPerChnCount, byte[] data)
		{
			// Returns 0 without saving when no ValrolorIO group has this ID; otherwise the group's
			// own result.
			ValrolorIOGroup group = FindGroupBaseChannelGroupID <ValrolorIOGroup>(nChannelGroupID, (int)CHANNEL_STYLE.VALROLOR_IO_STYLE,false);
			if (group == null) { return 0; }
			return group.SaveValrolorIOData(nBlockIndex, lPos, nPerChnCount, data);

			
		}

		/// <summary>
		/// 保存数字量数据
		/// </summary>
		/// <param name="nBlockIndex"></param>
		/// <param name="lPos"></param>
		/// <param name="nPerChnCount"></param>
		/// <param name="data"></param>
		public long SaveDigitalData(int nChannelGroupID,int nBlockIndex, long lPos, int nPerChnCount,byte[] data)
		{
			// Digital groups are looked up by the DIGITAL group code rather than a channel style;
			// 0 when none matches.
			DigitalGroup group = FindGroupBaseChannelGroupID <DigitalGroup>(nChannelGroupID, (int)GROUPSTYLE.DIGITAL,false);
			if (group == null) { return 0; }
			return group.SaveDigitalData(nBlockIndex, lPos, nPerChnCount, data);
		}
		

		/// <summary>
		/// 获取最大的数据内存BYTE数
		/// </summary>
		/// <returns></returns>
		public int GetMaxOnDataBytes(out Dictionary<int, int> dicInfo)
		{
            // Gathers every analog time group and applies the same maximum as the save and read
            // paths, so a caller gets the stride SaveAnalogData uses to index its buffer.
            List<TimeGroup> list = GetAllGroup<TimeGroup>((int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
			return GetMaxOneDataBytes(list,out dicInfo);
		}

		protected int GetMaxOneDataBytes(List<TimeGroup> lstTimeGroup,out Dictionary<int, int> dicInfo)
		{
			// Invalid groups add neither to the maximum nor to dicInfo; an empty or all-invalid
			// list yields 0 and an empty dictionary. With valid groups of 4, 8 and 2 bytes per
			// sample the result is 8, and dicInfo maps each of their IDs to its own size.
			int maxDataBytes=0;
			dicInfo = new Dictionary<int, int>();
			for (int i = 0; i < lstTimeGroup.Count; i++)
			{
				if(lstTimeGroup[i].IsValid()==false){continue;}
				if (lstTimeGroup[i].GetOneDataBytes() > maxDataBytes)
				{
					maxDataBytes = lstTimeGroup[i].GetOneDataBytes();
				}
				// A repeated channel group ID keeps the size of the last group seen with it.
				dicInfo[lstTimeGroup[i].GetChannelGroupID()] = lstTimeGroup[i].GetOneDataBytes();
			}

			return maxDataBytes;
		}

        public List<SampleData> ReadTeamAnalogDataFromFile(List<ChannelGroup> lstGroup, int nInstantIndex, long nStart, int nCount)
        {
            List<SampleData> lstData = new List<SampleData>();
            for (int i = 0; i < lstGroup.Count; i++)
            {
                // Each requested channel group gets its own SampleData and buffer, read from
                // offset 0, unlike the shared interleaved buffer of ReadAnalogDataFromFile.
                TimeGroup time = FindGroup<TimeGroup>(lstGroup[i], (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
                if (time == null || time.IsValid()==false) { continue; }

                SampleData sample = new SampleData();
                sample.SetStartPos(nStart);
                sample.SetPerChnCount(nCount);
                sample.m_nMessageID = (int)MESSAGEIDType.MESSAGEID_TEAM_DATAREADY;
                sample.m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE;
                sample.m_strMachineIP = time.GetMachineIP();
                sample.m_nChannelGroupID = time.GetChannelGroupID();
                sample.m_nTrigBlockIndex = nInstantIndex;
                // The buffer holds nCount samples at this group's own sample size; 4 bytes times
                // 500 samples gives 2000 bytes.
                int nTotalBytesCount = time.GetOneDataBytes() * nCount;
                sample.m_nTotalBytesCount = nTotalBytesCount;
                sample.m_SampleData = new byte[nTotalBytesCount];
                int totalCount = time.ReadSampleDataFromFile((int)MACHINETYPE.LOCAL, 0, nInstantIndex, nStart, nCount, ref sample);
                // The per-channel count is replaced by what the group actually read, so a partial
                // read is visible to the receiver.
                sample.SetPerChnCount(totalCount);
                // Samples with nothing read are discarded rather than returned empty.
                if (sample.GetPerChnCount(0) == 0)
                {
                    sample.m_SampleData = null;
                    sample = null;
                    continue;
                }
                lstData.Add(sample);
            }
            return lstData;
        }

		public SampleData CreateAnalogSampleData(int nCount,out List<TimeGroup> lstTimeGroup,out int nOneDataBytes)
		{
			// Ranks must exist before the read, since ProcessReadData looks up each group's slice
			// offset in m_BufferIndex.
			if (m_BufferIndex.Count == 0) { GetGroupIDDicBufferIndex(); }

			SampleData sample = new SampleData();
			sample.m_nMessageID = (int)MESSAGEIDType.MESSAGEID_DATAREADY;
			sample.m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE;

			sample.SetReleaseBufferStatus(false);
			
			lstTimeGroup = GetAllGroup<TimeGroup>((int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);

			// Only valid groups are kept and handed back through lstTimeGroup;
			// ReadAnalogDataFromFile takes this list and nOneDataBytes as arguments and derives
			// the offsets from them.
			List<TimeGroup> lstValid = new List<TimeGroup>();
			for (int i = 0; i < lstTimeGroup.Count; i++)
			{
				if (lstTimeGroup[i].IsValid())
				{
					lstValid.Add(lstTimeGroup[i]);
				}
			}
			lstTimeGroup = lstValid;

			Dictionary<int, int> dicInfo;
			nOneDataBytes = GetMaxOneDataBytes(lstTimeGroup, out dicInfo);
			// One slice per valid group: stride 8, nCount 1000 and three groups give 24000 bytes.
			int nTotalBytesCount = nOneDataBytes * nCount * lstTimeGroup.Count;
			sample.m_nTotalBytesCount = nTotalBytesCount;
			sample.m_SampleData = new byte[nTotalBytesCount];

			return sample;
		}

		public List<SampleData> ReadAnalogDataFromFile(SampleData sampledata, List<TimeGroup> lstTimeGroup, int nOneDataBytes, int nInstantIndex, long nStart, int nCount)
		{
			Action<object> process = new Action<object>(ProcessReadData);

			List<SampleData> lstReturn = new List<SampleData>();

			List<RecalRead> lstDataItem=new List<RecalRead>();

			sampledata.SetStartPos(nStart);
			sampledata.SetPerChnCount(nCount);
			sampledata.m_nTrigBlockIndex = nInstantIndex;
			// The total is recomputed from this call's nCount while the buffer keeps the size
			// chosen in CreateAnalogSampleData, so the slice offsets stay inside it only when
			// nCount is no larger than it was at creation.
			int nTotalBytesCount = nOneDataBytes * nCount * lstTimeGroup.Count;
			sampledata.m_nTotalBytesCount = nTotalBytesCount;

			// A single group is read on the calling thread; with more, one task per group writes
			// its own slice of the shared sampledata buffer in parallel.
			if (lstTimeGroup.Count == 1)
			{
				RecalRead dataitem=new RecalRead();
				dataitem.group=lstTimeGroup[0];
				dataitem.nOneDataBytes=nOneDataBytes;
				dataitem.nInstantIndex=nInstantIndex;
				dataitem.nStart=nStart;
				dataitem.nCount=nCount;
				dataitem.sampledata=sampledata;

				lstDataItem.Add(dataitem);
				ProcessReadData(dataitem);
			}
			else
			{
				System.Threading.Tasks.Task[] tasks = new System.Threading.Tasks.Task[lstTimeGroup.Count];

				for (int j = 0; j < lstTimeGroup.Count; j++)
				{
					RecalRead dataitem = new RecalRead();
					dataitem.group = lstTimeGroup[j];
					dataitem.nOneDataBytes = nOneDataBytes;
					dataitem.nInstantIndex = nInstantIndex;
					dataitem.nStart = nStart;
					dataitem.nCount = nCount;
					dataitem.sampledata = sampledata;
					lstDataItem.Add(dataitem);

					// Each task is started with its RecalRead as the state object that
					// ProcessReadData receives.
					tasks[j] = new System.Threading.Tasks.Task(process, dataitem);
					tasks[j].Start();
				}

				// Waits at most 10000 ms for all tasks before collecting the results.
				System.Threading.Tasks.Task.WaitAll(tasks, 10000);
			}			

			// The shared sample is returned only when at least one group read data; the multi-team
			// samples each group found are returned in any case, ahead of it.
			bool isValidRead=false;
			for (int i = 0; i < lstDataItem.Count;i++)
			{
				lstReturn.AddRange(lstDataItem[i].samples);

				if (lstDataItem[i].bRead)
				{
					isValidRead = true;
				}
			}

			if (isValidRead)
			{
				lstReturn.Add(sampledata);
			}

			return lstReturn;
		}

		private void ProcessReadData(object obj)
		{
			// Runs either inline or as a task body; the argument must be a RecalRead, or the cast
			// throws before the try block.
			RecalRead dataitem = (RecalRead)obj;
			try
			{
				TimeGroup group = dataitem.group;

				int index = 0;
				if (m_BufferIndex.ContainsKey(group.GetChannelGroupID()))
				{
					index = m_BufferIndex[group.GetChannelGroupID()];
				}
				// Same offset rule as SaveAnalogData, so each group reads into the slice it was
				// saved from when ranks and stride are the same.
				int groupBufferIndex = dataitem.nOneDataBytes * index * dataitem.nCount;

				// A positive return marks this item as having read data; zero or a negative value
				// leaves bRead false.
				int nretValue = group.ReadSampleDataFromFile((int)MACHINETYPE.LOCAL, groupBufferIndex, dataitem.nInstantIndex, dataitem.nStart, dataitem.nCount, ref dataitem.sampledata);
				if (nretValue > 0)
				{
					dataitem.bRead = true;
				}

				// Multi-team data comes back as separate samples, collected on this item and
				// merged by the caller afterwards.
				List<SampleData> items= group.ReadMultiTeamDataFromFile(dataitem.nInstantIndex, dataitem.nStart, dataitem.nCount);
				dataitem.samples.AddRange(items);
			}
			catch (Exception ex)
			{
				// A failure is logged and not rethrown, so this item stays unread and the other
				// groups carry on.
				Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
			}

		}

		public void PickStaticData(int nChannelGroupID, int nChannelStyle, int nMachineID, int nChannelID, int nBlockIndex, long lPos, int nPerChnCount, byte[] data, int nBytesCount, bool bAssicateInstr)
		{
			// Routes the bytes to the matching group's pickup method by channel style; an unknown
			// style or a missing group does nothing.
			switch (nChannelStyle)
			{
				case (int)CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE:
					{
						RenneliaGroup group = FindGroupBaseChannelGroupID <RenneliaGroup>(nChannelGroupID, (int)CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE, bAssicateInstr);
						if (group == null) { return; }
						group.PickupExtraRennelia(nMachineID, nBlockIndex, lPos, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.GPS_CHANNEL_STYLE:
					{
						GPSGroup group = FindGroupBaseChannelGroupID <GPSGroup>(nChannelGroupID, (int)GROUPSTYLE.GPS, bAssicateInstr);
						if (group == null) { return; }
						group.PickupGPSData(nBlockIndex, lPos, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.CAN_CHANNEL_STYLE:
					{
						// CAN goes through a dedicated finder that also takes nChannelID.
						CANGroup group = FindCANGroupBaseChannelGroupID(nChannelGroupID, nChannelID, bAssicateInstr);
						if (group == null) { return; }
						group.PickupCANData(nBlockIndex, lPos, nPerChnCount, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.RS422_CHANNEL_STYLE:
					{
						RS422Group group = FindGroupBaseChannelGroupID<RS422Group>(nChannelGroupID, (int)CHANNEL_STYLE.RS422_CHANNEL_STYLE, bAssicateInstr);
						if (group == null) { return; }
						group.PickRS422Data(nChannelID, nBlockIndex, lPos, nPerChnCount, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.EXTRA_PLUS_CHANNEL_STYLE:
					{
						PulseCounterGroup group = FindGroupBaseChannelGroupID <PulseCounterGroup>(nChannelGroupID, (int)CHANNEL_STYLE.EXTRA_PLUS_CHANNEL_STYLE, bAssicateInstr);
						if (group == null) { return; }
						group.PickupExtraRennelia(nMachineID, nBlockIndex, lPos, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.IO_CHANNEL_STYLE:
					{
						IOGroup group = FindGroupBaseChannelGroupID <IOGroup>(nChannelGroupID, (int)GROUPSTYLE.IO, bAssicateInstr);
						if (group == null) { return; }
						group.PickupExtraIOData(nChannelID, nBlockIndex, lPos, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.VIDEO_CHANNEL_STYLE:
					{
						VideoGroup group = FindGroupBaseChannelGroupID <VideoGroup>(nChannelGroupID, (int)CHANNEL_STYLE.VIDEO_CHANNEL_STYLE, bAssicateInstr);
						if (group == null) { return; }
					}
					break;
				case (int)CHANNEL_STYLE.WIFIINTENSION_CHANNEL_STYLE:
					{
						WiFiGroup group = FindGroupBaseChannelGroupID <WiFiGroup>(nChannelGroupID, (int)GROUPSTYLE.WIFI, bAssicateInstr);
						if (group == null) { return; }
						group.PickupWiFiData(nBlockIndex, lPos, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.EXTRA_STAT_CHANNEL_STYLE:
					{
						// This case checks for null instead of returning; the effect is the same,
						// since the switch ends here.
						OutStatGroup group = FindGroupBaseChannelGroupID <OutStatGroup>(nChannelGroupID, (int)CHANNEL_STYLE.EXTRA_STAT_CHANNEL_STYLE, bAssicateInstr);
						if (group != null)
						{
							group.PickupOutData(nBlockIndex, lPos, data, nBytesCount);
						}
					}
					break;
			}
		}


		public void SaveStaticLostData(int nChannelGroupID, int nChannelStyle, int nMachineID, int nChannelID, int nBlockIndex, long lPos, byte[] data, int nBytesCount, bool bAssicateInstr)
		{
			// Only rennelia data has a lost-data path. Every other style is ignored.
			switch (nChannelStyle)
			{
				case (int)CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE:
					{
						RenneliaGroup group = FindGroupBaseChannelGroupID <RenneliaGroup>(nChannelGroupID, (int)CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE, bAssicateInstr);
						if (group == null) { return; }
						group.SaveLostExtraRenneliaData(nMachineID, nBlockIndex, lPos, data, nBytesCount);
					}
					break;
			}
		}

		
		public void SaveComputerTime(long pos, byte[] data,int nBytesCount)
		{
			// Without a computer-time file the bytes are dropped; otherwise nBytesCount bytes from
			// the start of data are written at pos.
			if(m_ComputerFile == null){return;}
			m_ComputerFile.SaveStaticData((int)MACHINETYPE.LOCAL, pos, data,0, nBytesCount);
		}

		/// <summary>
		/// 保存后台信息，目前包括时间
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="data"></param>
		public void PickComputerTime(long pos, byte[] data,int nBytesCount)
		{
			// With no list the time is neither kept nor forwarded to the associated analysis.
			if (m_ComputerTimes == null) { return; }

			ComputerTime time = new ComputerTime();
			time.pos = pos;

			// The first eight bytes hold two ints, read at offsets 0 and 4.
			time.abTime = (int)ObjectBytesMutualConvert.BytesToObject(data, 0, 4, typeof(int));
			time.millionTime = (int)ObjectBytesMutualConvert.BytesToObject(data, 4, 4, typeof(int));

			m_ComputerTimes.Add(time);

			// The entry is also added to the associated analysis, whose list is created on first
			// use; that analysis must be an AnalysisTime for the cast to succeed.
			if (m_AssociateAnalysis!=null)
			{
				AnalysisTime analysis = (AnalysisTime)m_AssociateAnalysis;
				if (analysis.m_ComputerTimes == null) { analysis.m_ComputerTimes = new List<ComputerTime>(); }
				analysis.m_ComputerTimes.Add(time);
			}
		}

		public void SaveStaticData(int nChannelGroupID, int nChannelStyle, int nMachineID, int nChannelID, int nBlockIndex, long lPos, int nPerChnCount, byte[] data, int nBytesCount, bool bAssicateInstr)
		{
			// Mirrors PickStaticData but calls the groups' save methods. It also handles FlexRay,
			// MIC, 1553 and audio, while WiFi is handled only by PickStaticData. An unknown style
			// or a missing group does nothing.
			switch (nChannelStyle)
			{
				case (int)CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE:
					{
						RenneliaGroup group = FindGroupBaseChannelGroupID <RenneliaGroup>(nChannelGroupID, (int)CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE, bAssicateInstr);
						if (group == null) { return; }
						group.SaveExtraRenneliaData(nMachineID, nBlockIndex, lPos, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.GPS_CHANNEL_STYLE:
					{
						GPSGroup group = FindGroupBaseChannelGroupID <GPSGroup>(nChannelGroupID, (int)GROUPSTYLE.GPS, bAssicateInstr);
						if (group == null) { return; }
						group.SaveGPSData(nBlockIndex, lPos, data, nBytesCount);
					}
					break;
                case (int)CHANNEL_STYLE.FLEXRAY_CHANNEL_STYLE:
                    {
                        // FlexRay, like CAN, uses a finder that also takes nChannelID.
                        FlexRayGroup group = FindFlexRayGroupBaseChannelGroupID(nChannelGroupID, nChannelID, bAssicateInstr);
                        if (group == null) { return; }
                        group.SaveFlexRayData(nBlockIndex, lPos, nPerChnCount, data, nBytesCount);
                    }
                    break;
				case (int)CHANNEL_STYLE.CAN_CHANNEL_STYLE:
					{
						CANGroup group = FindCANGroupBaseChannelGroupID(nChannelGroupID, nChannelID, bAssicateInstr);
						if (group == null) { return; }
						group.SaveCANData(nBlockIndex, lPos, nPerChnCount, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.RS422_CHANNEL_STYLE:
					{
                        RS422Group group = FindGroupBaseChannelGroupID<RS422Group>(nChannelGroupID, (int)CHANNEL_STYLE.RS422_CHANNEL_STYLE, bAssicateInstr);
						if (group == null) { return; }
						group.SaveRS422Data(nChannelID, nBlockIndex, lPos, nPerChnCount, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.MIC_CHANNEL_STYLE:
					{
						MICGroup group = FindGroupBaseChannelGroupID <MICGroup>(nChannelGroupID, (int)CHANNEL_STYLE.MIC_CHANNEL_STYLE, bAssicateInstr);
						if (group == null) { return; }
						// MIC and 1553 saves take only the position and bytes, not the block index
						// or channel.
						group.SaveMICSerialData(lPos, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.PCI1553_CHANNEL_STYLE:
					{
						PCI1553Group group = FindGroupBaseChannelGroupID <PCI1553Group>(nChannelGroupID, (int)CHANNEL_STYLE.PCI1553_CHANNEL_STYLE, bAssicateInstr);
						if (group == null) { return; }
						group.Save1553SerialData(lPos, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.IO_CHANNEL_STYLE:
					{
						IOGroup group = FindGroupBaseChannelGroupID <IOGroup>(nChannelGroupID, (int)GROUPSTYLE.IO, bAssicateInstr);
						if (group == null) { return; }
						group.SaveExtraIOData(nChannelID, nBlockIndex, lPos, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.EXTRA_PLUS_CHANNEL_STYLE:
					{
						PulseCounterGroup group = FindGroupBaseChannelGroupID <PulseCounterGroup>(nChannelGroupID, (int)CHANNEL_STYLE.EXTRA_PLUS_CHANNEL_STYLE, bAssicateInstr);
						if (group == null) { return; }
						group.SaveExtraCounterData(nMachineID, nBlockIndex, lPos, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.VIDEO_CHANNEL_STYLE:
					{
						VideoGroup group = FindGroupBaseChannelGroupID <VideoGroup>(nChannelGroupID, (int)CHANNEL_STYLE.VIDEO_CHANNEL_STYLE, bAssicateInstr);
						if (group == null) { return; }
						group.SaveVideoData(nChannelID, nBlockIndex, lPos, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.AUDIO_CHANNEL_STYLE:
					{
						AudioGroup group = FindGroupBaseChannelGroupID <AudioGroup>(nChannelGroupID, (int)GROUPSTYLE.AUDIO, bAssicateInstr);
						if (group == null) { return; }
						group.SaveAudioData(nChannelID, nBlockIndex, lPos, data, nBytesCount);
					}
					break;
				case (int)CHANNEL_STYLE.EXTRA_STAT_CHANNEL_STYLE:
					{
						OutStatGroup group = FindGroupBaseChannelGroupID <OutStatGroup>(nChannelGroupID, (int)CHANNEL_STYLE.EXTRA_STAT_CHANNEL_STYLE, bAssicateInstr);
						if (group != null)
						{
							group.SaveOutData(nBlockIndex, lPos, data, nBytesCount);
						}
					}
					break;
			}
		}

		public List<SampleData> ReadTeamStaticDataFromFile(List<ChannelGroup> lstGroup, int nBlockIndex, long nStart, int nCount)
		{
			List<SampleData> lstData = new List<SampleData>();
			for (int i = 0; i < lstGroup.Count; i++)
			{
				// Each requested group is checked for four kinds in turn, and every kind found
				// appends straight to lstData. Output follows request order, then rennelia, GPS,
				// counter and IO within each group; CAN and out-stat data are not read here.
				RenneliaGroup rennelia = FindGroup<RenneliaGroup>(lstGroup[i], (int)CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE);
				if (rennelia != null)
				{
					rennelia.ReadExtraRenneliaDataFromFile(nBlockIndex, nStart, nCount, lstData);
				}

				GPSGroup gps = FindGroup<GPSGroup>(lstGroup[i], (int)GROUPSTYLE.GPS);
				if (gps != null)
				{
					gps.ReadGPSDataFromFile(nBlockIndex, nStart, nCount, lstData);
				}

				PulseCounterGroup counter = FindGroup<PulseCounterGroup>(lstGroup[i], (int)CHANNEL_STYLE.EXTRA_PLUS_CHANNEL_STYLE);
				if (counter != null)
				{
					counter.ReadExtraCounterDataFromFile(nBlockIndex, nStart, nCount, lstData);
				}

				IOGroup io = FindGroup<IOGroup>(lstGroup[i], (int)GROUPSTYLE.IO);
				if (io != null)
				{
					io.ReadExtraIODataFromFile(nBlockIndex, nStart, nCount, lstData);
				}
			}

			return lstData;
		}

		public long GetOutDataTotalDataCount(ChannelGroup channelgroup)
		{
			// The first OutDataGroup with the same ID answers; 0 when none matches.
			for (int i = 0; i < m_Groups.Count; i++)
			{
				OutDataGroup outgroup = m_Groups[i] as OutDataGroup;
				if (outgroup == null) { continue; }
				if (outgroup.GetChannelGroupID() == channelgroup.GetChannelGroupID())
				{
					return outgroup.GetTotalDataCount();
				}
			}
			return 0;
		}

		public List<SampleData> ReadOutDataFromFile(List<ChannelGroup> groups, int nBlockIndex, long nStart, int nCount)
		{
			List<SampleData> lstData = new List<SampleData>();
			for (int i = 0; i < m_Groups.Count; i++)
			{
				OutDataGroup outgroup = m_Groups[i] as OutDataGroup;
				if (outgroup == null) { continue; }
				//只有通道组选中了，该数据才会送显
				bool bExist = false;
				// The selection check scans the requested groups linearly for each out-data group.
				for (int j = 0; j < groups.Count; j++)
				{
					if (groups[j].GetChannelGroupID() == outgroup.GetChannelGroupID())
					{
						bExist = true;
						break;
					}
				}
				if (bExist == false) { continue; }

				// Each selected group gets its own sample tagged with the out-data message ID and
				// style; one that reads zero samples is dropped.
				SampleData sample = new SampleData();

				sample.m_nChannelGroupID = outgroup.GetChannelGroupID();
				sample.SetStartPos(nStart);
				sample.SetPerChnCount(nCount);
				sample.m_nMessageID = (int)MESSAGEIDType.MESSAGEID_OUTDATAREADY;
				sample.m_nChannelStyle = (int)CHANNEL_STYLE.OUT_CHANNEL_STYLE;
				sample.m_nTrigBlockIndex = nBlockIndex;
				int ret = outgroup.ReadOutSampleDataFromFile(nBlockIndex, nStart, nCount, ref sample);
				sample.SetPerChnCount(ret);
				if (ret == 0) { continue; }
				lstData.Add(sample);
			}

			return lstData;
		}

		public List<SampleData> ReadOtherTypeDataFromeFile(int nIntantIndex, long nStart, int nCount)
		{
			List<SampleData> lstData = new List<SampleData>();

			// Result order is static kinds first, then ValrolorIO, then digital.
			List<SampleData> statdata = ReadStaticDataFromFile(nIntantIndex, nStart, nCount);
			lstData.AddRange(statdata);

			List<SampleData> moogiodata = ReadValrolorIODataFromFile(nIntantIndex, nStart, nCount);
			lstData.AddRange(moogiodata);

			List<SampleData> digital = ReadDigitalDataFromFile(nIntantIndex, nStart, nCount);
			lstData.AddRange(digital);

			return lstData;
		}

		private List<SampleData> ReadStaticDataFromFile(int nBlockIndex, long nStart, int nCount)
		{
			// One pass over m_Groups per kind keeps the result grouped by kind in the order
			// rennelia, GPS, CAN, counter, IO, out stat, whatever the order of m_Groups.
			List<SampleData> lstData = new List<SampleData>();
			for (int i = 0; i < m_Groups.Count; i++)
			{
				RenneliaGroup rennelia = m_Groups[i] as RenneliaGroup;
				if (rennelia != null)
				{
					rennelia.ReadExtraRenneliaDataFromFile(nBlockIndex, nStart, nCount, lstData);
				}
			}

			for (int i = 0; i < m_Groups.Count; i++)
			{
				GPSGroup gps = m_Groups[i] as GPSGroup;
				if (gps != null)
				{
					gps.ReadGPSDataFromFile(nBlockIndex, nStart, nCount, lstData);
				}
			}

			for (int i = 0; i < m_Groups.Count; i++)
			{
				CANGroup can = m_Groups[i] as CANGroup;
				if (can != null)
				{
					can.ReadCANDataFromFile(nBlockIndex, nStart, nCount, lstData);
				}
			}

			for (int i = 0; i < m_Groups.Count; i++)
			{
				PulseCounterGroup counter = m_Groups[i] as PulseCounterGroup;
				if (counter != null)
				{
					counter.ReadExtraCounterDataFromFile(nBlockIndex, nStart, nCount, lstData);
				}
			}

			for (int i = 0; i < m_Groups.Count; i++)
			{
				IOGroup io = m_Groups[i] as IOGroup;
				if (io != null)
				{
					io.ReadExtraIODataFromFile(nBlockIndex, nStart, nCount, lstData);
				}
			}

			for (int i = 0; i < m_Groups.Count; i++)
			{
				OutStatGroup outStatGroup = m_Groups[i] as OutStatGroup;
				if (outStatGroup != null)
				{
					outStatGroup.ReadOutDataFromFile(nBlockIndex, nStart, nCount, lstData);
				}
			}

			return lstData;
		}
		private List<SampleData> ReadValrolorIODataFromFile(int nBlockIndex, long nStart, int nCount)
		{
			List<SampleData> lstData = new List<SampleData>();
			for (int i = 0; i < m_Groups.Count; i++)
			{
				ValrolorIOGroup moogio = m_Groups[i] as ValrolorIOGroup;
				if (moogio != null)
				{
					SampleData sample = new SampleData();
					sample.m_nChannelGroupID = moogio.GetChannelGroupID();
					sample.SetStartPos(nStart);
					sample.SetPerChnCount(nCount);
					sample.m_nMessageID = (int)MESSAGEIDType.MESSAGEID_MOOGIODATAREADY;
					sample.m_nChannelStyle = (int)CHANNEL_STYLE.VALROLOR_IO_STYLE;
					sample.m_nTrigBlockIndex = nBlockIndex;

					// The requested count is replaced by what was read; a group that read nothing
					// is left out.
					int nretValue = moogio.ReadValrolorIOSampleDataFromFile(nBlockIndex, nStart, nCount, ref sample);
					sample.SetPerChnCount(nretValue);
					if (nretValue == 0) { continue; }
					lstData.Add(sample);
				}
			}
			return lstData;

		}
		private List<SampleData> ReadDigitalDataFromFile(int nBlockIndex, long nStart, int nCount)
		{
			List<SampleData> lstData = new List<SampleData>();
			for (int i = 0; i < m_Groups.Count; i++)
			{
				DigitalGroup digit = m_Groups[i] as DigitalGroup;
				if (digit != null)
				{
					// Digital samples are built like the ValrolorIO ones, under the digital
					// message ID and channel style, and a group that reads nothing is left out.
					SampleData sample = new SampleData();
					sample.SetStartPos(nStart);
					sample.SetPerChnCount(nCount);
					sample.m_nMessageID = (int)MESSAGEIDType.MESSAGEID_DIGITDATAREADY;
					sample.m_nChannelStyle = (int)CHANNEL_STYLE.DIGITAL_CHANNEL_STYLE;
					sample.m_nTrigBlockIndex = nBlockIndex;

					int nretValue = digit.ReadDigitalSampleDataFromFile(nBlockIndex, nStart, nCount, ref sample);
					sample.SetPerChnCount(nretValue);
					if (nretValue == 0) { continue; }
					lstData.Add(sample);
				}
			}
			return lstData;
		}

		public Dictionary<int, int> GetGroupIDDicBufferIndex()
		{
			// Rebuilds the table from scratch from Groups, keeping only valid time groups.
			m_BufferIndex.Clear();

			for (int i = 0; i < Groups.Count; i++)
			{
				TimeGroup time = Groups[i] as TimeGroup;
				if (time != null && time.IsValid())
				{
					m_BufferIndex[time.GetChannelGroupID()] = 0;
				}
			}

			// Ranks follow ascending channel group ID, not list order: IDs 7, 3 and 12 get ranks
			// 1, 0 and 2. Duplicate IDs collapse to one entry.
			List<int> idlst = m_BufferIndex.Keys.ToList();
			idlst.Sort();

			for (int i = 0; i < idlst.Count; i++)
			{
				m_BufferIndex[idlst[i]] = i;
			}

			// Returns the field itself, not a copy, so a caller's changes affect later offset
			// lookups.
			return m_BufferIndex;
		}

        /// <summary>
        /// 当分析模块内部的数据状况发生改变后，需要将这个文件数据模块的数据在之前基础上进行计算
        /// </summary>
        public void CalProcessData()
        {
            // Only HardWareGroup entries are recalculated; other group kinds are skipped.
            for (int i = 0; i < m_Groups.Count; i++)
            {
            	HardWareGroup hardGroup = m_Groups[i] as HardWareGroup;
                if(hardGroup==null){continue;}
                hardGroup.CalProcessData();
            }
        }

        /// <summary>
        /// 当计算结果发生了变化后，需要显式调用，之前绑定的事件通知才会生效.
        /// </summary>
        public void FireAllAlgDataChangeEvent()
        {
			// Raises the events group by group in m_Groups order, skipping non-hardware groups.
			for (int i = 0; i < m_Groups.Count; i++)
			{
				HardWareGroup hardGroup = m_Groups[i] as HardWareGroup;
		        if(hardGroup==null){continue;}
		        hardGroup.FireAllAlgDataChangeEvent();
			}            
        }

		public List<Channel_Key_Value> GetAllGroupFileInfo(GroupChannelManage manage)
		{
			List<Channel_Key_Value> list = new List<Channel_Key_Value>();
			// Each channel group can add at most one analog, one GPS and one CAN entry plus one
			// entry per rennelia algorithm. An entry is added only when the group reports the kind
			// and a matching analysis group exists.
			for (int i = 0; i < manage.GetAllChannelGroup().Count; i++)
			{
				ChannelGroup cgroup = manage.GetAllChannelGroup()[i];
				if (cgroup.IsExistAnalog())
				{
					TimeGroup tgroup = FindGroup<TimeGroup>(cgroup, (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE);
					if (tgroup != null)
					{
						Channel_Key_Value kv = new Channel_Key_Value(null);
						kv.m_nChannelStyle = (int)CHANNEL_STYLE.ANALOG_CHANNEL_STYLE;
						kv.m_nChannelGroupID = cgroup.GetChannelGroupID();
						kv.m_strIP = cgroup.GetMachineIP();
						// m_bStatus receives the file header size, as in every entry kind below.
						kv.m_bStatus = tgroup.GetFileHeadSize();
						kv.m_strPath = tgroup.GetDataFilePath();
						list.Add(kv);
					}
				}
				if (cgroup.IsExistExtraRennelia())
				{
					RenneliaGroup rennelia = FindGroup<RenneliaGroup>(cgroup, (int)CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE);
					if (rennelia != null)
					{
						// One entry is produced per extra rennelia algorithm, so a group can
						// contribute several files.
						List<ExtraRenneliaAlg> algs = rennelia.FindAllExtraRenneliaAlg();
						for (int j = 0; j < algs.Count; j++)
						{
							Channel_Key_Value kv2 = new Channel_Key_Value(null);
							kv2.m_nChannelStyle = (int)CHANNEL_STYLE.EXTRA_RENNELIA_CHANNEL_STYLE;
							kv2.m_nChannelGroupID = cgroup.GetChannelGroupID();
							kv2.m_strIP = cgroup.GetMachineIP();
							kv2.m_bStatus = algs[j].GetFileHeadSize();
							kv2.m_strPath = algs[j].GetFilePath();
							list.Add(kv2);
						}
					}
				}
				if (cgroup.IsExistGPS())
				{
					GPSGroup gps = FindGroup<GPSGroup>(cgroup, (int)GROUPSTYLE.GPS);
					if (gps != null)
					{
						GPSAlgorithm alg = gps.FindGPSAlgorithm();
						// A GPS group without an algorithm adds no entry.
						if (alg != null)
						{
							Channel_Key_Value kv3 = new Channel_Key_Value(null);
							kv3.m_nChannelStyle = (int)CHANNEL_STYLE.GPS_CHANNEL_STYLE;
							kv3.m_nChannelGroupID = cgroup.GetChannelGroupID();
							kv3.m_strIP = cgroup.GetMachineIP();
							kv3.m_bStatus = alg.GetFileHeadSize();
							kv3.m_strPath = alg.GetFilePath();
							list.Add(kv3);
						}
					}
				}
				if (cgroup.IsExistCAN())
				{
					// CAN is found by the CAN group code, not a CHANNEL_STYLE value.
					CANGroup can = FindGroup<CANGroup>(cgroup, (int)GROUPSTYLE.CAN);
					if (can != null)
					{
						Channel_Key_Value kv4 = new Channel_Key_Value(null);
						kv4.m_nChannelStyle = (int)CHANNEL_STYLE.CAN_CHANNEL_STYLE;
						kv4.m_nChannelGroupID = cgroup.GetChannelGroupID();
						kv4.m_strIP = cgroup.GetMachineIP();
						kv4.m_bStatus = can.GetFileHeadSize();
						kv4.m_strPath = can.GetFilePath();
						list.Add(kv4);
					}
				}
			}
			return list;
		}
	}
}
