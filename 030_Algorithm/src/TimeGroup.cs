using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

using ObdeVio;
using Channel;

namespace Algorithm
{
    /// <summary>
    /// Team 0 stores the group's file channels in the layout set by m_nFileFirstID,
    /// m_nFileChannelCount and the jump and extra-speed flags; any other team stores only its own
    /// algorithms, ordered by channel ID, in a file named with a _Team suffix.
    /// </summary>
    public class TimeGroup : HardWareGroup
    {
        /// <summary>
        /// XML element names written by SaveGroup and read back by LoadGroup, one per stored field.
        /// XML_MULTIFRAEQSAVE carries m_bSupportMultiFreqChnStore, the configured capability, not
        /// m_bMultiFreqStore, which is recomputed when the file opens.
        /// </summary>
        protected const string XML_FILECHANNELFIRST = "FileFirstID";
        protected const string XML_FILECHANNELCOUNT = "FileChannelCount";
        public const string XML_FILENAME = "FileName";
        public const string XML_FILESUFFIX = "FileSuffix";
        protected const string XML_EXISTEXTRASPEEDASCHN = "ExistExtraSpeedAsChn";
        protected const string XML_FIRSTSPEEDASCHNID = "FirstSpeedAsChnID";
        protected const string XML_SECONDSPEEDASCHNID = "SecondSpeedAsChnID";
        protected const string XML_JUMPCHN = "JumpChn";
        protected const string XML_MULTIFRAEQSAVE = "MultiFreqStore";
        protected const string XML_SplitSingleData = "SplitSingleData";
        /// <summary>
        /// When true, team 0 columns are numbered by counting used channels in ascending channel-ID
        /// order instead of subtracting m_nFileFirstID from the channel ID; see
        /// GetIndexFromChannelID.
        /// </summary>
        protected bool m_bJumpChn; //是否存在跳通道

        /// <summary>
        /// When true, the two channel IDs below map to the last two team 0 columns instead of the
        /// normal numbering; InitHardGroup sets all three from the channel group, and they are
        /// saved to XML.
        /// </summary>
        protected bool m_bExistExtraSpeedAsChn = false; //是否存在额外转速当成通道的选项
        protected int m_nFirstExtraSpeedAsChnID; //1号增量式转速当作的通道ID
        protected int m_nSecondExtraSpeedAsChnID; //2号增量式转速当作的通道ID

        /// <summary>
        /// Subtracted from a channel ID to get its team 0 column when m_bJumpChn is false; for
        /// example first ID 16 and channel 19 give column 3.
        /// </summary>
        protected int m_nFileFirstID; //文件通道起始ID
        /// <summary>
        /// Number of columns in a team 0 record, counting columns that have no algorithm; it sizes
        /// the record (GetOneDataBytes), the team 0 header count and every per-column loop over
        /// team 0.
        /// </summary>
        protected int m_nFileChannelCount; //文件通道数量

        /// <summary>
        /// Set to the channel group ID plus one in InitHardGroup and ChangeChannelGroupID;
        /// OpenOrCreateSingleFile uses it as the prefix of the team 0 file and as the stem of the
        /// other teams' file names.
        /// </summary>
        protected string m_strFileName; //文件名字
        /// <summary>
        /// Set to ".tm" by InitHardGroup and passed to every OpenFile call, including those for the
        /// temporary files of the delete and intercept operations.
        /// </summary>
        protected string m_strFileSuffix; //文件名后缀

        /// <summary>
        /// Scratch float buffer handed to DataProcessInfo.lstTmpBuffer by every Pick method; this
        /// class only replaces it with a larger array when a call needs more points than it holds,
        /// except that StopSample resets it to an empty array.
        /// </summary>
        protected float[] m_fltBuffer;
        /// <summary>
        /// Parser for multi-frequency blocks: PrepareSample initialises it with the save byte width
        /// and the valid channel list, PickMultiFreqOwnData feeds raw bytes into it, and the two
        /// Pick...ChnData helpers read one channel's points back by channel ID.
        /// </summary>
        protected ParseMultiFreqData m_ParseMultiFreqData; //多频率通道解析数据
        /// <summary>
        /// Capability taken from the channel group or from XML; OpenOrCreateSingleFile switches on
        /// multi-frequency storage only when this is true, storage is not split and team 0 has a
        /// valid channel with a rate value above 1.
        /// </summary>
        protected bool m_bSupportMultiFreqChnStore; //是否支持多频率通道存储
        /// <summary>
        /// True once OpenOrCreateSingleFile has set up the team 0 operator for multi-frequency
        /// storage. It then changes how team 0 is read, how its header counts channels, how its
        /// length is computed and how signals get their read index. Nothing in this class sets it
        /// back to false.
        /// </summary>
        protected bool m_bMultiFreqStore; //是否存的为多频率
        /// <summary>
        /// Data operator per team ID. The constructor seeds team 0, CreateDataOperator brings the
        /// key set in line with the current team list, and GetDataOperator adds a missing team on
        /// demand, so that call with its default argument never returns null.
        /// </summary>
        protected Dictionary<int, SourceDataOperator> m_TeamOperator = new Dictionary<int, SourceDataOperator>();

        /// <summary>
        /// Split storage mode: when true no data file is opened, no header is written or read,
        /// InitAllSignalDataOperator leaves the signals unbound and GetTeamMaxDataCountBaseFile
        /// reports no data.
        /// </summary>
        protected bool m_bSplitToSingleData;
        /// <summary>
        /// Bytes per stored value from the channel group; it is the stride for multi-frequency
        /// parsing, the per-second size estimate and the repair interleave in PickMultiFreqChnData,
        /// while the other paths use the inherited m_nDataByteSize.
        /// </summary>
        protected int m_nSaveBytes;
        /// <summary>
        /// Cleared by ReadSingleFileHeader when an existing file's header is laid out differently
        /// from the one this class would write, so WriteSingleFileHeader then leaves that header
        /// alone; nothing in this class sets it back to true.
        /// </summary>
        protected bool m_bWriteHead = true;

        /// <summary>
        /// Interleaved output of one resample chunk, shared by all ResampleTask threads;
        /// PickResampleData reuses it while it is large enough, and ResampleData sets it to null
        /// when the pass ends or fails.
        /// </summary>
        byte[] m_resamplebuffer;

        /// <summary>
        /// Points per channel produced by the current resample chunk; PickResampleData resets it to
        /// 0 and ResampleTask sets it. If it is still 0 after all tasks finish, the chunk counts as
        /// failed.
        /// </summary>
        int m_nResampleCount = 0;
        /// <summary>
        /// Set once a non-rennelia column has produced the common resample count; rennelia tasks wait on
        /// it.
        /// </summary>
        Boolean m_bGetCount = false;
        /// <summary>
        /// Written by ResampleData before any chunk is queued, so every task of one pass reads the
        /// same value.
        /// </summary>
        private double m_dbReSampleCoief;

        /// <summary>
        /// Starts with a team 0 operator and all optional storage modes off; the real configuration
        /// arrives later through InitHardGroup, LoadGroup or Clone.
        /// </summary>
        public TimeGroup()
            : base()
        {
            m_TeamOperator[0] = new SourceDataOperator();
            m_GroupType = 0;
            m_bJumpChn = false;
            m_bExistExtraSpeedAsChn = false;
            // An empty array rather than null, because the Pick methods read m_fltBuffer.Length
            // before deciding whether to grow it.
            m_fltBuffer = new float[0];
            m_ParseMultiFreqData = new ParseMultiFreqData();
        }

        /// <summary>
        /// Writes the base group's elements first, then one child element per stored field;
        /// LoadGroup reads the same names, so a new field has to be added in both places.
        /// </summary>
        public override void SaveGroup(XmlElement node)
        {
            base.SaveGroup(node);

            ExtFun.AddChild(node, XML_FILECHANNELFIRST, m_nFileFirstID);
            ExtFun.AddChild(node, XML_FILECHANNELCOUNT, m_nFileChannelCount);
            ExtFun.AddChild(node, XML_FILENAME, m_strFileName);
            ExtFun.AddChild(node, XML_FILESUFFIX, m_strFileSuffix);
            ExtFun.AddChild(node, XML_EXISTEXTRASPEEDASCHN, m_bExistExtraSpeedAsChn);
            ExtFun.AddChild(node, XML_FIRSTSPEEDASCHNID, m_nFirstExtraSpeedAsChnID);
            ExtFun.AddChild(node, XML_SECONDSPEEDASCHNID, m_nSecondExtraSpeedAsChnID);
            ExtFun.AddChild(node, XML_JUMPCHN, m_bJumpChn);
            ExtFun.AddChild(node, XML_MULTIFRAEQSAVE, m_bSupportMultiFreqChnStore);
            ExtFun.AddChild(node, XML_SplitSingleData, m_bSplitToSingleData);
        }

        //XML
        public override void LoadGroup(XmlNode node, string strDirectory, bool bNew, bool bOnLine)
        {
            // The base load runs first. The team list below is taken from the time signals of the
            // group's algorithms, so it sees them as the base leaves them.
            base.LoadGroup(node, strDirectory, bNew, bOnLine);

            ExtFun.GetValue(node, XML_FILECHANNELFIRST, ref m_nFileFirstID);
            ExtFun.GetValue(node, XML_FILECHANNELCOUNT, ref m_nFileChannelCount);

            ExtFun.GetValue(node, XML_FILENAME, ref m_strFileName);
            ExtFun.GetValue(node, XML_FILESUFFIX, ref m_strFileSuffix);
            ExtFun.GetValue(node, XML_EXISTEXTRASPEEDASCHN, ref m_bExistExtraSpeedAsChn);
            ExtFun.GetValue(node, XML_FIRSTSPEEDASCHNID, ref m_nFirstExtraSpeedAsChnID);
            ExtFun.GetValue(node, XML_SECONDSPEEDASCHNID, ref m_nSecondExtraSpeedAsChnID);
            ExtFun.GetValue(node, XML_JUMPCHN, ref m_bJumpChn);
            ExtFun.GetValue(node, XML_MULTIFRAEQSAVE, ref m_bSupportMultiFreqChnStore);
            ExtFun.GetValue(node, XML_SplitSingleData, ref m_bSplitToSingleData);

            // Order matters: operators must exist before the files open, and the files must open
            // before the signals are bound, because OpenOrCreateSingleFile sets m_bMultiFreqStore
            // and InitAllSignalDataOperator reads it to choose each signal's read index.
            List<int> lstTeamCount = GetTeamCount();
            CreateDataOperator(lstTeamCount);
            OpenOrCreateFile(bNew,strDirectory);
            InitAllSignalDataOperator();
        }

        //clone
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The base clone creates the copy. The fields that decide file layout are then copied,
            // so the clone opens its own files under strDirectory with the same names and column
            // layout.
            Group clonegroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);

            TimeGroup desgroup = clonegroup as TimeGroup;
            if (null != desgroup)
            {
                desgroup.m_nFileFirstID = m_nFileFirstID;
                desgroup.m_nFileChannelCount = m_nFileChannelCount;
                desgroup.m_strFileName = m_strFileName;
                desgroup.m_strFileSuffix = m_strFileSuffix;
                desgroup.m_bSupportMultiFreqChnStore = m_bSupportMultiFreqChnStore;
                desgroup.m_bJumpChn = m_bJumpChn;
                desgroup.m_bExistExtraSpeedAsChn = m_bExistExtraSpeedAsChn;
                desgroup.m_nFirstExtraSpeedAsChnID = m_nFirstExtraSpeedAsChnID;
                desgroup.m_nSecondExtraSpeedAsChnID = m_nSecondExtraSpeedAsChnID;
                // The team list comes from this group's algorithms, not the clone's, and sizes the
                // clone's operators before the clone opens its files.
                List<int> lstTeamCount = GetTeamCount();
                desgroup.CreateDataOperator(lstTeamCount);
                desgroup.OpenOrCreateFile(bNew, strDirectory);
                desgroup.InitAllSignalDataOperator();
            }

            return clonegroup;
        }

        public override void PrepareSample(Sample_Info sampleinfo)
        {
            // The multi-frequency parser is set up again at every start, from the current team 0
            // channel list and m_nSaveBytes.
            if (m_bSupportMultiFreqChnStore)
            {
                int validChnCount;
                int[] channelIDs;
                int[] validChnSampleRate;

                GetMultiFreqChnInfo(out validChnCount, out channelIDs, out validChnSampleRate);
                m_ParseMultiFreqData.Init(m_nSaveBytes, validChnCount, channelIDs, validChnSampleRate);
            }

            // The files belong to the group returned by GetSaveDataGroup, which may be another
            // group; when that is not a TimeGroup, no file is opened or closed here.
            TimeGroup desgroup = GetSaveDataGroup() as TimeGroup;

            if (null != desgroup)
            {
                foreach (var item in desgroup.m_TeamOperator)
                {
                    // Normal sampling maps each file for fast writes, switching to buffered use
                    // first when data is being recalculated. High-speed sampling closes the files
                    // instead, and StopSample reopens them when m_IsHighSpeedSample is set.
                    if (false == sampleinfo.m_IsHighSpeedSample)
                    {
                        if (sampleinfo.m_IsReCalData)
                        {
                            item.Value.SetUseBuffer(true);
                        }

                        item.Value.OpenFastSaveData(sampleinfo.m_NumberOfBytesToMap);
                    }
                    else
                    {
                        item.Value.CloseFile();
                    }
                }
            }
            // The signals are rebound after the operators are prepared and before the base starts,
            // so each signal writes and reads through the current operator and column.
            InitAllSignalDataOperator();
            base.PrepareSample(sampleinfo);
        }
        /// <summary>
        /// Ends sampling: drops the scratch buffer, restores files closed for high-speed sampling,
        /// rewrites the headers with flag 1 and finalises each operator before the base stops.
        /// </summary>
        public override void StopSample()
        {
            m_fltBuffer = new float[0];

            TimeGroup desgroup = GetSaveDataGroup() as TimeGroup;
            if (null != desgroup)
            {
                if (m_IsHighSpeedSample)
                {
                    // High-speed sampling closed the save group's files in PrepareSample, so they
                    // are reopened without being recreated before the header is written.
                    desgroup.OpenOrCreateFile(false, desgroup.m_GroupDir);
                }
                // Passes flag 1, whereas a newly created file gets its header with flag 0 in
                // OpenOrCreateSingleFile.
                desgroup.SaveFileHeader(1);

                // This loop walks this group's own operators, not the save group's; each one
                // leaves buffered mode, fixes its file length and flushes.
                foreach (var item in m_TeamOperator)
                {
                    item.Value.SetUseBuffer(false);
                    item.Value.ModifyFileLength();
                    item.Value.Flush();
                }
            }
            base.StopSample();
        }

        //获取文件操作类数量
        public override int GetFileOperatorCount()
        {
            // Reports one file operator for the group, whatever number of team files
            // m_TeamOperator holds.
            return 1;
        }

        /// <summary>
        /// Writes one header per team file, each sized by that team's channel count; it is skipped
        /// online, where OpenOrCreateFile opens no files. The flag is passed on unchanged.
        /// </summary>
        public override void SaveFileHeader(int bCorectSaveFlag)
        {
            if (m_IsOnLine)
            {
                return;
            }

            int fileChannelCount;
            foreach (var item in m_TeamOperator)
            {
                fileChannelCount = GetTeamChannelCount(item.Key);
                WriteSingleFileHeader(fileChannelCount, item.Key, GetDataOperator(item.Key), bCorectSaveFlag);
            }
        }

        //改变组ID
        public override bool ChangeChannelGroupID(int nOldChannelGroupID, string strIP, int nNewChannelGroupID, string strNewIP)  
        {
            // Keeps the file name tied to the group: whatever group ID the base call leaves in
            // m_nChannelGroupID, plus one, as in InitHardGroup; ID 4 gives "5".
            bool bChange = base.ChangeChannelGroupID(nOldChannelGroupID, strIP, nNewChannelGroupID, strNewIP);
            m_strFileName = (m_nChannelGroupID + 1).ToString();
            
            return bChange;
        }

        /// <summary>
        /// Deletes each team's file before the base removes its own files.
        /// </summary>
        protected override void DelAllFile()
        {
            foreach (var item in m_TeamOperator)
            {
                item.Value.DelFile();
            }

            base.DelAllFile();
        }

        /// <summary>
        /// Closes each team's file before the base closes its own.
        /// </summary>
        public override void CloseAllFile()
        {
            foreach (var item in m_TeamOperator)
            {
                item.Value.CloseFile();
            }

            base.CloseAllFile();
        }

        //设置通道数
        public override void InitHardGroup(ChannelGroup channelgroup)
        {
            // Configures the group from a hardware channel group and then creates its files.
            base.InitHardGroup(channelgroup);
            int firstExtraSpeedAsChnID;
            int secondExtraSpeedAsChnID;
            // The extra speed IDs are taken only when the channel group reports them online;
            // otherwise the old IDs stay but the flag turns off, so GetIndexFromChannelID ignores
            // them.
            if (channelgroup.IsExistExtraAsChnOnLine(out firstExtraSpeedAsChnID, out secondExtraSpeedAsChnID))
            {
                m_nFirstExtraSpeedAsChnID = firstExtraSpeedAsChnID;
                m_nSecondExtraSpeedAsChnID = secondExtraSpeedAsChnID;
                m_bExistExtraSpeedAsChn = true;
            }
            else
            {
                m_bExistExtraSpeedAsChn = false;
            }
            m_nSaveBytes = channelgroup.GetSaveBytes();
            m_bSupportMultiFreqChnStore = channelgroup.IsSupportMultFreqStore();
            m_bJumpChn = channelgroup.IsJumpChn();
            m_nFileFirstID = channelgroup.GetChannelFirst();
            m_nFileChannelCount = channelgroup.GetChannelNumber();

            // Group ID 0 therefore uses the file prefix "1" with the suffix ".tm".
            m_strFileName = (m_nChannelGroupID + 1).ToString();
            m_strFileSuffix = ".tm";
           
            // Here the team list comes from the channel group rather than from the algorithms, and
            // the files are created fresh (bCreateFile true) in m_GroupDir.
            List<int> lstTeamCount = channelgroup.GetTeamCount();
            CreateDataOperator(lstTeamCount);

            OpenOrCreateFile(true,m_GroupDir);
        }

        /// <summary>
        /// Estimates the bytes written per second over all team files: the sample data, plus a term
        /// of 4 bytes per channel at the rate hardSampleFreq / jumpcount.
        /// </summary>
        public override long GetOneSecondNeedSaveBytes()
        {
            List<int> lstTeamCount = GetTeamCount();
            long totalSaveBytes = 0;

            for (int i = 0; i < lstTeamCount.Count; ++i)
            {
                int teamId = lstTeamCount[i];
                List<TimeAlgorithm> teamAlgorithms = GetTeamAlgorithm(teamId);
                float hardSampleFreq = GetHardSampleFreq(teamId);
                bool bContinueSample = true;

                // Continuous mode is read from the first signal of the first algorithm in the
                // team; an empty team counts as continuous.
                if (teamAlgorithms.Count > 0 && teamAlgorithms[0].DesSignals.Count > 0)
                {
                    bContinueSample = teamAlgorithms[0].DesSignals[0].IsContinueSampleMode();
                }

                // PickupJumpData supplies the divisor for the extra term (hardSampleFreq /
                // jumpcount) * 4 * channels; at 1000 Hz with a divisor of 10 and 8 channels that
                // adds 100 * 4 * 8 = 3200 bytes.
                int jumpcount = PickupJumpData.CalJumpCount(hardSampleFreq, bContinueSample);
                //多频率通道存储场合
                if (0 == teamId)
                {
                    // Team 0 counts its configured file channels unless the multi-frequency info
                    // below replaces that with the valid channel count.
                    int fileChannelCount = m_nFileChannelCount;
                    if (m_bSupportMultiFreqChnStore)
                    {
                        int validChnCount;
                        int[] channelIDs;
                        int[] validChnSampleRate;
                        //根据每个通道的采样频率分别计算每秒钟的的数据存储量
                        if (GetMultiFreqChnInfo(out validChnCount, out channelIDs, out validChnSampleRate))
                        {
                            fileChannelCount = validChnCount;
                            // Each valid channel adds m_nSaveBytes times the hardware rate divided
                            // by its rate value; with 4 bytes at 1000 Hz and rate values 1, 2 and
                            // 4 that is 4000 + 2000 + 1000 = 7000 bytes.
                            for (int j = 0; j < validChnCount; j++)
                            {
                                totalSaveBytes += (int)(m_nSaveBytes * (hardSampleFreq / validChnSampleRate[j]));                               
                            }
                        }
                        else
                        {
                            // No valid channel has a rate value above 1, so every file channel is
                            // counted at the full hardware rate, for example 8 * 4 * 1000 = 32000
                            // bytes.
                            totalSaveBytes += (int)(m_nFileChannelCount * m_nSaveBytes * hardSampleFreq);
                        }
                    }
                    else
                    {
                        totalSaveBytes += (int)(m_nFileChannelCount * m_nSaveBytes * hardSampleFreq);
                    }

                    totalSaveBytes += (int)(hardSampleFreq / jumpcount) * 4 * fileChannelCount;
                }
                else
                {
                    // Other teams store one column per algorithm at the full hardware rate.
                    totalSaveBytes += (int)(teamAlgorithms.Count * m_nSaveBytes * hardSampleFreq);
                    totalSaveBytes += (int)(hardSampleFreq / jumpcount) * 4 * teamAlgorithms.Count;
                }
            }
            
            return totalSaveBytes;
        }

        //创建通道
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm retAlgorith = null;
            TimeAlgorithm.TimeAlgorithmType enumType = (TimeAlgorithm.TimeAlgorithmType)t;

            switch (enumType)
            {
                case TimeAlgorithm.TimeAlgorithmType.Analysis_Time_Algorithm:
                    {
                        retAlgorith = CreateTimeAlgorithm(0, 0, 0);
                    }
                    break;
                default:
                    break;
            }
            return retAlgorith;
        }

        //能否显示
        public override bool IsValid()
        {
            // The group can be shown only when a team 0 record has a nonzero size and at least one
            // time signal has a measure type other than 8; a group with no time signals counts as
            // all 8 and is invalid.
            int nBytesToSample = GetOneDataBytes();
            if (nBytesToSample <= 0 || true==IsAllAlgSignalSource())
            {
                return false;
            }

            return true;
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }

        //强制通知事件
        public override void FireAllAlgDataChangeEvent()
        {
            // Fires the data-change event team by team, so an algorithm whose signals belong to
            // several teams is fired once for each of them.
            List<int> lstTeamCount = GetTeamCount();
            for (int t = 0; t < lstTeamCount.Count; t++)
            {
                List<TimeAlgorithm> lstTimeAlgorithm = GetTeamAlgorithm(lstTeamCount[t]);
                for (int i = 0; i < lstTimeAlgorithm.Count; i++)
                {
                    lstTimeAlgorithm[i].m_DataProcess.FireAllDataChangeEvent();
                }
            }
        }

        public override int ReadSampleDataFromFile
            (int teamID, int nBytesOffset, int nInstantIndex, long nStart, int nCount, ref SampleData sampledata)
        { 
            // Reads nCount points of one team's file into sampledata.m_SampleData, starting at
            // point nStart of instant block nInstantIndex; nothing is read online and 0 comes
            // back.
            if (m_IsOnLine)
            {
                return 0;
            }
            int nReadCount=0;
            int fileChannelCount = GetTeamChannelCount(teamID);
            // Team 0 in multi-frequency storage uses the multi-frequency read with the team's
            // channel count; every other case uses the plain record read with -1 as the channel
            // argument, like the other whole-record reads in this class.
            if (m_bMultiFreqStore && 0==teamID)
            {
                nReadCount=GetDataOperator(teamID).ReadMultiFreqSerialDataAsSameFreq
                (fileChannelCount, nInstantIndex, nStart, nCount, ref sampledata.m_SampleData,nBytesOffset);
            }
            else
            {
                nReadCount = GetDataOperator(teamID).ReadSerialData
                (-1, nInstantIndex, nStart, nCount, ref sampledata.m_SampleData, nBytesOffset);
            }
            return nReadCount;
        }

        public int ReadAllData(out List<string> lstSignalName, out List<float[]> desData,out double[] xData)
        {
            // Loads the whole team 0 file as converted values: one name "name[unit]" and one float
            // array per signal whose status is on, plus a time axis in seconds built from the
            // stored sections. Returns the point count, or 0 with empty outputs when the file
            // holds nothing.
            lstSignalName = new List<string>();
            desData = new List<float[]>();
            xData = new double[0];

            byte[] readSourceData;
            List<DATAPOS> lstDataPos;
            int count = GetDataOperator(0).ReadAllData(out readSourceData, out lstDataPos);
            if (0 == count)
            {
                return 0;
            }

            // Defaults to 1000 Hz when no signal is on; otherwise the rate of the last signal that
            // is on sets the whole time axis.
            double hardSampleFreq=1000;
            List<TimeSignal> lstSignal = new List<TimeSignal>();
            List<TimeAlgorithm> lstAlg = GetTeamAlgorithm(0);

            for (int i = 0; i < lstAlg.Count; ++i )
            {
                TimeSignal desTimeSignal=lstAlg[i].GetDesTimeSignal();
                if (desTimeSignal.IsSignalStatusON())
                {
                    hardSampleFreq = desTimeSignal.GetSampleFreq();
                    lstSignalName.Add(desTimeSignal.GetName()+"["+ desTimeSignal.GetUnit()+"]");
                    lstSignal.Add(desTimeSignal);
                    desData.Add(new float[count]);
                } 
            }

            xData = new double[count];
            int j = 0;
            // Each point's time is its absolute position over the rate, so gaps between sections
            // stay visible; sections (position 0, 3 points) and (position 10, 2 points) at 1000 Hz
            // with count 5 give 0, 0.001, 0.002, 0.010 and 0.011 s.
            for (int i = 0; i < lstDataPos.Count; i++)
            {
                for (int k = 0; k < lstDataPos[i].nPerDataCount; k++)
                {
                    xData[j] = (lstDataPos[i].nTotalDataPos + k)/hardSampleFreq;
                    ++j;
                    // Filling stops once count points are placed, even if the sections describe
                    // more, and the outer loop below stops too.
                    if (j >= count)
                    {
                        break;
                    }
                }

                if (j >= count)
                {
                    break;
                }
            }

            double[] matrix = null; 
            // Converts count records of m_nFileChannelCount values into one record-major matrix,
            // so channel c at point j sits at matrix[m_nFileChannelCount * j + c].
            ProcessStoreData.PickSampleRateData(m_nInstrumentType, m_nSaveType,
                (count * m_nFileChannelCount), 1, readSourceData, ref matrix); 
            double[] singleChnMatrix=new double[count];
            for(int i=0;i<lstSignal.Count;++i)
            {
                // Each signal's column is its m_nFileReadIndex as set by
                // InitAllSignalDataOperator; with 8 columns and read index 2, point 3 comes from
                // matrix[26].
                int channelIndex=lstSignal[i].m_nFileReadIndex;
                for (int j2 = 0; j2 < count; j2++)
                {
                    singleChnMatrix[j2] = matrix[m_nFileChannelCount * j2 + channelIndex];
                }
               
                // The same singleChnMatrix array is refilled for every signal and passed to
                // ProcessData together with that signal's desData array.
                lstSignal[i].ProcessData(singleChnMatrix, desData[i], 0, null, count, true,null); 
            } 

            return count;
        }
        public List<SampleData> ReadMultiTeamDataFromFile(int nInstantIndex, long nStart, int nCount)
        {
            // Reads one block of nCount points for each team other than 0 into its own SampleData,
            // tagged with the team ID as machine ID; teams whose read returns 0 are left out.
            List<SampleData> lstSampleData = new List<SampleData>();
            List<int> teamIDs = GetTeamCount();

            if (0==teamIDs.Count)
            {
                return lstSampleData;
            }

            for (int i = 0; i < teamIDs.Count; i++)
            {
                if (teamIDs[i] == 0)
                {
                    continue;
                }

                SampleData oneTeamSampleData = new SampleData();
                oneTeamSampleData.SetStartPos(nStart);
                oneTeamSampleData.SetPerChnCount(nCount);
                oneTeamSampleData.m_nMessageID = (int)SampleData.MessageID.LVM_SAMPLEDATA;
                oneTeamSampleData.m_nChannelStyle = (int)Define.HardChannelData.ChannelStyle.ChannelStyle_Dynamic;
                oneTeamSampleData.m_nTrigBlockIndex = nInstantIndex;
                oneTeamSampleData.m_nMachineID = teamIDs[i];
                int fileChannelCount = GetTeamChannelCount(teamIDs[i]);
                // The buffer holds full records of that team: byte size times channel count times
                // points, e.g. 4 * 3 * 100 = 1200 bytes.
                int totalBytesCount = m_nDataByteSize * fileChannelCount * nCount;
                oneTeamSampleData.m_nTotalBytesCount = totalBytesCount;
                oneTeamSampleData.m_SampleData = new byte[totalBytesCount];

                int nReadCount=ReadSampleDataFromFile(teamIDs[i], 0, nInstantIndex, nStart, nCount, ref oneTeamSampleData);
                if (nReadCount != 0)
                {
                    lstSampleData.Add(oneTeamSampleData);
                }
            }
            
            return lstSampleData;
        }

        private void WriteSingleFileHeader(int fileChannelCount, int teamID, SourceDataOperator dataOperator, int bCorectSaveFlag)
        {
            // Builds and writes the header of one team file: a FileHeadInfo block at offset 0
            // followed by one fixed-size slot per column. Nothing is written when the operator is
            // null, m_bWriteHead is false or storage is split.
            if (null == dataOperator||false==m_bWriteHead)
            {
                return;
            }

            //分段数据存储中无需按通道数存储FileHead和头文件
            if (m_bSplitToSingleData)
            {
                return;
            }

            FileHeadInfo headerInfo = new FileHeadInfo();
            int nHeadSize = Marshal.SizeOf(typeof(TimeHeader));
            //多频率通道存储时，头文件数量为有效通道数
            if (0 == teamID && true == m_bMultiFreqStore)
            {
                headerInfo.SetMultiFreqSaveStatus(true);
                int validChnCount;
                int[] channelIDs;
                int[] validChnSampleRate;
                //根据每个通道的采样频率分别计算每秒钟的的数据存储量
                if (GetMultiFreqChnInfo(out validChnCount, out channelIDs, out validChnSampleRate))
                {
                    fileChannelCount = validChnCount;
                }
            }

            // The header info works out the slot size and the total offset from the column count;
            // the operator's head size is set to that offset, so data reads and writes start after
            // the headers.
            headerInfo.SetSignalHeaderSize(fileChannelCount, nHeadSize, bCorectSaveFlag);
            dataOperator.SetFileHeadSize(headerInfo.GetOffset());
            byte[] infoBuf = ObjectBytesMutualConvert.ObjectToBytes(headerInfo);
            byte[] headerBuf = new byte[fileChannelCount * headerInfo.GetSignalHeaderSize()];

            // Slot j describes the algorithm whose signal has read index j in this team, with its
            // start time for instant 0; a column without one gets a placeholder TimeHeader with
            // channel ID 0 and this group's ID and machine IP.
            for (int j = 0; j < fileChannelCount; j++)
            {
                SignalHeader headersin = null;
                TimeAlgorithm desAlgorithm = FindAlgorithmFromDataIndex(j, teamID);
                if (null != desAlgorithm)
                {
                    TimeSignal desTimeSignal = desAlgorithm.GetDesTimeSignal();
                    if (null != desTimeSignal)
                    {
                        headersin = desTimeSignal.GetHeader();
                        headersin.m_SampleStartTime = desTimeSignal.GetStartSampleTime(0);
                    }
                }
                if (null == headersin)
                {
                    headersin = new TimeHeader();
                    ((TimeHeader)headersin).m_nChannelID = 0;
                    ((TimeHeader)headersin).m_nChannelGroupID = m_nChannelGroupID;
                    ((TimeHeader)headersin).m_strMachineIP = m_strMachineIP;
                }
                ObjectBytesMutualConvert.ObjectToBytes(headersin, j * headerInfo.GetSignalHeaderSize(), headerBuf);	// 转换Header
            }
            
            // The column slots are written first, right after the info block (at infoBuf.Length),
            // then the info block at 0, and the operator is flushed.
            dataOperator.WriteHeadData(infoBuf.Length, headerBuf, 0, headerBuf.Length);
            dataOperator.WriteHeadData(0, infoBuf, 0, infoBuf.Length);
            dataOperator.Flush();            
        }

        private bool ReadSingleFileHeader(int teamID)
        {
            // Reads an existing team file's header, applies each stored slot to the matching
            // signal and decides whether the headers need rewriting. Returns true when the info
            // block is short or any slot has a start time of 0, which makes OpenOrCreateFile
            // rewrite every team header (subject to m_bWriteHead).
            FileHeadInfo headerInfo = new FileHeadInfo();
            byte[] infoBuf;
            byte[] headerBuf;
            SourceDataOperator dataOperator = GetDataOperator(teamID);
            int nLength = Marshal.SizeOf(typeof(FileHeadInfo));
            infoBuf = new byte[nLength];
            int nLen = dataOperator.ReadHeadData(infoBuf, 0, nLength);
            // A file too short to hold the info block is reported as needing a header instead of
            // failing.
            if (nLen != nLength)
            {
                return true;
            }
            headerInfo = ObjectBytesMutualConvert.BytesToObject(infoBuf, 0, nLength, headerInfo.GetType()) as FileHeadInfo;

            int nHeadSize = Marshal.SizeOf(typeof(TimeHeader));
            FileHeadInfo curHeadInfo = new FileHeadInfo();
            // Works out the layout this class would write for the stored column count; if that
            // needs a larger offset than the file has, or the stored slots are wider than a
            // TimeHeader, a rewrite would not match the file, so header writes are switched off.
            curHeadInfo.SetSignalHeaderSize(headerInfo.GetCount(), nHeadSize, 1);

            if (curHeadInfo.GetOffset() > headerInfo.GetOffset())
            {
                m_bWriteHead = false;
            }
            if (headerInfo.GetSignalHeaderSize() > nHeadSize)
            {
                m_bWriteHead = false;
            }

            bool bExistStartTimeZero = false;
            // Only a header with a valid flag is applied: its offset becomes the operator's head
            // size, and each slot is matched first to an algorithm by channel ID and then to a
            // signal by cell ID; slots with no match are skipped.
            if (null != headerInfo && true == headerInfo.IsFlagCorrect())
            {
                dataOperator.SetFileHeadSize(headerInfo.GetOffset());
                headerBuf = new byte[headerInfo.GetSignalHeaderSize() * headerInfo.GetCount()];
                dataOperator.ReadHeadData(headerBuf, headerInfo.GetHeadInfoSize(), headerBuf.Length);

                for (int j = 0; j < headerInfo.GetCount(); j++)
                {
                    TimeHeader headersin = ObjectBytesMutualConvert.BytesToObject
                        (headerBuf, (headerInfo.GetSignalHeaderSize() * j), headerInfo.GetSignalHeaderSize(), typeof(TimeHeader)) as TimeHeader;
                    TimeAlgorithm tAlgorithm;

                    if (null != headersin)
                    {
                        tAlgorithm = FindTimeAlgorithm(headersin.m_nChannelID);
                        TimeSignal tSignal = null;
                        if (null != tAlgorithm)
                        {
                            tSignal = tAlgorithm.FindTimeSignal(headersin.m_nCellID);
                        }
                        if (null != tSignal)
                        {
                            tSignal.SetHeader(headersin);
                        }

                        if (0 == headersin.m_SampleStartTime)
                        {
                            bExistStartTimeZero = true;
                        }
                    }
                }
            }

            return bExistStartTimeZero;
        }

        protected void CreateDataOperator(List<int> teamsID)
        {
            // Brings m_TeamOperator in line with teamsID: operators of teams not listed are closed
            // and removed, listed teams without one get a new operator, and existing ones stay
            // with their open files; duplicate IDs in teamsID do no harm. Keys are collected first
            // because a Dictionary cannot be changed while it is enumerated.
            List<int> removeTeamID = new List<int>();
            foreach (var item in m_TeamOperator)
            {
                if (false==teamsID.Contains(item.Key))   
                {
                    removeTeamID.Add(item.Key);
                }
            }

            for (int i = 0; i < removeTeamID.Count; i++)
            {
                SourceDataOperator tempOperator = m_TeamOperator[removeTeamID[i]];
                tempOperator.CloseFile();
                m_TeamOperator.Remove(removeTeamID[i]);
            }

            for (int i = 0; i < teamsID.Count; i++)
            {
                if (false==m_TeamOperator.ContainsKey(teamsID[i]))
                {
                    m_TeamOperator[teamsID[i]] = new SourceDataOperator(); 
                }
            } 
        }

        protected void OpenOrCreateFile(bool bCreateFile, string strDir)
        {
            // Opens or creates the file of every team, team 0 with the configured column count and
            // other teams with one column per algorithm; nothing is done online.
            if (m_IsOnLine)
            {
                return;
            }
            
            bool bExistZeroStart = false;
            foreach (var item in m_TeamOperator)
            {
                if (0 == item.Key)
                {
                    if (OpenOrCreateSingleFile(bCreateFile, strDir, 0, m_nFileChannelCount))
                    {
                        bExistZeroStart = true;
                    }
                }
                else
                {
                    List<TimeAlgorithm> teamAlgorithm = GetTeamAlgorithm(item.Key);
                    if (OpenOrCreateSingleFile(bCreateFile, strDir, item.Key, teamAlgorithm.Count))
                    {
                        bExistZeroStart = true;
                    }
                }
            }

            // If any file's header was short or had a zero start time, every team header is
            // rewritten with flag 1.
            if (true == bExistZeroStart)
            {
                SaveFileHeader(1);
            }
        }

        protected bool OpenOrCreateSingleFile(bool bCreateFile,string strDir, int teamID, int channelCount)
        {
            // Opens or creates one team file, switches team 0 to multi-frequency storage when that
            // applies, then writes a fresh header for a new file or reads the stored one. Returns
            // what ReadSingleFileHeader returns, or false for new files, split storage or online.
            if (m_IsOnLine)
            {
                return false;
            }
            //打开文件数据
            SourceDataOperator tempOperator = GetDataOperator(teamID);
            // In split storage no file is opened, and every later step of this method is skipped
            // as well.
            if (!m_bSplitToSingleData)
            {
                tempOperator.SetParam(m_SampleDataCollect, m_nDataByteSize, GetHardInstantBlockSize(),
                                                GetHardSampleFreq(teamID), channelCount, 0);
                string fileNamePrefix = m_strFileName;
                //综合组存储文件命名
                if (0 != teamID)
                {
                    // Other teams get their own file: file name "3" and team 1 give the prefix
                    // "3_Team2".
                    fileNamePrefix = m_strFileName + "_Team" + (teamID + 1).ToString();
                }
                // A failed open or create throws an Exception whose localized message names the
                // operation and the file path, so InitHardGroup and LoadGroup see the failure as
                // that exception.
                if (false == tempOperator.OpenFile(strDir, fileNamePrefix, m_strFileSuffix, bCreateFile, true, true))
                {
                    string strOpType = ObdeVio.MultiLanguage.GetText(1122);
                    if (bCreateFile)
                    {
                        strOpType = ObdeVio.MultiLanguage.GetText(88);
                    }
                    strOpType = string.Format(ObdeVio.MultiLanguage.GetText(1136), strOpType, tempOperator.DataFilePath);
                    Exception ex = new Exception(strOpType);
                    throw ex;
                }
            }
           

            //判定是否为多频率通道存储
            int validChannelCount;
            int[] channelIDs;
            int[] channelSampleRates;
            // Multi-frequency storage needs team 0, the configured capability, a real file and at
            // least one valid channel with a rate value above 1; the operator then receives the
            // byte width and the valid channel IDs and rate values.
            if (teamID == 0 && true == m_bSupportMultiFreqChnStore
                && false==m_bSplitToSingleData
                && GetMultiFreqChnInfo(out validChannelCount, out channelIDs, out channelSampleRates))
            {
                m_bMultiFreqStore = true;
                tempOperator.SetMultiFreqChnParam(m_nDataByteSize, validChannelCount, channelIDs, channelSampleRates);
            }

            bool bExistStartTimeZero=false;
            if (false == m_bSplitToSingleData)
            {
                // For a new file SaveFileHeader writes the headers of every team in m_TeamOperator
                // with flag 0, not only teamID's; an existing file has its own header read
                // instead.
                if (bCreateFile)
                {
                    SaveFileHeader(0);
                }
                else
                {
                    bExistStartTimeZero = ReadSingleFileHeader(teamID);
                }
            }

            return bExistStartTimeZero;
        }
        //创建时域算法
        public TimeAlgorithm CreateTimeAlgorithm(int nMachineID, int nChannelID, int teamID)
        {
            // Creates a time algorithm with this group's ID and machine IP, attaches the operator
            // of teamID (created if missing), then lets the base initialise and register it.
            TimeAlgorithm timeAlgorithm = new TimeAlgorithm();

            timeAlgorithm.SetChannelGroupID(m_nChannelGroupID, nMachineID, m_strMachineIP, nChannelID, m_bAssicateInstr);

            //设置数据文件操作
            SourceDataOperator tempOperator = GetDataOperator(teamID);
            timeAlgorithm.SetDataOperator(tempOperator);

            InitialAlgorithm(timeAlgorithm);
            AddAlgorithm(timeAlgorithm);

            return timeAlgorithm;
        }

        //打开关闭文件
        public bool OpenOrCloseFile(bool bOpen)
        {
            // Opening reuses the existing files in m_GroupDir without creating them; closing
            // closes every team file. The result is true either way.
            if (true == bOpen)
            {
                OpenOrCreateFile(false,m_GroupDir);
            }
            else
            {
                foreach(var item in m_TeamOperator)
                {
                    item.Value.CloseFile();
                }
            }

            return true;
        }

        //数据文件的全路径
        public string GetDataFilePath()
        {
            // Only team 0's path is returned; other teams' files are not reported here.
            return GetDataOperator(0).DataFilePath;
        }

        public int GetFileHeadSize()
        {
            return GetDataOperator(0).GetFileHeadSize();
        }

        public float GetHardSampleFreq(int teamID)
        {
            // Rate of the first algorithm in the team, or 1000 Hz when the team has none.
            float fltHardSampleFreq = 1000;
            List<TimeAlgorithm> lstTimeAlg = GetTeamAlgorithm(teamID);
            if (0!=lstTimeAlg.Count)
            {
                fltHardSampleFreq = lstTimeAlg[0].GetHardSampleFreq();
            }
            return fltHardSampleFreq;
        }

        //获取每次时间通道每次存一次需要的字节数 8通道一次24个字节
        public int GetOneDataBytes()
        { 
            // Size of one team 0 record only; other teams' records are not included.
            return m_nFileChannelCount * m_nDataByteSize;
        }

        //---------------------------------------------------
        //根据物理通道ID找时域算法  通过判断是否给ID
        public TimeAlgorithm FindTimeAlgorithm(int nChannelID)
        {
            // First algorithm with this physical channel ID across all teams, or null. Every entry
            // of m_Algorithms must be a TimeAlgorithm, since the direct cast throws otherwise.
            TimeAlgorithm timeAlgorithm = null;
            TimeAlgorithm disTimeAlgorithm = null;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                disTimeAlgorithm = (TimeAlgorithm)m_Algorithms[i];
                if (disTimeAlgorithm.m_nChannelID == nChannelID)
                {
                    timeAlgorithm = disTimeAlgorithm;
                    break;
                }
            }

            return timeAlgorithm;
        }

        //根据通道key获取信号
        public TimeSignal FindTimeSignalBaseChnKey(Chn_StoreInfo key)
        {
            // Returns the first destination signal whose machine ID and machine channel ID both
            // match the key, or null.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                TimeAlgorithm disTimeAlgorithm = (TimeAlgorithm)m_Algorithms[i];
                TimeSignal desSignal = disTimeAlgorithm.GetDesTimeSignal();
                if (null != desSignal)
                {
                    if (desSignal.GetAttri().m_MachineID == key.m_MachineID
                        && desSignal.GetAttri().m_MacChnID == key.m_MacChnID)
                    {
                        return desSignal;
                    }
                }
            }

            return null;
        }

        public bool IsExistRepairChnOtherGroupChn()
        {
            // True when some algorithm with a destination signal has a repair operator whose
            // repair channel can be read and belongs to another channel group; the search stops at
            // the first such algorithm.
            bool bRet = false;
            int chnGrpID; ;
            int chnMachineID;
            int chnID;
            string chnMachineIP;

            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                TimeAlgorithm disTimeAlgorithm = (TimeAlgorithm)m_Algorithms[i];
                TimeSignal desSignal = disTimeAlgorithm.GetDesTimeSignal();
                if (null != desSignal)
                {
                    if (false == disTimeAlgorithm.IsExistRepairChnOperator())
                    {
                        continue;
                    }
                    //获取修正通道信息
                    if (false == disTimeAlgorithm.GetRepairChn(out chnGrpID, out chnMachineIP, out chnID, out chnMachineID))
                    {
                        continue;
                    }
                    if (chnGrpID != m_nChannelGroupID)
                    {
                        bRet = true;
                        break;
                    }

                    continue;
                }
             
            }

            return bRet;
        }

        public Channel_Key_Value GetFilePathAndOffset(long ntotalcount)
        {
            // Describes where team 0 data ends for ntotalcount points: m_bStatus holds the header
            // offset, m_fltValue the record size, and m_strPath the save group's file, left empty
            // when the save group is not a TimeGroup.
            FileHeadInfo headerInfo = new FileHeadInfo();
            int nHeadSize = Marshal.SizeOf(typeof(TimeHeader));
            headerInfo.SetSignalHeaderSize(m_nFileChannelCount, nHeadSize, 1);

            int offset = headerInfo.GetOffset();

            Channel_Key_Value FilePahOffset = new Channel_Key_Value(null);
            FilePahOffset.m_nChannelStyle = (int)Define.HardChannelData.ChannelStyle.ChannelStyle_Dynamic;
            FilePahOffset.m_nChannelGroupID = GetChannelGroupID();
            FilePahOffset.m_strIP = GetMachineIP();
            FilePahOffset.m_bStatus = offset;//存储文件头
            // End position = record bytes * points + header offset; 24-byte records and 1000
            // points end 24000 bytes past the header.
            FilePahOffset.m_nValue3 = GetOneDataBytes()*ntotalcount + offset;
            FilePahOffset.m_strPath = "";      
           
            FilePahOffset.m_fltValue = GetOneDataBytes();

            TimeGroup saveGroup = GetSaveDataGroup() as TimeGroup;
            if(null == saveGroup)
            {
                return FilePahOffset;
            }           
            
            FilePahOffset.m_strPath = saveGroup.GetDataFilePath();        
       
            return FilePahOffset;
        }

        public int GetInstantCount()
        {
            // A group without signals, or whose first signal is continuous, counts as one instant
            // block; otherwise the team 0 file's block count is used.
            List<Signal> lstsignal = GetAllDesSignals();
            if (0 == lstsignal.Count)
            {
                return 1;
            }

            if (lstsignal[0].IsContinueSampleMode())
            {
                return 1;
            }

            return GetDataOperator(0).GetInstantBlockCount(); 
        }

        //数据组排序
        public static int SortGroup(TimeGroup first, TimeGroup second)
        {
            // Comparison for List.Sort that orders groups by ascending channel group ID.
            if (first.GetChannelGroupID() > second.GetChannelGroupID())
                return 1;
            else if (first.GetChannelGroupID() == second.GetChannelGroupID())
                return 0;
            else
                return -1;
        }

        //通道ID升序排序
        public static int ChannelIDSort(TimeAlgorithm first, TimeAlgorithm second)
        {
            // Comparison for List.Sort that orders algorithms by ascending channel ID;
            // GetIndexFromChannelID and GetMultiFreqChnInfo rely on this order.
            if (first.m_nChannelID > second.m_nChannelID)
                return 1;
            else if (first.m_nChannelID == second.m_nChannelID)
                return 0;
            return -1;

        }
		
		public bool GetMaxDataCountBaseFile(out float sampleFreq, out long totalDataCount)
        {
            // Picks the point count and rate for the whole group from its team files: the first
            // team with data sets them, and a later team replaces them only when its duration is
            // shorter and differs by at most 5 s. Team 0 with 10000 points at 1000 Hz (10 s) and a
            // team with 2000 at 250 Hz (8 s) give the second; at 4 s the 6 s gap keeps the first.
            List<int> lstTeamCount = GetTeamCount();
            m_SampleDataCollect.GetInvalidRangeUseIgnore();
            bool bGetCount = false;
            sampleFreq = 1000;
            totalDataCount = 0;
            for (int i = 0; i < lstTeamCount.Count; i++)
            {
                int teamID = lstTeamCount[i];
                float tempSampleFreq;
                long tempTotalDataCount;
                if (GetTeamMaxDataCountBaseFile(teamID, out tempSampleFreq, out tempTotalDataCount))
                {
                    if (bGetCount)
                    {
                        double timeLenth1 = totalDataCount / sampleFreq;
                        double timeLenth2 = tempTotalDataCount / tempSampleFreq;
                        //时间最短取当前组
                        if (timeLenth2<timeLenth1 && Math.Abs(timeLenth2-timeLenth1)<=5)
                        {
                            sampleFreq = tempSampleFreq;
                            totalDataCount = tempTotalDataCount;
                        }
                    }
                    else
                    {
                        if (0!=tempTotalDataCount)
                        {
                            bGetCount = true;
                            sampleFreq = tempSampleFreq;
                            totalDataCount = tempTotalDataCount;
                        } 
                    }
                }
            }

            return bGetCount;
        }

        /// <summary>
        /// Rebinds the signals first so their read indices are current, then lists one store-info
        /// entry per team 0 column in column order. Each column's data index counts up from
        /// startsaveIndex; a column without an algorithm or signal gets default values but still
        /// uses up an index, so with startsaveIndex 5 the third column gets 7.
        /// </summary>
        public List<Chn_StoreInfo> GetChnStoreInfo(ushort startsaveIndex)
        {
            //按组中添加的时间通道顺序排序
            InitAllSignalDataOperator();
            List<Chn_StoreInfo> lstChnStoreInfo = new List<Chn_StoreInfo>();
            Chn_StoreInfo chnStoreInfo = new Chn_StoreInfo();
            chnStoreInfo.m_SignalType = 0;
            for (int index = 0; index < m_nFileChannelCount; index++)
            {
                TimeAlgorithm disTimeAlgorithm = FindAlgorithmFromDataIndex(index);
                if (null == disTimeAlgorithm)
                {
                    chnStoreInfo.SetDefaultValue();
                    lstChnStoreInfo.Add(chnStoreInfo);
                    startsaveIndex++;
                    continue;
                }

                TimeSignal desSignal = disTimeAlgorithm.GetDesTimeSignal();
                if (null == desSignal)
                {
                   
                    chnStoreInfo.SetDefaultValue();
                    lstChnStoreInfo.Add(chnStoreInfo);
                    startsaveIndex++;
                    continue;
                }
                chnStoreInfo.m_GroupChannelID = desSignal.GetAttri().m_nChannelGroupID;
                chnStoreInfo.m_MachineID = desSignal.GetAttri().m_MachineID;
                chnStoreInfo.m_MacChnID = desSignal.GetAttri().m_MacChnID;
                chnStoreInfo.m_DataIndex = startsaveIndex;
                chnStoreInfo.m_SignalType = (ushort)desSignal.GetSignalType();
                lstChnStoreInfo.Add(chnStoreInfo);
                startsaveIndex++;
            }

            return lstChnStoreInfo;
        }


        private bool GetTeamMaxDataCountBaseFile(int teamID, out float sampleFreq, out long nTotalDataCount)
        {
            // Works out how many points one team file covers, gaps included, together with the
            // team's rate. Returns false when the file size can't be read, there is no sample
            // collection, storage is split or the count is 0.
            nTotalDataCount = 0;
            sampleFreq = GetHardSampleFreq(teamID);
            SourceDataOperator dataOperator = GetDataOperator(teamID);
            long fileLeaveHeaderSizeInByte = 0;
            if(false==dataOperator.GetFileSizeLeaveHeaderSize(out fileLeaveHeaderSizeInByte))
            {
                return false;
            }

            if (null == m_SampleDataCollect)
            {
                return false;
            }

            if (m_bSplitToSingleData)
            {
                return false;
            }
            //多频率通道存储场合
            if (0 == teamID && true == m_bMultiFreqStore)
            {
                //防止多频率通道内没有数据 需要最短通道来进行定义
                int cyclePeriod = dataOperator.GetCyclePeriod();
                int cycValidChnCount = dataOperator.GetValidCountInCyclePeroid();

                // Multi-frequency files hold whole cycles: bytes / (byte size * values per cycle)
                // cycles times the points per cycle. 12000 bytes of 4-byte values with 3 values
                // per cycle make 1000 cycles, which with a period of 4 give 4000 points.
                long tmpCycCount = fileLeaveHeaderSizeInByte / (m_nDataByteSize * cycValidChnCount);
                nTotalDataCount = tmpCycCount * cyclePeriod;
            }
            else
            {
                List<DATAPOS> invaldPos = m_SampleDataCollect.GetInvalidRangeUseIgnore();

                int fileChannelCount = GetTeamChannelCount(teamID);
                int oneValidTotal = fileChannelCount * m_nDataByteSize;
                if(0==oneValidTotal)
                {
                    return false;
                }
                // Plain files hold full records: bytes / (columns * byte size), e.g. 24000 / (8 *
                // 3) = 1000.
                nTotalDataCount = fileLeaveHeaderSizeInByte / (oneValidTotal);


                // Ignored ranges take up positions without bytes, so each range starting before
                // the running count extends it; 1000 records with a gap of 200 at 500 give 1200,
                // and a later gap of 50 at 1100 then counts too, giving 1250.
                for (int j = 0; j < invaldPos.Count; j++)
                {
                    if (nTotalDataCount > invaldPos[j].nTotalDataPos)
                    {
                        nTotalDataCount = nTotalDataCount + invaldPos[j].nPerDataCount;
                    }
                }
            }       

            if (0!= nTotalDataCount)
            {
                return true;
            }

            return false;
        }

        private bool IsAllAlgSignalSource()
        {
            // True unless some time signal has a measure type other than 8; with no time signals
            // at all it is true.
            for (int i = 0; i < Algorithms.Count; i++)
            {
                TimeAlgorithm desAlg = Algorithms[i] as TimeAlgorithm;
                if (null == desAlg)
                {
                    continue;
                }

                for (int j = 0; j < desAlg.DesSignals.Count; j++)
                {
                    TimeSignal desSignal = desAlg.DesSignals[j] as TimeSignal;
                    if (null == desSignal)
                    {
                        continue;
                    }

                    if (8 != desSignal.GetAttri().m_MeasureType)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private List<int> GetTeamCount()
        {
            // Distinct team IDs of all time signals, in first-seen order. A group with no time
            // signals gets [0], so the file code still has team 0 to work on; when only other
            // teams exist, 0 is not added.
            List<int> lstTeamCount = new List<int>();
            for (int i = 0; i < Algorithms.Count; ++i)
            {
                for (int j = 0; j < Algorithms[i].DesSignals.Count; j++)
                {
                    TimeSignal timeSignal = Algorithms[i].DesSignals[j] as TimeSignal;
                    if (null == timeSignal)
                    {
                        continue;
                    }

                    int teamId = timeSignal.GetTimeAttri().m_TeamID;
                    if (false==lstTeamCount.Contains(teamId))
                    {
                        lstTeamCount.Add(teamId);
                    }
                }
            }

            if (0==lstTeamCount.Count)
            {
                lstTeamCount.Add(0);
            }
            return lstTeamCount;
        }
        private List<TimeAlgorithm> GetTeamAlgorithm(int teamID)
        {
            // Algorithms with at least one time signal in the team, each added once, in Algorithms
            // order.
            List<TimeAlgorithm> lstTeamCount = new List<TimeAlgorithm>();
            for (int i = 0; i < Algorithms.Count; ++i)
            {
                for (int j = 0; j < Algorithms[i].DesSignals.Count; j++)
                {
                    TimeSignal timeSignal = Algorithms[i].DesSignals[j] as TimeSignal;
                    if (null == timeSignal)
                    {
                        continue;
                    }

                    int desTeamId=timeSignal.GetTimeAttri().m_TeamID;
                    if (desTeamId == teamID)
                    {
                        lstTeamCount.Add(Algorithms[i] as TimeAlgorithm);
                        break;
                    }
                }
            }

            return lstTeamCount;
        }
        private int GetTeamChannelCount(int teamID)
        {
            // Team 0 has the configured column count, empty columns included; other teams have one
            // column per algorithm.
            if (0 == teamID)
            {
                return m_nFileChannelCount;
            }

            List<TimeAlgorithm> lstTimeAlg=GetTeamAlgorithm(teamID);
            return lstTimeAlg.Count;
        }
        private SourceDataOperator GetDataOperator(int teamID,bool bCreate=true)
        {
            // Returns the team's operator, creating and storing one when missing; null comes back
            // only when bCreate is false and the team has none.
            if (m_TeamOperator.ContainsKey(teamID))
            {
                return m_TeamOperator[teamID];
            }
            else
            {
                if (bCreate)
                {
                    m_TeamOperator[teamID] = new SourceDataOperator();
                    return m_TeamOperator[teamID];
                }
                return null; 
            }  
        }

        private bool GetMultiFreqChnInfo(out int validChnCount, out int[] channelIDs, out int[] validChnSampleRate)
        {
            // Collects team 0's storable channels in ascending channel-ID order: used, dynamic
            // style and measure type other than 8. The arrays are sized for all team algorithms,
            // but only the first validChnCount entries are filled. Returns true when any of them
            // has a rate value above 1: rate values 1, 2, 1 give 3 channels and true, while all 1
            // give false and plain storage.
            validChnCount = 0;
            List<TimeAlgorithm> lstTimeAlg = GetTeamAlgorithm(0);
            lstTimeAlg.Sort(ChannelIDSort);
            channelIDs = new int[lstTimeAlg.Count];
            validChnSampleRate = new int[lstTimeAlg.Count];
            bool bMultiFreq = false;
            //判断采样频率不一致
            for (int j = 0; j < lstTimeAlg.Count; ++j)
            {
                TimeSignal desSignal = lstTimeAlg[j].GetDesTimeSignal();
                TimeChnAttri desAttri = desSignal.GetTimeAttri();
                //过滤掉无效通道在存储之内
                if (desAttri.m_IsSignalUse == true && desAttri.m_nChannelStyle == (int)Define.HardChannelData.ChannelStyle.ChannelStyle_Dynamic
                    && desAttri.m_MeasureType != 8)
                {
                    channelIDs[validChnCount] = desSignal.GetChannelID();
                    validChnSampleRate[validChnCount] = desSignal.GetSampleRate();

                    if (desSignal.GetSampleRate() > 1)
                    {
                        bMultiFreq = true;
                    }

                    validChnCount++;
                }
            }

            return bMultiFreq;
        }

        private int GetIndexFromChannelID(int teamID, int nChnID)
        {
            // Maps a channel ID to its column in the team file, the same index
            // InitAllSignalDataOperator stores as the signal's m_nFileReadIndex.
            int dataIndex;
            List<TimeAlgorithm> lstTimeAlgorithm = GetTeamAlgorithm(teamID);
            // In team 0 the two extra speed channels take the last two columns, so with 10 columns
            // they get 8 and 9.
            if (0 == teamID)
            {
                //当前默认组最后添加增量式的两个通道 便于之后相关信号计算获取
                dataIndex = m_nFileChannelCount - 2;
                if (m_bExistExtraSpeedAsChn)
                {
                    if (nChnID == m_nFirstExtraSpeedAsChnID)
                    {
                        return dataIndex;
                    }
                    else if (nChnID == m_nSecondExtraSpeedAsChnID)
                    {
                        return dataIndex + 1;
                    }
                }

                // With jumped channels the column is the number of used channels sorted before the
                // match, so used IDs 1, 3 and 4 put ID 4 in column 2; an unused or unknown ID gets
                // the total count of used channels.
                if (m_bJumpChn)
                {
                    //计算通道存储位置索引 不能用起始+i 
           
                    int i = 0;
                    //需要有起始通道升序排序而且跳过不使用的通道 获得存储的位置
                    //目前先升序排然后判断使用与否
                    lstTimeAlgorithm.Sort(ChannelIDSort);
                    for (int j = 0; j < lstTimeAlgorithm.Count; j++)
                    {
                        if (lstTimeAlgorithm[j].IsChannelUsed())
                        {
                            if (nChnID == lstTimeAlgorithm[j].GetChannelID())
                            {
                                break;
                            }
                            else
                            {
                                i++;
                            }
                        }
                    }
                    dataIndex = i;
                }
                else
                {
                    // Otherwise the columns follow the channel IDs: first ID 17 and channel 20
                    // give column 3.
                    dataIndex = nChnID - m_nFileFirstID;
                }
                return dataIndex;
            }


            // Other teams number all their algorithms in ascending channel-ID order, used or not;
            // an unknown ID gets the algorithm count.
            lstTimeAlgorithm.Sort(ChannelIDSort);
            //和主界面配置的会话有关 最早添加还是最后添加
            int index = 0;
            for (int j = 0; j < lstTimeAlgorithm.Count; j++)
            {
                if (nChnID == lstTimeAlgorithm[j].GetChannelID())
                {
                    break;
                }
                index++;
            }

            return index;
        }
        private int GetHardInstantBlockSize()
        {
            // Instant block size of the first algorithm, or 1024 when the group has no algorithms.
            int nInstantBlockSize = 1024;
            if (0!=Algorithms.Count)
            {
                nInstantBlockSize = Algorithms[0].GetHardInstantBlockSize();
            }
            return nInstantBlockSize;
        }
        private TimeAlgorithm FindAlgorithmFromDataIndex(int nIndex, int teamID=0)
        {
            // Finds the algorithm whose destination signal has read index nIndex in the given
            // team. The search ends with null at the first algorithm that has no destination
            // signal, even if a later one would match.
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                TimeAlgorithm disTimeAlgorithm = (TimeAlgorithm)m_Algorithms[i];
                TimeSignal timeSignal = disTimeAlgorithm.GetDesTimeSignal();
                if (null == timeSignal)
                {
                    return null;
                }
                if (timeSignal.m_nFileReadIndex == nIndex 
                    && timeSignal.GetTimeAttri().m_TeamID==teamID)
                {
                    return disTimeAlgorithm;
                }
            }

            return null;
        }

        private void SetCount(int teamID, long _count)
        {
            // Gives every algorithm of the team the same stored point count.
            List<TimeAlgorithm> lstTeamAlgorithms = GetTeamAlgorithm(teamID);
            foreach (DHAlgorithm algorithm in lstTeamAlgorithms)
            {
               algorithm.SetCount(_count);
            }
        }

        private void SetMultiFreqChnCount(int teamID, long cycCount,int cycPeroid)
        {
            // In multi-frequency storage each channel stores cycles * period / its rate value
            // points, e.g. 1000 cycles, period 4 and rate value 2 give 2000.
            List<TimeAlgorithm> lstTeamAlgorithms = GetTeamAlgorithm(teamID);
            foreach (TimeAlgorithm algorithm in lstTeamAlgorithms)
            {
                TimeSignal desSignal = algorithm.GetDesTimeSignal();
                long savePoints = cycCount * cycPeroid / desSignal.GetSampleRate();
                algorithm.SetCount(savePoints);
            }
        }

        //引擎中使用的tm组与共享中通道数据数量是按照最短的数据存的 获取执行要写入数据个数
        public void SetTotalDataCount(float sampleFreq, long nCount)
        {
            // Passes the same count and rate to every team; each team converts it to its own rate.
            List<int> teams = GetTeamCount();
            for (int i = 0; i < teams.Count; i++)
            {
                SetTeamTotalDataCount(teams[i], sampleFreq, nCount);
            }
        }

        public void SetTeamTotalDataCount(int teamID, float sampleFreq, long nCount)
        {
            // Sets how many points the team's operator writes, converting nCount from sampleFreq
            // to the team's own rate through the duration (nCount - 1) / sampleFreq, rounded up:
            // 10001 points at 1000 Hz span 10 s and become 5000 at 500 Hz.
            SourceDataOperator dataOperator = GetDataOperator(teamID);
            float curSampleFreq = GetHardSampleFreq(teamID);
            if (curSampleFreq != sampleFreq)
            {
                double timelength = (nCount - 1) / (float)sampleFreq;
                nCount = (long)Math.Ceiling(curSampleFreq * timelength);
            }
            
            if (null != dataOperator)
            {
                dataOperator.SetTotalDataCount(nCount);                    
            }
        }

        public void InitAssicateRepairSignal(AnalysisTime analysis)
        {
            // Rebuilds each algorithm's repair link: it is cleared first and set only when the
            // algorithm has a readable repair channel, the analysis finds that signal, and the
            // repair algorithm accepts this algorithm's signal.
            for (int i = 0; i < Algorithms.Count; i++)
            {
                TimeAlgorithm desAlg = Algorithms[i] as TimeAlgorithm;
                desAlg.SetRepairSignal(null); 
                if (false==desAlg.IsExistRepairChnOperator())
                {
                    continue;;
                } 

                int chnGrpID;
                string chnMachineIP;
                int chnMachineID;
                int chnID;
                if (false == desAlg.GetRepairChn(out chnGrpID, out chnMachineIP, out chnID, out chnMachineID))
                {
                    continue;
                }

                TimeSignal repairSignal;
                TimeAlgorithm repairAlg;
                if (true == analysis.FindTimeSignal(chnGrpID, chnMachineIP, chnID, chnMachineID, out repairSignal, out repairAlg)
                    && repairAlg.IsRepairSignalValid(desAlg.GetDesTimeSignal()))
                {
                    desAlg.SetRepairSignal(repairSignal); 
                }
                
            }
        }

        private void InitAllSignalDataOperator()
        {
            // Binds each team's operator to its algorithms and their time signals and gives every
            // signal its read index: the operator's multi-frequency index for team 0 in
            // multi-frequency storage, otherwise the column from GetIndexFromChannelID. It is
            // skipped in split storage and has to run after the files open, since
            // m_bMultiFreqStore is set then.
            if (m_bSplitToSingleData)
            {
                return;
            }
            List<int> teamIds = GetTeamCount();
            for (int i = 0; i < teamIds.Count; i++)
            {
                List<TimeAlgorithm> teamAlgs = GetTeamAlgorithm(teamIds[i]);
                SourceDataOperator dataOperator = GetDataOperator(teamIds[i]);
                if (null != dataOperator)
                {
                    if (teamAlgs.Count != 0)
                    {
                        for (int j = 0; j < teamAlgs.Count; ++j)
                        {
                            teamAlgs[j].SetDataOperator(dataOperator);
                            for (int k = 0; k < teamAlgs[j].DesSignals.Count; k++)
                            {
                                TimeSignal desSignal = teamAlgs[j].DesSignals[k] as TimeSignal;
                                if (null != desSignal)
                                {
                                    if (m_bMultiFreqStore && 0 == teamIds[i])
                                    {
                                        desSignal.m_bMultiFreqChnStore = true;
                                        desSignal.m_nFileReadIndex = (short)dataOperator.GetMultiFreqChnIndex(teamAlgs[j].m_nChannelID);
                            
                                    }
                                    else
                                    {
                                        desSignal.m_bMultiFreqChnStore = false;
                                        desSignal.m_nFileReadIndex = (short)GetIndexFromChannelID(teamIds[i], teamAlgs[j].m_nChannelID);
                                    }
                                    desSignal.SetDataOperator(dataOperator);
                                }
                            }
                        }
                    }
                }
            }

        }

        //增量保存模拟数据，将连续完整的数据放在缓冲区，然后一次写入，以提高数据存储的效率
        public long SaveMultiFreqAnalogData(int teamID, int nBlockIndex, long bytePos, int byteCount, byte[] buffer, int nBytesOffset)
        {
            // Writes one multi-frequency block through the save group's operator, updates the
            // counts of the team's algorithms and returns the points stored; 250 cycles with a
            // period of 4 give 1000. Returns 0 when the save group is not a TimeGroup.
            TimeGroup desgroup = GetSaveDataGroup() as TimeGroup;
            if (null == desgroup)
            {
                return 0;
            }

            SourceDataOperator sourceDataOperator = desgroup.GetDataOperator(teamID);
            long nSaveCycleCount = sourceDataOperator.SaveMultiFreqSerialData(nBlockIndex, bytePos, byteCount, buffer, nBytesOffset);
            //多频率通道存储场合，记录了每个通道的采样点数
            int cyclePeriod = sourceDataOperator.GetCyclePeriod();
            desgroup.SetMultiFreqChnCount(teamID,nSaveCycleCount, cyclePeriod);
            //存储周期 = 总共存储多少个周期数 * 每个周期有多少个点  cyclePeroid （每个循环内的总的存储频率）
            return cyclePeriod * nSaveCycleCount;
        }

        //增量保存模拟数据，将连续完整的数据放在缓冲区，然后一次写入，以提高数据存储的效率
        public long SaveAnalogData
     (int teamID,int nBlockIndex, long nDataPos, int nPerChnCount, byte[] buffer, int nBytesOffset)
        {
            // Writes whole records for a team through the save group's operator and sets that
            // count on every team algorithm; returns 0 when there is no TimeGroup save group.
            TimeGroup desgroup = GetSaveDataGroup() as TimeGroup;
            if (null==desgroup)
            {
                return 0;
            }
            
            long savePoints = desgroup.GetDataOperator(teamID).SaveSerialData
                                  (nBlockIndex, nDataPos, nPerChnCount, buffer, nBytesOffset);
            desgroup.SetCount(teamID, savePoints);
            return savePoints;
        }
        //增量保存模拟数据，将连续完整的数据放在缓冲区，然后一次写入，以提高数据存储的效率
        public long SaveAnalogData
            (int teamID, int channelId, int nBlockIndex, long nDataPos, int nPerChnCount, byte[] buffer, int nBytesOffset)
        {
            TimeGroup desgroup = GetSaveDataGroup() as TimeGroup;
            if (null == desgroup)
            {
                return 0;
            }
            // The channel ID is turned into a column using the save group's layout, since that
            // group owns the file.
            int savechannelId=desgroup.GetIndexFromChannelID(teamID, channelId);
            long savePoints = desgroup.GetDataOperator(teamID).SaveSerialData
                                  (savechannelId, nBlockIndex, nDataPos, nPerChnCount, buffer, nBytesOffset);
            desgroup.SetCount(teamID, savePoints);
            return savePoints;
        }

        public long SaveAnalogData
    (int teamID, int nBlockIndex, long nDataPos, int nPerChnCount, IntPtr point, int nBytesOffset)
        {
            // Same as the byte-array overload, with the records taken from unmanaged memory at
            // point.
            TimeGroup desgroup = GetSaveDataGroup() as TimeGroup;
            if (null == desgroup)
            {
                return 0;
            }

            long savePoints = desgroup.GetDataOperator(teamID).SaveSerialData
                                  (nBlockIndex, nDataPos, nPerChnCount, point, nBytesOffset);
            desgroup.SetCount(teamID, savePoints);
            return savePoints;
        }

        //多频率通道数据拾取
        public void PickMultiFreqChnData(int teamID, List<int> multiChnIDs,
            int nInstantIndex, long nDataPos, int nPerChnCount, byte[] buffer,
            bool bNeedProcessSampleRate)
        {
  
            // Processes channel-blocked data: channel i of multiChnIDs occupies nPerChnCount
            // values of m_nSaveBytes bytes from byte m_nSaveBytes * nPerChnCount * i.
            // DataProcessInfo is filled field by field without new, so it is a struct and each
            // Process call gets a copy of its current fields.
            DataProcessInfo desInfo;
            desInfo.nSaveType = m_nSaveType;
            desInfo.nChannelCount = 1;
            desInfo.nInstantIndex = nInstantIndex;
            desInfo.nDataPos = nDataPos;
            desInfo.nPerChnCount = nPerChnCount;
            desInfo.buffer = buffer;
            desInfo.nSourceOffset = 0;
            desInfo.nRepairOffset = 0;
            desInfo.nRepairSaveType = m_nSaveType;
            desInfo.nRepairChnnelCount = 1;
  
            desInfo.dataoperator = null;
            desInfo.bSingleChn = true;

            desInfo.lstTmpBuffer = m_fltBuffer;
            // Grows the shared scratch buffer when it is too small; the new array becomes
            // m_fltBuffer, so later calls reuse it.
            if (m_fltBuffer.Length < nPerChnCount)
            {
                m_fltBuffer = null;
                desInfo.lstTmpBuffer = new float[nPerChnCount];
                m_fltBuffer = desInfo.lstTmpBuffer;
            }
            TimeGroup desgroup = GetSaveDataGroup() as TimeGroup;
            if (null != desgroup)
            {
                desInfo.dataoperator = desgroup.GetDataOperator(teamID);
            }
           
            int chnGrpID;
            int chnMachineID;
            string chnMachineIP;
            int chnID;

            int chnIndex = 0;
            for (int i = 0; i < multiChnIDs.Count; i++)
            {
                TimeAlgorithm desChnAlg = FindTimeAlgorithm(multiChnIDs[i]);
                if (null == desChnAlg)
                {
                    continue;
                }
                TimeSignal repair = null;
                //同组内存在修正通道时获取修正信号
                if (true == desChnAlg.m_bExistRepairChn
                    && true == desChnAlg.GetRepairChn(out chnGrpID, out chnMachineIP, out chnID, out chnMachineID)
                    && chnGrpID == m_nChannelGroupID)
                {
                    for (int j = 0; j < multiChnIDs.Count; j++)
                    {
                        if (multiChnIDs[j] == chnID)
                        {
                            chnIndex = j;
                            TimeAlgorithm repairAlg = FindTimeAlgorithm(chnID);
                            if (null == repairAlg || false == repairAlg.IsRepairSignalValid(desChnAlg.GetDesTimeSignal()))
                            {
                                break;
                            }
                            repair = repairAlg.GetDesTimeSignal();
                            break;
                        }
                    }
                }

                if (null != repair)
                {
                    // Interleaves source and repair values into a two-channel buffer: 4-byte
                    // values and 3 points give s0 r0 s1 r1 s2 r2 in 24 bytes.
                    byte[] repairdata = new byte[2 * m_nSaveBytes * nPerChnCount];
                    int nSourceOffset = m_nSaveBytes * nPerChnCount * i;
                    int nRepairOffset = m_nSaveBytes * nPerChnCount * chnIndex;
                    for (int j = 0; j < nPerChnCount; ++j)
                    {
                        System.Buffer.BlockCopy(buffer, nSourceOffset + j * m_nSaveBytes, repairdata, j * m_nSaveBytes * 2, m_nSaveBytes);
                        System.Buffer.BlockCopy(buffer, nRepairOffset + j * m_nSaveBytes, repairdata, j * m_nSaveBytes * 2 + m_nSaveBytes, m_nSaveBytes);
                    }
                    desInfo.nChannelCount = 2;
                    desInfo.buffer = repairdata;
                    desInfo.nRepairChnnelCount = 2;
                    desInfo.nSourceOffset = 0;
                }
                else
                {
                    // Without repair the original buffer is used, starting at the offset of
                    // channel i's block.
                    desInfo.nChannelCount = 1;
                    desInfo.buffer = buffer;
                    desInfo.nRepairChnnelCount = 1;
                    desInfo.nSourceOffset = m_nSaveBytes * nPerChnCount * i;
                }

                desInfo.bNeedProcessSampleRate = bNeedProcessSampleRate;
                desInfo.repair = repair;
                desChnAlg.m_DataProcess.Process(desInfo);
            }
        }

        //原始数据 - 基于通道ID拾取
        public void PickChnData(int teamID,
                                int channelID,
                                int nInstantIndex,
                                long nDataPos,
                                int nPerChnCount,
                                byte[] buffer)
        {
            // Processes one channel's data: the whole buffer is a single column, there is no
            // repair and rate processing is on; an unknown channel ID is ignored.
            int channelCount = 1;
            DataProcessInfo desInfo;
            desInfo.nSaveType = m_nSaveType;
            desInfo.nChannelCount = channelCount;
            desInfo.nInstantIndex = nInstantIndex;
            desInfo.nDataPos = nDataPos;
            desInfo.nPerChnCount = nPerChnCount;
            desInfo.buffer = buffer;
            desInfo.nSourceOffset = 0;
            desInfo.nRepairOffset = 0;
            desInfo.nRepairSaveType = m_nSaveType;
            desInfo.nRepairChnnelCount = channelCount;

            desInfo.dataoperator = null;
            desInfo.bSingleChn = true;

            desInfo.lstTmpBuffer = m_fltBuffer;
            if (m_fltBuffer.Length < nPerChnCount)
            {
                m_fltBuffer = null;
                desInfo.lstTmpBuffer = new float[nPerChnCount];
                m_fltBuffer = desInfo.lstTmpBuffer;
            }
            TimeGroup desgroup = GetSaveDataGroup() as TimeGroup;
            if (null != desgroup)
            {
                desInfo.dataoperator = desgroup.GetDataOperator(teamID);
            }

            TimeAlgorithm alg = FindTimeAlgorithm(channelID);
            if (null == alg)
            {
                return;
            }
            desInfo.repair = null;
            desInfo.bNeedProcessSampleRate = true;
            alg.m_DataProcess.Process(desInfo);
        }

        //波形存储方式
        //意义： 1、将数据进行分通道，在循环缓冲区中存放数据
        //      2、外界存放的时候需要以8通道进行存放
        public long PickMultiFreqOwnData(int teamID, int nInstantIndex, long bytePos, int bytecount, byte[] buffer)
        {
            // Processes a raw multi-frequency block: the parser first takes the bytes at bytePos
            // and splits them by channel, then each team 0 column with an algorithm gets its own
            // points, interleaved with repair data when configured. Always returns 0.
            m_ParseMultiFreqData.PickData(bytePos, buffer, 0, bytecount);

            DataProcessInfo processinfo;
            
            int chnGrpID;
            int chnMachineID;
            string chnMachineIP;
            int chnID;
            for (int i = 0; i < m_nFileChannelCount; i++)
            {
                TimeAlgorithm disTimeAlgorithm = FindAlgorithmFromDataIndex(i);
                if (null == disTimeAlgorithm)
                {
                    continue;
                }

                int channelID = disTimeAlgorithm.GetChannelID();

                TimeSignal repair = null;
                // An algorithm with a repair channel is fed its own points interleaved with the
                // repair channel's, and is skipped when its own channel has no data in the block;
                // the repair signal is attached only when the repair channel is in this group and
                // accepts the signal.
                if (true == disTimeAlgorithm.m_bExistRepairChn
                    && true == disTimeAlgorithm.GetRepairChn(out chnGrpID, out chnMachineIP, out chnID, out chnMachineID))
                {
                    //发现用于修正其他通道的通道ID
                    if (false == PickRepairChnData(channelID, teamID, nInstantIndex, chnID, out processinfo))
                    {
                        continue;
                    }
                    if (chnGrpID == m_nChannelGroupID)
                    {
                        TimeAlgorithm repairAlg = FindTimeAlgorithm(chnID );
                        if (null != repairAlg
                            && true == repairAlg.IsRepairSignalValid(disTimeAlgorithm.GetDesTimeSignal()))
                        {
                            repair = repairAlg.GetDesTimeSignal();
                        }
                    }
                    processinfo.repair = repair;
                }
                else
                {
                    bool ret= PickNoRepairChnData(channelID, teamID, nInstantIndex, out processinfo);
                    if(false==ret)
                    {
                        continue;;
                    }
                }
                // teamID only selects the operator inside the helpers; the columns themselves are
                // looked up in team 0.
                disTimeAlgorithm.m_DataProcess.Process(processinfo);
            }
            return 0;
        }

        private bool PickNoRepairChnData(int nChannelID, int teamID, int nInstantIndex, out DataProcessInfo info)
        { 
            // Fills info with one channel's points from the parser, with no repair and no rate
            // processing; returns whether the parser had data for the channel, and info is filled
            // either way.
            long dpos = 0;
            int nCount = 0;
            byte[] data = null; 
            bool bRetGetChannelData = m_ParseMultiFreqData.GetChannelData
                                      ( nChannelID, out dpos, out nCount, out data);            

            info.nSaveType = m_nSaveType;
            info.nChannelCount = 1;
            info.nInstantIndex = nInstantIndex;
            info.nDataPos = dpos;
            info.nPerChnCount = nCount;
            info.buffer = data;
            info.nSourceOffset = 0;
            info.nRepairOffset = 0;
            info.nRepairSaveType = m_nSaveType;
            info.nRepairChnnelCount = 1;

            info.dataoperator = null;
            info.bSingleChn = true;

            info.lstTmpBuffer = m_fltBuffer;
            if (m_fltBuffer.Length < nCount)
            {
                m_fltBuffer = null;
                info.lstTmpBuffer = new float[nCount];
                m_fltBuffer = info.lstTmpBuffer;
            }
            TimeGroup desgroup = GetSaveDataGroup() as TimeGroup;
            if (null != desgroup)
            {
                info.dataoperator = desgroup.GetDataOperator(teamID);
            }

            info.repair = null;
            info.bNeedProcessSampleRate = false;

            return bRetGetChannelData;
        }
        private bool PickRepairChnData
            (int nChannelID, int teamID, int nInstantIndex, int nRepairChnID, out DataProcessInfo info)
        {
            // Fills info with a two-channel buffer built from the parser data of a channel and its
            // repair channel; returns whether the first channel had data, otherwise the buffer
            // stays null and the count 0.
            byte[] repairdata = null;

            long dpos = 0;
            int nCount = 0;
            byte[] data = null;
            bool bRetGetChannelData =m_ParseMultiFreqData.GetChannelData
                                      ( nChannelID, out dpos, out nCount, out data);

            //tm通道 与 修正一样的通道 copy值的时候以32位计算 随机修正数据溢出
            if (true == bRetGetChannelData)
            {
                System.Diagnostics.Stopwatch pick = new System.Diagnostics.Stopwatch();
                pick.Start();
                long repairdPos = 0;
                int repairCount = 0;
                byte[] repairdata2 = null;

                m_ParseMultiFreqData.GetChannelData(nRepairChnID, out repairdPos, out repairCount, out repairdata2);
                // Both channels are cut to a common range: the smaller start position and the
                // smaller count, so 500 and 480 points give 480 pairs.
                if (dpos > repairdPos)
                {
                    dpos = repairdPos;
                }
                if (nCount > repairCount)
                {
                    nCount = repairCount;
                }
                // Each pair is this channel's value followed by the repair value, m_nDataByteSize
                // bytes each, so 480 points of 4 bytes need 3840 bytes.
                repairdata = new byte[nCount * 2 * m_nDataByteSize];
                for (int index = 0; index < nCount; index++)
                {
                    int offset1 = index * m_nDataByteSize * 2 ;
                    System.Buffer.BlockCopy(data, index * m_nDataByteSize,
                        repairdata, offset1, m_nDataByteSize);
                    System.Buffer.BlockCopy(repairdata2, index * m_nDataByteSize,
                        repairdata, offset1 + m_nDataByteSize, m_nDataByteSize);
                }
                pick.Stop();
                
            }
            info.nSaveType = m_nSaveType;
            info.nChannelCount = 2;
            info.nInstantIndex = nInstantIndex;
            info.nDataPos = dpos;
            info.nPerChnCount = nCount;
            info.buffer = repairdata;
            info.nSourceOffset = 0;
            info.nRepairOffset = 0;
            info.nRepairSaveType = m_nSaveType;
            info.nRepairChnnelCount = 2;

            info.dataoperator = null;
            info.bSingleChn = true;

            info.lstTmpBuffer = m_fltBuffer;
            if (m_fltBuffer.Length < nCount)
            {
                m_fltBuffer = null;
                info.lstTmpBuffer = new float[nCount];
                m_fltBuffer = info.lstTmpBuffer;
            }
            TimeGroup desgroup = GetSaveDataGroup() as TimeGroup;
            if (null != desgroup)
            {
                info.dataoperator = desgroup.GetDataOperator(teamID);
            }

            info.repair = null;
            info.bNeedProcessSampleRate = false;

            return bRetGetChannelData;
        }

        //波形存储方式
        //意义： 1、将数据进行分通道，在循环缓冲区中存放数据
        //      2、外界存放的时候需要以8通道进行存放
        public void PickOwnData(int teamID, int nInstantIndex, long nDataPos, int nPerChnCount, byte[] buffer)
        {  
            // Processes interleaved records of one team: team 0 has the configured column count,
            // other teams one column per algorithm. Each column with an algorithm is processed
            // with the whole buffer, plus a repair signal when the repair channel is in this group
            // and accepts it.
            int fileChannelCount = m_nFileChannelCount;
            List<TimeAlgorithm> lstTimeAlgorithm = null;
            if (0 != teamID)
            {
                lstTimeAlgorithm = GetTeamAlgorithm(teamID);
                fileChannelCount = lstTimeAlgorithm.Count;
            }
            DataProcessInfo desInfo;
            desInfo.nSaveType = m_nSaveType;
            desInfo.nChannelCount = fileChannelCount;
            desInfo.nInstantIndex = nInstantIndex;
            desInfo.nDataPos = nDataPos;
            desInfo.nPerChnCount = nPerChnCount;
            desInfo.buffer = buffer;
            desInfo.nSourceOffset = 0;
            desInfo.nRepairOffset = 0;
            desInfo.nRepairSaveType = m_nSaveType;
            desInfo.nRepairChnnelCount = fileChannelCount;

            desInfo.dataoperator = null;
            desInfo.bSingleChn = false;

            desInfo.lstTmpBuffer = m_fltBuffer;
            if (m_fltBuffer.Length <nPerChnCount)
            {
                m_fltBuffer = null;
                desInfo.lstTmpBuffer = new float[nPerChnCount];
                m_fltBuffer =desInfo.lstTmpBuffer;
            }
            TimeGroup desgroup = GetSaveDataGroup() as TimeGroup;
            if (null != desgroup)
            {
                desInfo.dataoperator = desgroup.GetDataOperator(teamID);
            }

            int chnGrpID;
            int chnMachineID;
            string chnMachineIP;
            int chnID;
            for (int i = 0; i < fileChannelCount; i++)
            {
                TimeAlgorithm disTimeAlgorithm = FindAlgorithmFromDataIndex(i,teamID);
                if (null == disTimeAlgorithm)
                {
                    continue;
                }

                TimeSignal repair = null;
                // Both branches process the same way; the repair branch only looks up a repair
                // signal first.
                if (true == disTimeAlgorithm.m_bExistRepairChn
                    && true == disTimeAlgorithm.GetRepairChn(out chnGrpID, out chnMachineIP, out chnID, out chnMachineID))
                {
                    if (chnGrpID == m_nChannelGroupID)
                    {
                        TimeAlgorithm repairAlg = FindTimeAlgorithm(chnID);
                        if (null != repairAlg
                            && true == repairAlg.IsRepairSignalValid(disTimeAlgorithm.GetDesTimeSignal()))
                        {
                            repair = repairAlg.GetDesTimeSignal();
                        }
                    }

                    
                    //处理数据
                    desInfo.repair = repair;
                    desInfo.bNeedProcessSampleRate = true;
                    disTimeAlgorithm.m_DataProcess.Process(desInfo);
                    continue;
                }

                //处理数据
                desInfo.repair = repair;
                desInfo.bNeedProcessSampleRate = true;
                disTimeAlgorithm.m_DataProcess.Process(desInfo);
            }
        }

        //波形存储方式 ,保存文件之后 再加载进来的数据的拾取
        public void PickData(AnalysisTime analysis, int nInstantIndex, long nDataPos, int nPerChnCount, byte[] buffer,
                             Dictionary<int, int> dicIndex, int nOneDataBytes)
        {
            // Processes records of a loaded file in which several groups' blocks lie one after
            // another; dicIndex maps a channel group ID to its block index, and a group missing
            // from it is taken as block 0.
            int nChannelIndex = 0;
            if (dicIndex.ContainsKey(m_nChannelGroupID))
            {
                nChannelIndex = dicIndex[m_nChannelGroupID];
            }

            // Byte offset of this group's block: points * bytes per record * block index, e.g.
            // 1000 * 24 * 2 = 48000.
            int nSourceOffset = nPerChnCount *nOneDataBytes* nChannelIndex;
            DataProcessInfo desInfo;
            desInfo.nSaveType = m_nSaveType;
            desInfo.nChannelCount = m_nFileChannelCount;
            desInfo.nInstantIndex = nInstantIndex;
            desInfo.nDataPos = nDataPos;
            desInfo.nPerChnCount = nPerChnCount;
            desInfo.buffer = buffer;
            desInfo.nSourceOffset = nSourceOffset;
            desInfo.nRepairOffset = 0;
            desInfo.nRepairSaveType = m_nSaveType;
            desInfo.nRepairChnnelCount = m_nFileChannelCount;
            desInfo.dataoperator = null;
            desInfo.bSingleChn = false;

            desInfo.lstTmpBuffer = m_fltBuffer;
            if (m_fltBuffer.Length < nPerChnCount)
            {
                m_fltBuffer = null;
                desInfo.lstTmpBuffer = new float[nPerChnCount];
                m_fltBuffer = desInfo.lstTmpBuffer;
            }

            TimeGroup desgroup = GetSaveDataGroup() as TimeGroup;
            if (null != desgroup)
            {
                desInfo.dataoperator = desgroup.GetDataOperator(0);
            }

            int chnGrpID;
            int chnMachineID;
            string chnMachineIP;
            int chnID;
            for (int i = 0; i < m_nFileChannelCount; i++)
            {
                TimeAlgorithm disTimeAlgorithm = FindAlgorithmFromDataIndex(i);
                if (null == disTimeAlgorithm)
                {
                    continue;
                }

                TimeSignal repair = null;
                int desNPerChnCount = 0;
                int desChnCount = m_nFileChannelCount;
                int desSaveType = m_nSaveType;
                // A repair channel may belong to any group of the analysis; its offset, save type
                // and channel count then describe that group's block, otherwise they stay this
                // group's values with offset 0.
                if (true == disTimeAlgorithm.m_bExistRepairChn
                    && true == disTimeAlgorithm.GetRepairChn(out chnGrpID, out chnMachineIP, out
                                                              chnID, out chnMachineID))
                {
                    TimeAlgorithm repairAlg = analysis.FindTimeAlg(chnGrpID, chnMachineIP, chnID);
                    TimeGroup repairGrp = analysis.FindTimeGroup(chnGrpID, chnMachineIP);
                    if (null != repairAlg && (null != repairGrp) && true==repairAlg.IsRepairSignalValid(disTimeAlgorithm.GetDesTimeSignal()))
                    {
                        nChannelIndex = 0;
                        if (dicIndex.ContainsKey(chnGrpID))
                        {
                            nChannelIndex = dicIndex[chnGrpID];
                        }
                        desNPerChnCount = nPerChnCount * nOneDataBytes * nChannelIndex;
                        repair = repairAlg.GetDesTimeSignal();
                        desSaveType = repairGrp.m_nSaveType;
                        desChnCount = repairGrp.m_nFileChannelCount;
                    }
                }
                //处理数据
                desInfo.repair = repair;
                desInfo.nRepairOffset = desNPerChnCount;
                desInfo.nRepairSaveType = desSaveType;
                desInfo.nRepairChnnelCount = desChnCount;
                desInfo.bNeedProcessSampleRate = true;
                disTimeAlgorithm.m_DataProcess.Process(desInfo);
            }
        }

        //重采样数据
        public override bool ResampleData(float fltSourFreq, float fltReSampleFreq, 
            int nInstantIndex, double dbStart,double dbEnd, bool bAllInstant, bool bContinueSample,Action<string> eventstring)
        {
            // Resamples team 0 from fltSourFreq to fltReSampleFreq between dbStart and dbEnd
            // seconds into the associated group's team 0 file, chunk by chunk; other teams are not
            // touched. Returns false without an associated TimeGroup, or when a chunk fails after
            // a message box is shown.
            TimeGroup desgroup = m_AssociateGroup as TimeGroup;
            if (null == desgroup)
            {
                return false;
            }

            SourceDataOperator dataOperator = GetDataOperator(0);
            // A chunk holds about 1 MiB of records: with 24-byte records that is 1048576 / 24 =
            // 43690 records.
            int nDataBytesCount = 1024 * 1024;
            int nPerReadNum = (int)(nDataBytesCount / (dataOperator.CountToByte(1)));
            Dictionary<int, ResampleEx> dic = new Dictionary<int, ResampleEx>();
            // One resampler per column that has an algorithm, keyed by column index; ResampleTask
            // skips the other columns.
            for (int i = 0; i < m_nFileChannelCount; ++i)
            {
                TimeAlgorithm disTimeAlgorithm = FindAlgorithmFromDataIndex(i);
                if (null == disTimeAlgorithm)
                {
                    continue;
                }
                ResampleEx resample = new ResampleEx();
                dic[i] = resample;
            }
			
            // Output positions scale by target over source: 10000 to 2000 Hz gives 0.2.
            double dbCoef = fltReSampleFreq / fltSourFreq;
            // The inverse ratio is kept for the decimation step used by rennelia channels. Example:
            // 10000 to 2000 Hz gives 5.
            m_dbReSampleCoief = fltSourFreq / fltReSampleFreq;
            long nTotalRead = 0;
            long nReaded = 0;
            // Progress text is a localized prefix with the group ID plus one; each callback
            // appends the percentage read so far, rounded to two places.
            string strText = ObdeVio.MultiLanguage.GetText(1334) + (m_nChannelGroupID+1) + ObdeVio.MultiLanguage.GetText(1335);
            string strProgress;
            // Seconds become point positions at the source rate: 1.5 s at 10000 Hz is point 15000.
            long nDBStart = (long)(dbStart*fltSourFreq);
            long nDBEnd = (long)(dbEnd * fltSourFreq);
            if (bContinueSample)
            {
                List<DATAPOS> pos;
                // Continuous data: only the stored sections inside the range are read, and each
                // keeps its place in time shifted so dbStart maps to 0; a section at 25000 with
                // start 15000 and factor 0.2 is written from 2000.
                dataOperator.GetExistDatSection(0, nDBStart, nDBEnd - nDBStart, out pos);
                for (int j = 0; j < pos.Count; ++j)
                {
                    nTotalRead += pos[j].nPerDataCount;
                }
                for (int j=0;j<pos.Count;++j)
                {
                    long nReadPos = pos[j].nTotalDataPos;
                    long nPerChn = pos[j].nPerDataCount;
                    foreach (KeyValuePair<int, ResampleEx> resample in dic)
                    {
                        // Every resampler is given the length of the section about to be read.
                        resample.Value.SetParams(fltSourFreq, fltReSampleFreq, nPerChn);
                    }
                    long nSavePos = (long)((nReadPos-nDBStart)*dbCoef);
                    if (nSavePos < 0)
                    {
                        nSavePos = 0;
                    }
                    long nTempReadPos = nReadPos;
                    long nReadCount =nPerChn/nPerReadNum;
                    // Full chunks first, then the remainder; ReadDataAndResample advances both the
                    // read and the save position.
                    for (long i = 0; i < nReadCount; i++)
                    {
                        if (false == ReadDataAndResample(desgroup, dic, 0, ref nTempReadPos, nPerReadNum, ref nSavePos, 0))
                        {
                            // A failure releases the shared buffer and shows a localized message
                            // before returning false.
                            m_resamplebuffer = null;
                            System.Windows.Forms.MessageBox.Show(ObdeVio.MultiLanguage.GetText(1336));
                            return false;
                        }

                        if (null != eventstring)
                        {
                            nReaded += nPerReadNum;
                            double dbFinish = 100 * nReaded/ ((double)nTotalRead);
                            strProgress = strText + ExtFun.Round(dbFinish, 2) + "%";
                            eventstring(strProgress);
                        }
                    }
                    if (0 != (nPerChn % nPerReadNum))
                    {
                        int nLeavCount =(int) (nPerChn % nPerReadNum);
                        if (false == ReadDataAndResample(desgroup, dic, 0, ref nTempReadPos, nLeavCount, ref nSavePos, 0))
                        {
                            m_resamplebuffer = null;
                            System.Windows.Forms.MessageBox.Show(ObdeVio.MultiLanguage.GetText(1337));
                            return false;
                        }

                        if (null != eventstring)
                        {
                            nReaded += nLeavCount;
                            double dbFinish = 100 * nReaded / ((double)nTotalRead);
                            strProgress = strText + ExtFun.Round(dbFinish, 2) + "%";
                            eventstring(strProgress);
                        }
                    }
                }
            }
            else
            {
                // Triggered data: the range length snaps to the instant block size when it is
                // within one point of it, so 1023 becomes 1024.
                int nPerChn = (int)(nDBEnd - nDBStart);
                int nInstantSize = GetHardInstantBlockSize();
                //防止外部点序列统计不是趋近瞬态点数的
                if (Math.Abs(nPerChn - nInstantSize)<2)
                {
                    nPerChn = nInstantSize;
                }
                int nInstantCount = dataOperator.GetInstantBlockCount();
                // Progress covers either every block or only the requested one.
                if (true == bAllInstant)
                {
                    nTotalRead = nInstantCount * nPerChn;
                }
                else
                {
                    nTotalRead = nPerChn;
                }

                int nReadCount = nPerChn / nPerReadNum;
                int nNeedInstantIndex = 0;
                for (int i = 0; i < nInstantCount; ++i)
                {
                    long nSavePos = 0;
                    long nReadPos = nDBStart;
                    // A single requested block is written to block 0 of the output, while with
                    // bAllInstant each block keeps its index; every block is read from dbStart and
                    // written from position 0.
                    if(false==bAllInstant)
                    {
                        nNeedInstantIndex = 0;
                        if (nInstantIndex != i)
                        {
                            continue;;
                        }
                    }
                    else
                    {
                        nNeedInstantIndex = i;
                    }
                    foreach (KeyValuePair<int, ResampleEx> resample in dic)
                    {
                        resample.Value.SetParams(fltSourFreq, fltReSampleFreq, nPerChn);
                    }
                    for (int j = 0; j < nReadCount; j++)
                    {
                        if (false == ReadDataAndResample(desgroup, dic, i, ref nReadPos, nPerReadNum, ref nSavePos, nNeedInstantIndex))
                        {
                            m_resamplebuffer = null;
                            System.Windows.Forms.MessageBox.Show(ObdeVio.MultiLanguage.GetText(1338));
                            return false;
                        }
                        if (null != eventstring)
                        {
                            nReaded += nPerReadNum;
                            double dbFinish = 100 * nReaded / ((double)nTotalRead);
                            strProgress = strText + ExtFun.Round(dbFinish, 2) + "%";
                            eventstring(strProgress);
                        }
                    }
                    if (0 != (nPerChn % nPerReadNum))
                    {
                        int nLeavCount = nPerChn % nPerReadNum;
                        if (false == ReadDataAndResample(desgroup, dic, i, ref nReadPos, nLeavCount, ref nSavePos, nNeedInstantIndex))
                        {
                            m_resamplebuffer = null;
                            System.Windows.Forms.MessageBox.Show(ObdeVio.MultiLanguage.GetText(1339));
                            return false;
                        }
                        if (null != eventstring)
                        {
                            nReaded += nLeavCount;
                            double dbFinish = 100 * nReaded / ((double)nTotalRead);
                            strProgress = strText + ExtFun.Round(dbFinish, 2) + "%";
                            eventstring(strProgress);
                        }
                    }
                }
            }

            // The shared output buffer is released after a successful pass too.
            m_resamplebuffer = null;
            return true;
        }

        protected bool PickResampleData(Dictionary<int, ResampleEx> dic, int nPerChnCount, byte[] buffer,
                                        out int nResampleCount, out byte[] resamplebuffer)
        {
            // Prepares the shared output buffer and resamples one chunk of nPerChnCount points per
            // column. The size comes from the first resampler only: its expected count plus 1024
            // (at least 1024), times the columns, times 4 bytes, so an expected 2000 with 8
            // columns gives 3024 * 8 * 4 = 96768 bytes. Returns false when no column produced
            // points.
            nResampleCount = 0;
            resamplebuffer = null;
            // Both shared values are cleared before any task is queued, so rennelia tasks wait for
            // this chunk's count, not the previous one's.
            m_bGetCount = false;
            m_nResampleCount = 0;
            foreach (KeyValuePair<int, ResampleEx> resample in dic)
            {
                int nTempCount = resample.Value.CalCount(nPerChnCount)+1024;
                if (nTempCount < 1024)
                {
                    nTempCount = 1024;
                }
                int nNeededLength=nTempCount * m_nFileChannelCount * 4;
                if (null == m_resamplebuffer||nNeededLength>m_resamplebuffer.Length)
                {
                    resamplebuffer = new byte[nTempCount * m_nFileChannelCount * 4];
                    m_resamplebuffer = resamplebuffer;
                    break;
                }
                resamplebuffer = m_resamplebuffer;
                break;
            }

            bool bRes = ResampleData(dic, nPerChnCount, buffer);
            nResampleCount = m_nResampleCount;

            return bRes;
        }
        
        public void ResampleTask(object obj)
        {
            // Thread-pool worker for one column: extracts the column as doubles, resamples it (or
            // decimates a rennelia column) and writes the result into that column of
            // m_resamplebuffer. Every path, exceptions included, ends by setting the column's
            // event so ResampleData stops waiting.
            ResampleParam param=(ResampleParam)obj;

            try
            {
                TimeAlgorithm timeAlgorithm = FindAlgorithmFromDataIndex(param.nIndex);
                if (null == timeAlgorithm)
                {
                    param.resampleevent.Set();
                    return;
                }

                if (false==param.dic.ContainsKey(param.nIndex))
                {
                    param.resampleevent.Set();
                    return;
                }
                ResampleEx resample= param.dic[param.nIndex];

                // Pulls column nIndex out of the interleaved chunk as doubles.
                double[] retDouble = ProcessStoreData.PickDataTodouble(m_nInstrumentType, m_nSaveType, m_nFileChannelCount,
                                                        param.nIndex, param.nPerChnCount, param.buffer, 0);

                double[] ret;
                // Rennelia channels wait until a non-rennelia channel has published m_nResampleCount, so
                // every column has the same length. If no non-rennelia channel is present the wait
                // never ends.
                if (timeAlgorithm.GetDesTimeSignal().GetTimeAttri().IsRotateRennelia())
                {
                    // 需要保证总个数和以前的一样，直接使用插值法无法保证
                    while (false == m_bGetCount)
                    {
                        // The flag is polled every 300 ms.
                        System.Threading.Thread.Sleep(300);
                    }

                    ret = new double[m_nResampleCount];
                    if (timeAlgorithm.IsAllDataRotateValue())
                    {
                        // Rennelia values are taken by plain decimation, never interpolation.
                        // Example: a ratio of 5 keeps every 5th point, and a ratio below 1 keeps
                        // every point.
                        int nTimeSlot = (int)m_dbReSampleCoief;
                        if (nTimeSlot < 1)
                        {
                            nTimeSlot = 1;
                        }
                        int points = param.nPerChnCount / nTimeSlot;

                        // When decimation yields fewer points than the shared count, the last
                        // value is repeated: 1000 points at a ratio of 5 give 200, so with a count
                        // of 202 the last two outputs copy point 199.
                        int n = m_nResampleCount;
                        if (n > points)
                        {
                            n = points;
                        }
                        for (int i = 0; i < n; ++i)
                        {
                            ret[i] = retDouble[i * nTimeSlot];
                        }

                        for (int i = n; i < m_nResampleCount; ++i)
                        {
                            ret[i] = ret[n - 1];
                        }
                    }
                    else
                    {
                        // Rennelia columns that are not all rotate values copy their first points
                        // unchanged, and outputs beyond the input stay 0.
                        int n = m_nResampleCount;
                        if (n > param.nPerChnCount)
                        {
                            n = param.nPerChnCount;
                        }
                        for (int i = 0; i < n; ++i)
                        {
                            ret[i] = retDouble[i];
                        }
                    }

                }
                else
                {
                    // A non-rennelia column sets the shared flag once its result exists, which
                    // releases the waiting rennelia tasks.
                    ret = resample.Cal(retDouble, retDouble.Length, 0);

                    m_bGetCount = true;
                }

                

                // An empty result leaves this column unwritten in the output buffer.
                if (null == ret|| 0==ret.Length)
                {
                    retDouble = null;
                    param.resampleevent.Set();
                    return;
                }



                // Each non-rennelia task writes m_nResampleCount while rennelia tasks read it, so all
                // resamplers must give the same count.
                m_nResampleCount = ret.Length;
                // Writes the result into column nIndex of the interleaved output buffer in the
                // group's save type.
                ProcessStoreData.PickFloatDataToSaveType(m_nInstrumentType, m_nSaveType, m_nFileChannelCount,
                                                        param.nIndex, m_nResampleCount, m_resamplebuffer, 0, ret);
                retDouble = null;
               
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace);
            }
            param.resampleevent.Set();
        }

        protected bool ResampleData(Dictionary<int, ResampleEx> dic, int nPerChnCount, byte[] buffer)
        {
            // Queues one ResampleTask per column and waits for each in turn, at most 100 s apiece,
            // then checks whether any column produced a count.
            System.Threading.ManualResetEvent[] resampleevent = new System.Threading.ManualResetEvent[m_nFileChannelCount];
            // Every column is queued, even those without an algorithm; their tasks return at once.
            for (int ichn = 0; ichn < m_nFileChannelCount; ichn++)
            {
                ResampleParam param=new ResampleParam();
                param.nIndex = ichn;
                param.dic = dic;
                param.buffer = buffer;
                param.nPerChnCount = nPerChnCount;
                param.resampleevent = new System.Threading.ManualResetEvent(false);
                param.resampleevent.Reset();
                resampleevent[ichn] = param.resampleevent;
                System.Threading.ThreadPool.QueueUserWorkItem(
                    new System.Threading.WaitCallback(ResampleTask), param);
            }
           
            for (int i = 0; i < resampleevent.Length; i++)
            {
                resampleevent[i].WaitOne(100000);
                resampleevent[i].Close();
            }
            if (0 == m_nResampleCount)
            {
                return false;
            }

            return true;
        }
        
        private bool ReadDataAndResample(TimeGroup desgroup, Dictionary<int, ResampleEx> dic, int nInstantIndex, 
            ref long nReadPos, int nPerReadCount, ref long nSavePos, int nSaveInstantIndex)
        {
            // Reads one chunk of team 0 at nReadPos, resamples it and writes the result to the
            // destination group at nSavePos. The read position advances even on a short read; only
            // a short read returns false, and a chunk that yields no points writes nothing but
            // still returns true.
            byte[] aData = null;
            int nCount = GetDataOperator(0).ReadSerialData(-1, nInstantIndex, nReadPos, nPerReadCount, ref aData, 0);
            nReadPos += nPerReadCount;
            if (nCount != nPerReadCount)
            {
                aData = null;
                return false;
            }
            int nRetCount;
            byte[] ResampledData;
            if (PickResampleData(dic,nCount,aData, out nRetCount, out ResampledData))
            {
                desgroup.GetDataOperator(0).SaveSerialData(nSaveInstantIndex, nSavePos, nRetCount, ResampledData, 0);
                nSavePos += nRetCount;
            }
            aData = null;
            ResampledData = null;
            return true;
        }

        public override bool DeleteData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            // Cuts dbStart to dbEnd seconds out of every team, writing the kept data into the
            // associated group's operators; returns false only when there is no associated
            // TimeGroup.
            TimeGroup desgroup= m_AssociateGroup as TimeGroup;
            if (null == desgroup)
            {
                return false;
            }

            List<int> lstTeamCount = GetTeamCount();
            for (int i = 0; i < lstTeamCount.Count; ++i)
            { 
                 SourceDataOperator desOperator=desgroup.GetDataOperator(lstTeamCount[i]);
                 DeleteData(desOperator, lstTeamCount[i], dbStart, dbEnd, eventstring);
            }
			
            return true;
        }

        private void DeleteData(SourceDataOperator desOperator,int teamID, double dbStart, double dbEnd, Action<string> eventstring)
        {
            //输出文件操作对象
            float fltSampleFreq = GetHardSampleFreq(teamID);
            SourceDataOperator dataOperator = GetDataOperator(teamID);
            // The start is truncated and the end rounded up to whole points: at 1000 Hz, 2.0 to
            // 3.5 s gives 2000 to 3500, a cut of 1500, so a point at 4000 is written to 2500.
            long nDelayStart = (long)(fltSampleFreq * dbStart);
            long nDelayEnd = (long)Math.Ceiling(fltSampleFreq * dbEnd);
            long nDelCount = nDelayEnd - nDelayStart;
            long nTotalDataCount = dataOperator.GetTotalDataCount();
            int nDataBytesCount = 1024 * 1024;
            int nPerReadNum = (int)(nDataBytesCount / (dataOperator.CountToByte(1)));
            
            List<DATAPOS> lstPos1;
            dataOperator.GetExistDatSection(0, 0, nDelayStart, out lstPos1);
            List<DATAPOS> lstPos2;
            dataOperator.GetExistDatSection(0, nDelayEnd, nTotalDataCount - nDelayEnd, out lstPos2);

            string strText = ObdeVio.MultiLanguage.GetText(1334) + (m_nChannelGroupID+1) + ObdeVio.MultiLanguage.GetText(1340);
            string strProgress;
            long nReadCount = 0;
            long nTotalCount = 0;
            // Progress is measured against the points actually kept, both sides of the cut
            // together.
            for (int i = 0; i < lstPos1.Count; i++)
            {
                nTotalCount += (lstPos1[i].nPerDataCount);
            }
            for (int i = 0; i < lstPos2.Count; i++)
            {
                nTotalCount += (lstPos2[i].nPerDataCount);
            }

            for (int i = 0; i < lstPos1.Count; ++i)
            {
                long nReadPos = lstPos1[i].nTotalDataPos;
                long nPerChn = lstPos1[i].nPerDataCount;
                long nReadCount1 = nPerChn / nPerReadNum;
                long nSavePos = nReadPos;
                for (long j = 0; j < nReadCount1; j++)
                {
                    byte[] data = null;
                    int nRet = dataOperator.ReadSerialData(-1, 0, nReadPos, nPerReadNum,ref data,0);
                    desOperator.SaveSerialData(0, nSavePos, nRet, data, 0);
                    nSavePos += nPerReadNum;
                    nReadPos += nPerReadNum;

                    nReadCount += nPerReadNum;
                    double dbFinish = 100 * nReadCount / ((double)nTotalCount);
                    strProgress = strText + ExtFun.Round(dbFinish, 2) + "%";
                    if (null != eventstring)
                    {
                        eventstring(strProgress);
                    }
                    data = null;
                }

                if (0 != (nPerChn % nPerReadNum))
                {
                    long nLeavCount1 = nPerChn % nPerReadNum;
                    byte[] data = null;
                    int nRet = dataOperator.ReadSerialData(-1, 0, nReadPos, nLeavCount1,ref data,0);
                    desOperator.SaveSerialData(0, nSavePos, nRet, data, 0);
                    nReadCount += nLeavCount1;
                    double dbFinish = 100 * nReadCount / ((double)nTotalCount);
                    strProgress = strText + ExtFun.Round(dbFinish, 2) + "%";
                    if (null != eventstring)
                    {
                        eventstring(strProgress);
                    }
                    data = null;
                }
            }
            for (int i = 0; i < lstPos2.Count; ++i)
            {
                long nReadPos = lstPos2[i].nTotalDataPos;
                long nPerChn = lstPos2[i].nPerDataCount;
                long nReadCount1 = nPerChn / nPerReadNum;
                long nSavePos = nReadPos - nDelCount;
                for (long j = 0; j < nReadCount1; j++)
                {
                    byte[] data = null;
                    int nRet = dataOperator.ReadSerialData(-1, 0, nReadPos, nPerReadNum,ref data,0);
                    desOperator.SaveSerialData(0, nSavePos, nRet, data, 0);
                    nSavePos += nPerReadNum;
                    nReadPos += nPerReadNum;

                    nReadCount += nPerReadNum;
                    double dbFinish = 100 * nReadCount / ((double)nTotalCount);
                    strProgress =  strText + ExtFun.Round(dbFinish, 2) + "%";
                    if (null != eventstring)
                    {
                        eventstring(strProgress);
                    }
                    data = null;
                }

                if (0 != (nPerChn % nPerReadNum))
                {
                    long nLeavCount1 = nPerChn % nPerReadNum;
                    byte[] data = null;
                    int nRet = dataOperator.ReadSerialData(-1, 0, nReadPos, nLeavCount1, ref data, 0);
                    desOperator.SaveSerialData(0, nSavePos, nRet, data, 0);
                    nReadCount += nLeavCount1;
                    double dbFinish = 100 * nReadCount / ((double)nTotalCount);
                    strProgress = strText + ExtFun.Round(dbFinish, 2) + "%";
                    if (null != eventstring)
                    {
                        eventstring(strProgress);
                    }
                    data = null;
                }
            }
        }
        public override bool DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd, Action<string> eventstring)
        {
            // Cuts dbStart to dbEnd out of each team's own file in place; returns false if any
            // team file is missing, but still handles the others.
            List<int> teamIds = GetTeamCount();
            bool bRet = true;
            for (int i = 0; i < teamIds.Count; ++i)
            {
                int fileChannelCount = GetTeamChannelCount(teamIds[i]);
                if (false == DeleteOwnData(teamIds[i], fileChannelCount, dbStart, dbEnd, eventstring))
                {
                    bRet = false;
                }
            }

            return bRet;
        }
        private bool DeleteOwnData(int teamID,int fileChannelCount, double dbStart,double dbEnd,Action<string> eventstring)
        {			
            //输出文件操作对象
            float fltSampleFreq = GetHardSampleFreq(teamID);
            SourceDataOperator dataOperator = GetDataOperator(teamID);
            string strTm = dataOperator.DataFilePath;
            if (false == System.IO.File.Exists(strTm))
            {
                return false;
            }
            string sTempFile = ObdeVio.Utility.GetTempFilePath(strTm);
           
            SourceDataOperator tempOperator = new SourceDataOperator();
            tempOperator.SetParam(m_SampleDataCollect, m_nDataByteSize, GetHardInstantBlockSize(),
                                        fltSampleFreq, fileChannelCount, 0);
            tempOperator.OpenFile(System.IO.Path.GetDirectoryName(sTempFile),
				                 System.IO.Path.GetFileNameWithoutExtension(sTempFile),
				                 m_strFileSuffix,true,false,true);
            //保存文件头
            WriteSingleFileHeader(fileChannelCount,teamID, tempOperator, 1);
     
            //轮询删除数据
            DeleteData(tempOperator,teamID,dbStart,dbEnd,eventstring);
            //关闭操作的文件
            dataOperator.CloseFile();
            tempOperator.CloseFile();
            System.IO.File.Copy(sTempFile, strTm, true);
            System.IO.File.Delete(sTempFile);
			// The reopen uses the temporary file's directory with the original file's name,
			// without creating it.
			dataOperator.OpenFile(System.IO.Path.GetDirectoryName(sTempFile),
				                 System.IO.Path.GetFileNameWithoutExtension(strTm),
				                 m_strFileSuffix,false,true,true);
   
            return true;
        }
        public override bool DeleteData(float fltSampleFreq, List<Start_End> lstStartEnd, Action<string> eventstring)
        {
            // Removes several time ranges from team 0 in one pass into the associated group. The
            // kept stretches lie before the first range, between consecutive ranges and after the
            // last; each is moved back by the count Start_End.GetDelCount gives for its position.
            if (null == lstStartEnd || 0 == lstStartEnd.Count)
            {
                return false;
            }

            TimeGroup desgroup = m_AssociateGroup as TimeGroup;
            if (null == desgroup)
            {
                return false;
            }

            SourceDataOperator dataOperator = GetDataOperator(0);
            // The passed rate is replaced by team 0's hardware rate, which converts every range to
            // points.
            fltSampleFreq = GetHardSampleFreq(0); 

            long nTotalDataCount = dataOperator.GetTotalDataCount();
            List<List<DATAPOS>> lstLstDataPos = new List<List<DATAPOS>>();
            List<long> lstDelCount = new List<long>();
            for (int i = 0; i < lstStartEnd.Count; i++)
            {
                Start_End disEnd = lstStartEnd[i];
                //平均值区域起始位置
                long nDisStartPos = disEnd.GetStartPos(fltSampleFreq);
                long nDisEndPos = disEnd.GetEndPos(fltSampleFreq);

                List<DATAPOS> lstDataPos = null;
                long nAreaDelCount = 0;
                if (0 == i)
                {
                    // The stretch before the first range is not moved.
                    dataOperator.GetExistDatSection(0, 0, nDisStartPos, out lstDataPos);
                    nAreaDelCount = 0;

                }

                else
                {
                    Start_End lastAreaEnd = lstStartEnd[i - 1];
                    long nLastAreaStartPos = lastAreaEnd.GetStartPos(fltSampleFreq);
                    long nLastAreaEndPos = lastAreaEnd.GetEndPos(fltSampleFreq);
                    // A middle stretch is read only when this range starts after the previous one
                    // ends, so overlapping or out-of-order ranges add no stretch here.
                    if (nDisStartPos > nLastAreaEndPos)
                    {
                        dataOperator.GetExistDatSection(0, nLastAreaEndPos, nDisStartPos - nLastAreaEndPos, out lstDataPos);
                        //删除区域的数据个数
                        nAreaDelCount = Start_End.GetDelCount(lstStartEnd, i, fltSampleFreq);
                    }
                }
                
                if (null != lstDataPos && lstDataPos.Count > 0)
                {
                    lstLstDataPos.Add(lstDataPos);
                    lstDelCount.Add(nAreaDelCount);
                }

            }

            {
                // The stretch after the last range is added when it holds stored data, with the
                // count GetDelCount gives for all ranges.
                Start_End disEnd = lstStartEnd[lstStartEnd.Count - 1];
                long nDisEndPos = disEnd.GetEndPos(fltSampleFreq);

                List<DATAPOS> lstDataPos = null;
                dataOperator.GetExistDatSection(0, nDisEndPos, nTotalDataCount - nDisEndPos, out lstDataPos);

                if (null != lstDataPos && lstDataPos.Count > 0)
                {
                    lstLstDataPos.Add(lstDataPos);
                    //删除区域的数据个数
                    lstDelCount.Add(Start_End.GetDelCount(lstStartEnd, lstStartEnd.Count, fltSampleFreq));
                }

            }

            //计算总的数据长度
            long nExiteDataCount = 0;
            for (int i = 0; i < lstLstDataPos.Count; i++)
            {
                List<DATAPOS> lstDataPos = lstLstDataPos[i];
                if (null == lstDataPos || 0 == lstDataPos.Count)
                {
                    continue;
                }
                for (int j = 0; j < lstDataPos.Count; j++)
                {
                    nExiteDataCount += (lstDataPos[j].nPerDataCount);
                }
            }

            // Stretches and counts are added in pairs, so the lists match whenever at least one
            // stretch exists.
            if (lstLstDataPos != null  && lstDelCount != null && lstLstDataPos.Count > 0 && (lstLstDataPos.Count == lstDelCount.Count))
            {
                long nReadedCount = 0;
                int nTeamCount=GetTeamChannelCount(0);
                float[] aLastValue = new float[nTeamCount];
                bool bIsFirst = true;
                for (int i = 0; i < lstLstDataPos.Count; i++)
                {
                    List<DATAPOS> lstDataPos = lstLstDataPos[i];
                    long nDelCount = lstDelCount[i];
                    if (null == lstDataPos || 0 == lstDataPos.Count)
                    {
                        continue;
                    }
                    DelData(eventstring,desgroup, ref nReadedCount, nExiteDataCount,lstDataPos, nDelCount, aLastValue, ref bIsFirst);
                }
            }
            return true;
        }

        private void DelData(Action<string> eventstring, TimeGroup desgroup, ref long nExistReadCount, 
            long nTotalDataCount,List<DATAPOS> lstDatasction,long delCount, float[] lastValue, ref bool isFirst)
        {
            // Copies every section of one kept stretch from team 0 to the destination's team 0,
            // each point moved back by delCount; nExistReadCount accumulates across calls, so
            // progress runs over the whole deletion.
            SourceDataOperator dataOperator = GetDataOperator(0);
            SourceDataOperator destOperator = desgroup.GetDataOperator(0);

            int nDataBytesCount = 1024 * 1024;
            int nPerReadNum = (int)(nDataBytesCount / (dataOperator.CountToByte(1)));

            string strText = ObdeVio.MultiLanguage.GetText(1334) + (m_nChannelGroupID + 1) + ObdeVio.MultiLanguage.GetText(1340);
            string strProgress;
            
            for (int i = 0; i < lstDatasction.Count; i++)
            {
                long nReadPos = lstDatasction[i].nTotalDataPos;
                long nPerChn = lstDatasction[i].nPerDataCount;
                long nReadCount = nPerChn / nPerReadNum;
                long nSavePos = nReadPos- delCount;
           
                for (long j = 0; j < nReadCount; j++)
                {
                    byte[] aData = null;
                    int nCount = dataOperator.ReadSerialData(-1, 0, nReadPos, nPerReadNum,ref aData,0);
                    destOperator.SaveSerialData(0, nSavePos, nCount, aData, 0);
                    nSavePos += nPerReadNum;
                    nReadPos += nPerReadNum;
                    nExistReadCount += nPerReadNum;

                    double dbFinish = 100 * nExistReadCount / ((double)nTotalDataCount);
                    strProgress =  strText + ExtFun.Round(dbFinish, 2) + "%";

                    if (null != eventstring)
                    {
                        eventstring(strProgress);
                    }
                    aData = null;
                }

                if (0 != (nPerChn % nPerReadNum))
                {
                    long nLeavCount = nPerChn % nPerReadNum;
                    byte[] aData = null;
                    int nCount = dataOperator.ReadSerialData(-1, 0, nReadPos, nLeavCount,ref aData,0);
                    destOperator.SaveSerialData(0, nSavePos, nCount, aData, 0);
                    nExistReadCount += nLeavCount;

                    double dbFinish = 100 * nExistReadCount / ((double)nTotalDataCount);
                    strProgress =  strText + ExtFun.Round(dbFinish, 2) + "%";

                    if (null != eventstring)
                    {
                        eventstring(strProgress);
                    }
                    aData = null;
                }
            }  
        }

        private void ConvertData(int nReadCount,byte[] aData, float[] lastValue,ref bool isFirst)
        {
            // Turns cumulative readings in a chunk into one continuous series, only when the query
            // value "IsProgressData" parses to 1. From the second chunk on, each channel is
            // shifted by its last value minus the chunk's first value and written back into aData;
            // last 10 and first 2 add 8, so 2, 3 become 10, 11. The chunk's last row is kept for
            // the next call.
            string sIsProgress = m_Query.GetDataValue("IsProgressData");
            int nIsProgress = 0;
            if (!string.IsNullOrEmpty(sIsProgress))
            {
                int.TryParse(sIsProgress, out nIsProgress);
            }
            //要进行转化为累计值
            if (nIsProgress != 1)
            {	 
                return;
            }

            int nChnCount = GetTeamChannelCount(0);
            long nTotalCount = nReadCount * nChnCount;
            float[] pData = new float[nTotalCount];
            ProcessStoreData.PickData(nTotalCount, aData, ref pData);
         
            if (true == isFirst)
            {
                isFirst = false;
            }
            else
            {
                float[] tempvalue = new float[lastValue.Length];
                for (int i = 0; i < tempvalue.Length; ++i)
                {
                    tempvalue[i] = lastValue[i] - pData[i];
                }
                for (int i = 0; i < pData.Length; ++i)
                {
                    pData[i] += tempvalue[i % nChnCount];
                }
                Buffer.BlockCopy(pData, 0, aData, 0, aData.Length);
            }

            for (int i = 0; i < nChnCount; ++i)
            {
                lastValue[i] = pData[(nReadCount - 1) * nChnCount + i];
            }
        }

        public override bool CombineData(Group group, long saveStartPos)
        {
            // Appends this group's stored team 0 sections into another time group's team 0 at
            // saveStartPos; returns false when that group is not a TimeGroup or nothing is stored.
            if (null == group || false == (group is TimeGroup))
            {
                return false;
            }
            
            SourceDataOperator sourceOperator = GetDataOperator(0);
            long totalDataCount = sourceOperator.GetTotalDataCount();
            List<DATAPOS> lstDatasction;
            sourceOperator.GetExistDatSection(0, 0, totalDataCount, out lstDatasction);
            if (0 == lstDatasction.Count)
            {
                return false;
            }
            
            TimeGroup destTimeGroup = group as TimeGroup;
            SourceDataOperator destOperator = destTimeGroup.GetDataOperator(0);
           
            CombineData(sourceOperator, destOperator,lstDatasction, saveStartPos);

            return true;
        }

        private void CombineData(SourceDataOperator sourcefile, SourceDataOperator desfile, List<DATAPOS> lstDatasction, long saveStartPos)
        {
            int nDataBytesCount = 1024 * 1024;
            // Sections keep their spacing, shifted by saveStartPos: a section at 0 with 5000
            // points and a start of 20000 fills 20000 to 24999.
            int nPerReadNum = (int)(nDataBytesCount / (sourcefile.CountToByte(1)));

            for (int i = 0; i < lstDatasction.Count; i++)
            {
                long nReadPos = lstDatasction[i].nTotalDataPos;
                long nPerChn = lstDatasction[i].nPerDataCount;

                long nReadCount = nPerChn / nPerReadNum;
                long nSavePos = nReadPos + saveStartPos; 
                for (long j = 0; j < nReadCount; j++)
                {
                    byte[] aData = null;
                    int nCount = sourcefile.ReadSerialData(-1, 0, nReadPos, nPerReadNum,ref aData,0);
                    desfile.SaveSerialData(0, nSavePos, nCount, aData, 0);
                    nSavePos += nPerReadNum;
                    nReadPos += nPerReadNum;
                    aData = null;
                }

                if (0 != (nPerChn % nPerReadNum))
                {
                    long nLeavCount = nPerChn % nPerReadNum;
                    byte[] aData = null;
                    int nCount = sourcefile.ReadSerialData(-1, 0, nReadPos, nLeavCount,ref aData,0);
                    
                    desfile.SaveSerialData(0, nSavePos, nCount, aData, 0);
                    aData = null;
                }
            }
        }

        public override bool IntercepteOwnData(float fltSampleFreq,List<DATAPOS> lstPos, Action<string> eventstring)
        {
            // Keeps only the ranges in lstPos in every team file that exists: a temporary file
            // receives those ranges back to back from position 0 and then replaces the original.
            // Returns true even when a file is missing.
            List<int> teamIDs = GetTeamCount();
            bool bRet = true;
            for (int i = 0; i < teamIDs.Count; ++i)
            {
                int teamID = teamIDs[i];
                int fileChannelCount = GetTeamChannelCount(teamID);

                SourceDataOperator dataOperator = GetDataOperator(teamID);
                string strTm = dataOperator.DataFilePath;
                if (System.IO.File.Exists(strTm))
                {
                    //输出文件操作对象
                    string sTempFile = ObdeVio.Utility.GetTempFilePath(strTm);

                    long nTotalCount = 0;
                    foreach (DATAPOS value in lstPos)
                    {
                        nTotalCount += value.nPerDataCount;
                    }

                    SampleDataCollect tempCollect = new SampleDataCollect();
                    // The temporary file's length in points is the sum of the requested lengths,
                    // at fltSampleFreq.
                    tempCollect.SetTotalDataCount((float)fltSampleFreq, nTotalCount);
                    SourceDataOperator tempOperator = new SourceDataOperator();
                    tempOperator.SetParam(tempCollect, m_nDataByteSize, GetHardInstantBlockSize(), GetHardSampleFreq(teamID), fileChannelCount, 0);

                    tempOperator.OpenFile(System.IO.Path.GetDirectoryName(sTempFile),
                                            System.IO.Path.GetFileNameWithoutExtension(sTempFile),
                                            m_strFileSuffix, true, false, true);
                    //保存文件头
                    WriteSingleFileHeader(fileChannelCount, teamID, tempOperator, 1);
                    long nSavePos = 0;

                    // Ranges are packed together: lengths 300 and 200 give 500 points, the second
                    // starting at 300.
                    foreach (DATAPOS value in lstPos)
                    {
                        WriteData(tempOperator, teamID, value, ref nSavePos);
                    }

                    //关闭操作的文件
                    dataOperator.CloseFile();
                    tempOperator.CloseFile();
                    System.IO.File.Copy(sTempFile, strTm, true);
                    System.IO.File.Delete(sTempFile);
                    dataOperator.OpenFile(System.IO.Path.GetDirectoryName(sTempFile),
                                            System.IO.Path.GetFileNameWithoutExtension(strTm),
                                            m_strFileSuffix, false, true, true);
                }

            }

            return bRet;
        }

        private void WriteData(SourceDataOperator desOperator, int teamID, DATAPOS dataPos,ref long nSavePos)
        { 
            // Copies the stored sections inside one range to desOperator from nSavePos and
            // advances it, so gaps inside the range are dropped rather than kept.
            SourceDataOperator dataOperator = GetDataOperator(teamID); 

            float fltSampleFreq = GetHardSampleFreq(teamID);

            int nDataBytesCount = 1024 * 1024;
            int nPerReadNum = (int)(nDataBytesCount / (dataOperator.CountToByte(1)));

            long nReadPos = dataPos.nTotalDataPos;
            long nPerChn = dataPos.nPerDataCount;
            List<DATAPOS> lstPos;
            dataOperator.GetExistDatSection(0, nReadPos, nPerChn, out lstPos);
            for (int i = 0; i < lstPos.Count; ++i)
            {
                 
                long nTotalReadCount = lstPos[i].nTotalDataPos;
                long nTotalPerChn = lstPos[i].nPerDataCount;

                long nReadCount = nTotalPerChn / nPerReadNum;

                for (long j = 0; j < nReadCount; j++)
                {
                    byte[] data = null;
                    int nSaveLen = dataOperator.ReadSerialData(-1, 0, nTotalReadCount, nPerReadNum,ref data,0);
                    desOperator.SaveSerialData(0, nSavePos, nSaveLen, data, 0);
                    nSavePos += nPerReadNum;
                    nTotalReadCount += nPerReadNum;
                    data = null;
                }

                if (0 != (nTotalPerChn % nPerReadNum))
                {
                    long nLeavCount = nTotalPerChn % nPerReadNum;
                    byte[] data = null;
                    int nSaveLen = dataOperator.ReadSerialData(-1, 0, nTotalReadCount, nLeavCount,ref data,0);
                    desOperator.SaveSerialData(0, nSavePos, nSaveLen, data, 0);
                    nSavePos += nLeavCount;
                    data = null;
                }
            }
        }

        public override bool Intercept(int nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<string> eventstring)
        {
            // Extracts a time range from every team into the associated group; false when any team
            // fails.
            List<int> teamIndex = GetTeamCount();
            bool bRet = true;
            for (int i = 0; i < teamIndex.Count; ++i)
            {
                if (false == Intercept(teamIndex[i], nInstantIndex, dbStart, dbEnd, bInner, eventstring))
                {
                    bRet = false;
                } 
            }

            return bRet;
        }

        protected bool Intercept(int teamID, int nInstantIndex, double dbStart, double dbEnd, bool bInner, Action<string> eventstring)
        {
            //输出文件操作对象
            TimeGroup desgroup = m_AssociateGroup as TimeGroup;
            if (null == desgroup)
            {
                return false;
            }

            SourceDataOperator otherDataOperator = desgroup.GetDataOperator(teamID);
            SourceDataOperator dataOperator = GetDataOperator(teamID); 

            float fltSampleFreq = GetHardSampleFreq(teamID);
            long nDelayStart = (long)(fltSampleFreq * dbStart);
            long nDelayEnd = (long)Math.Ceiling(fltSampleFreq * dbEnd);
            // The range includes both ends and is capped at int.MaxValue: at 1000 Hz, 1.5 to 2.0 s
            // is 1500 to 2000, 501 points, and a point at 1600 is written to 100.
            int nCount = (int)(nDelayEnd - nDelayStart + 1);
            if ((nDelayEnd - nDelayStart + 1) > int.MaxValue)
            {
               nCount = int.MaxValue; 
            }

            int nDataBytesCount = 1024 * 1024;
            int nPerReadNum = (int)(nDataBytesCount / (dataOperator.CountToByte(1)));

            if (true == bInner)
            {
                //删除额外的数据
                string strText = ObdeVio.MultiLanguage.GetText(1334) + (m_nChannelGroupID+1) + ObdeVio.MultiLanguage.GetText(1341);
                string strProgress;
                List<DATAPOS> lstPos;
                dataOperator.GetExistDatSection(nInstantIndex, nDelayStart, nCount, out lstPos);
                long nTotalCount = 0;
                long nReadCount = 0;
                for (int i = 0; i < lstPos.Count; ++i)
                {
                    nTotalCount += (lstPos[i].nPerDataCount);
                }
                for (int i = 0; i < lstPos.Count; ++i)
                {
                    long nReadPos = lstPos[i].nTotalDataPos;
                    long nPerChn = lstPos[i].nPerDataCount;
                    long nTempReadCount = nPerChn / nPerReadNum;
                    long nSavePos = nReadPos - nDelayStart;
                    for (long j = 0; j < nTempReadCount; j++)
                    {
                        byte[] data = null;
                        int nReadLen = dataOperator.ReadSerialData(-1, nInstantIndex, nReadPos, nPerReadNum,ref data,0);
                        otherDataOperator.SaveSerialData(nInstantIndex, nSavePos, nReadLen, data, 0);
                        nSavePos += (nPerReadNum);
                        nReadPos += (nPerReadNum);

                        nReadCount += nPerReadNum;
                        double dbFinish = 100 * nReadCount / ((double)nTotalCount);
                        strProgress =  strText + ExtFun.Round(dbFinish, 2) + "%";

                        if (null != eventstring)
                        {
                            eventstring(strProgress);
                        }
                        data = null;
                    }

                    if (0 != (nPerChn % nPerReadNum))
                    {
                        long nLeavCount = nPerChn % nPerReadNum;
                        byte[] data = null;
                        int nReadLen = dataOperator.ReadSerialData(-1, nInstantIndex, nReadPos, nLeavCount, ref data, 0);
                        otherDataOperator.SaveSerialData(nInstantIndex, nSavePos, nReadLen, data, 0);
                        nReadCount += nLeavCount;
                        double dbFinish = 100 * nReadCount / ((double)nTotalCount);
                        strProgress = strText + ExtFun.Round(dbFinish, 2) + "%";
                        if (null != eventstring)
                        {
                            eventstring(strProgress);
                        }
                        data = null;
                    }
                }
            }
            return true;
        }
    }
}
