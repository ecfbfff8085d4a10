/*
 * Keeps the bookkeeping that maps raw sample positions to stored data for one recording: a total
 * point count with its save frequency, an ordered list of no-data ranges, one start time per
 * acquisition block, and keep-sample marker records that pair a position with an absolute time.
 * Query methods such as GetSaveDataInfo, GetExistDataInfo and GetInvalidRangeInfo pick a frequency
 * through GetSaveSampleFreq, rescale the requested window into save-frequency positions, cut it
 * against the no-data list and scale the pieces back. Editing methods (ReSampleData, DeleteData,
 * Intercept, CombineRunData) clear a destination instance and rebuild its lists from this one,
 * while DeleteOwnData and IntercepteOwnData rewrite this instance. Load and Save move all of it
 * through XML child nodes, and most mutators raise m_bChangeList, which only Save clears. Many
 * reads and edits of the no-data list take m_lock; the block and marker lists are guarded only
 * inside Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.CompilerServices;

namespace Algorithm
{
    /// <summary>
    /// 数据增量管理类
    /// </summary>
    public class SampleDataCollect : CDataCollect
    {
        /// <summary>
        /// One entry per acquisition block: the block number and the moment that block started.
        /// SetStartSample replaces an existing entry with the same block index instead of adding a
        /// second one, and GetStartSample returns the first match it finds.
        /// </summary>
        public struct TimeIndex
        {
            /// <summary>
            /// Compared with the nInstantIndex arguments of GetStartSample, SetStartSample,
            /// Intercept and ReSampleData to pick one block's start time.
            /// </summary>
            public int nBlockIndex;
            /// <summary>
            /// Holds a DateTime in its ToBinary form; every reader turns it back with
            /// DateTime.FromBinary and shifts it with AddSeconds when a window is cut out.
            /// </summary>
            public long nTimes;
        }

        public const string XML_DATACOLLECT = "DataCollect";

        protected const string XML_JUMPCOUNT = "JumpCount";

        /// <summary>
        /// Element names from here down to XML_REBACKID are the child nodes that SetValue
        /// dispatches on and Save finds or creates; scalar fields travel as the element's inner
        /// text.
        /// </summary>
        protected const string XML_TOTALCOUNT = "TotalCount";

        protected const string XML_SAMPLETIME = "SampleTime";

        /// <summary>
        /// Together with XML_TIME these are attribute names on each item under the SampleTime
        /// element, one item per TimeIndex entry.
        /// </summary>
        protected const string XML_INSTANTINDEX = "InstantIndex";

        protected const string XML_TIME = "time";

        /// <summary>
        /// StartPos and Count are the two attributes of each item under NoDataRange; SetValue skips
        /// an item that lacks either of them.
        /// </summary>
        protected const string XML_STARTPOS = "StartPos";

        protected const string XML_COUNT = "Count";

        protected const string XML_NODATARANGE = "NoDataRange";

        protected const string XML_ITEM = "item";

        protected const string XML_CONTINUESAMPLE = "ContinueSample";

        protected const string XML_KEEPSAMPLEINFO = "KeepSampleInfo";

        /// <summary>
        /// KeepPos, KeepTime, KeepFreq and KeepTimeStr are the attributes of each item under
        /// KeepSampleInfo; SetValue skips an item missing any one of the four.
        /// </summary>
        protected const string XML_KEEPPOS = "KeepPos";

        protected const string XML_KEEPTIME = "KeepTime";

        protected const string XML_KEEPFREQ = "KeepFreq";

        /// <summary>
        /// 发现点的时间字符串
        /// </summary>
        protected const string XML_KEEPTIME_STR = "KeepTimeStr";

        protected const string XML_FREQ = "SampleFreq";

        protected const string XML_KEEPSAMPLE = "KeepSample";

        protected const string XML_LASTDATACOUNT = "LastDataCount";

        protected const string XML_LASTFREQ = "LastFreq";

        protected const string XML_IGNORENODATARANGE = "IgnoreNoDataRange";

        protected const string XML_REBACKID = "RebackID";

        /// <summary>
        /// Lock object taken around reads and edits of m_lstInvalidRange in most accessors, and
        /// around the clearing of all three lists in Reset.
        /// </summary>
        protected object m_lock;
        /// <summary>
        /// 无数据区域列表
        /// </summary>
        protected List<InvalidDataPos> m_lstInvalidRange;

        /// <summary>
        /// 采集时采集卡开始采集的时间索引
        /// </summary>
        protected List<TimeIndex> m_lstTimeIndex;

        /// <summary>
        /// 保存采样发现的标签，连同信息以及开始时间一起合并。
        /// </summary>
        protected List<SUPERADD_SAMPLEPOS> m_lstStoreInfo;

        /// <summary>
        /// 是否分段采样
        /// </summary>
        protected bool m_bContinueSample;

        /// <summary>
        /// 是否忽略无数据区域
        /// </summary>
        protected bool m_bIgnoreInvalidRange;

        /// <summary>
        /// 是否保存化学数据采样点信息
        /// </summary>
        protected bool m_bKeepSample;

        /// <summary>
        /// 最后一次保存的数据总数
        /// </summary>
        protected long m_nLastDataCount;

        /// <summary>
        /// 最后一次保存所用的采样频率(用以改变显示频率)
        /// </summary>
        protected float m_fltLastFreq;

        /// <summary>
        /// 重采样的ID号
        /// </summary>
        public int m_RebackID;

        /// <summary>
        /// Keyed by machine ID, as GetTotalDataCount looks up its machineID argument here; each
        /// value supplies nInstantSize and fltSampleFreq for the block-size queries. Load and Save
        /// do not read or write this dictionary.
        /// </summary>
        public Dictionary<int, InstantInfo> m_DicMacInstantInfo;
        /// <summary>
        /// 瞬时采集时使用的采样频率
        /// </summary>
        public float m_fltInstantFreq;
        /// <summary>
        /// 瞬时采集机器的分块大小
        /// </summary>
        public int m_InstantSize;

        /// <summary>
        /// Set by nearly every mutator and cleared only at the start of Save, so IsChangeList
        /// reports whether anything changed since the last write.
        /// </summary>
        protected bool m_bChangeList;

        /// <summary>
        /// Creates the lock and the three lists plus the machine dictionary; the flags and counters
        /// declared in this class start at false or zero until SetKeepSampleInfo, Load or the
        /// setters fill them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SampleDataCollect()
        {
            m_lock = new object();
            m_lstInvalidRange = new List<InvalidDataPos>();
            m_lstTimeIndex = new List<TimeIndex>();
            m_lstStoreInfo = new List<SUPERADD_SAMPLEPOS>();
            m_DicMacInstantInfo = new Dictionary<int, InstantInfo>();
        }

        /// <summary>
        /// 无数据区域是否被忽略
        /// </summary>
        public bool IgnoreInvalidRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_bIgnoreInvalidRange; }
        }

        /// <summary>
        /// 最后一次保存到索引
        /// </summary>
        public int m_nLastSaveIndex;

        /// <summary>
        /// 无数据列表是否发生过改变
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsChangeList()
        {
            // ChangeIgnoreInvalidRangeStatus, SetAndCheckTotalDataCount, PrepareSample,
            // EditInvalidRange, AddInvalidRange and the editing methods set this flag; loading
            // through SetValue passes bNeedCheck false so reading a file does not raise it.
            return m_bChangeList;
        }

        /// <summary>
        /// 更改是否忽略无数据区域
        /// </summary>
        /// <param name="bIgnoreInvalidRange"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ChangeIgnoreInvalidRangeStatus(bool bIgnoreInvalidRange)
        {
            // Switching the flag changes what GetInvalidRangeUseIgnore, GetTotalDataCount and
            // GetSuperAddInfo return, so the change is marked as unsaved even though no list was
            // touched.
            this.m_bIgnoreInvalidRange = bIgnoreInvalidRange;
            this.m_bChangeList = true;
        }

        /// <summary>
        /// 获得是否存在无数据区域
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsExistInvalidDataRange()
        {
            // Looks only at the raw list and ignores m_bIgnoreInvalidRange; callers that must
            // honour the ignore flag, such as GetSuperAddInfo, test it themselves or go through
            // GetInvalidRangeUseIgnore.
            lock (m_lock)
            {
                try
                {
                    if (m_lstInvalidRange.Count > 0)
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception ex)
                {
                    ObdeVio.Utility.WriteLog("IsExistInvalidDataRange " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }
                // Reached only after an exception was logged, in which case the method reports
                // that no ranges exist.
                return false;
            }
        }

        /// <summary>
        /// 获取采样点数(用来判断采样点时间索引的有效性)
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetInstantCount()
        {
            // Counts block start-time entries, not data points; with a single SetStartSample call
            // per block this equals the number of blocks recorded.
            return m_lstTimeIndex.Count;
        }

        /// <summary>
        /// 设置抽取时的总点数以及保存采样率
        /// </summary>
        /// <param name="fltSampleFrq"></param>
        /// <param name="nTotalCount"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetTotalDataCount(float fltSampleFrq, long nTotalCount)
        {
            // A zero frequency is rejected before anything is stored, so the count and the
            // frequency are only ever updated together and m_fltSaveSampleFreq is not set to zero
            // through this path.
            if (fltSampleFrq == 0)
            {
                return;
            }
            else
            {
                this.m_nTotalDataCount = nTotalCount;
            }
            this.m_fltSaveSampleFreq = fltSampleFrq;
        }

        /// <summary>
        /// 检查并设置总点数
        /// </summary>
        /// <param name="fltSampleFrq"></param>
        /// <param name="nTotalCount"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAndCheckTotalDataCount(float fltSampleFrq, long nTotalCount)
        {
            // The change flag is raised even when the comparison below decides to keep the stored
            // values.
            m_bChangeList = true;
            // With no save frequency stored yet there is nothing to compare against, so the first
            // call is accepted unconditionally.
            if (m_fltSaveSampleFreq == 0)
            {
                SetTotalDataCount(fltSampleFrq, nTotalCount);
                return;
            }

            // Compares durations in seconds so that counts taken at different frequencies can be
            // weighed. Example: stored 1000 points at 100 Hz is 10 s; a call with 1500 points at
            // 200 Hz (7.5 s) is ignored, while 2400 points at 200 Hz (12 s) replaces both values.
            double dbNowTime = m_nTotalDataCount / m_fltSaveSampleFreq;
            if (dbNowTime < nTotalCount / fltSampleFrq)
            {
                SetTotalDataCount(fltSampleFrq, nTotalCount);
            }
        }

        /// <summary>
        /// 获取保存时的采样率
        /// </summary>
        /// <param name="checkFreq"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected float GetSaveSampleFreq(float checkFreq)
        {
            // Returns zero only when the saved frequency, the last keep-sample frequency and
            // checkFreq are all zero. Example: saved 0, last 500, checkFreq 1000 gives 500, so
            // callers then scale their positions by 500 against their own frequency.
            float fltFreq;
            //先判断有没有保存采样率 再判断上次保存的采样率 再判断传进来的采样率
            if (m_fltSaveSampleFreq != 0)
                fltFreq = m_fltSaveSampleFreq;
            else if (m_fltLastFreq != 0)
                fltFreq = m_fltLastFreq;
            else
                fltFreq = checkFreq;

            return fltFreq;
        }

        /// <summary>
        /// 设置保持采样的信息
        /// </summary>
        /// <param name="bKeepSample"></param>
        /// <param name="nLastDataCount"></param>
        /// <param name="fltFreq"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetKeepSampleInfo(bool bKeepSample, long nLastDataCount, float fltFreq)
        {
            // m_bKeepSample switches CalKeepDataPos to marker-based positions, makes IsPauseSave
            // return true and enables the same-start rule in AddInvalidRange; m_fltLastFreq
            // becomes the second fallback in GetSaveSampleFreq.
            this.m_bKeepSample = bKeepSample;
            this.m_nLastDataCount = nLastDataCount;
            this.m_fltLastFreq = fltFreq;
            this.m_bChangeList = true;
        }

        /// <summary>
        /// 获取保持采样信息
        /// </summary>
        /// <param name="bKeepSample"></param>
        /// <param name="nLastDataCount"></param>
        /// <param name="fltFreq"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetKeepSampleInfo(out bool bKeepSample, out long nLastDataCount, out float fltFreq)
        {
            // Hands back the three values last set by SetKeepSampleInfo or loaded from the
            // KeepSample, LastDataCount and LastFreq elements.
            bKeepSample = this.m_bKeepSample;
            nLastDataCount = this.m_nLastDataCount;
            fltFreq = this.m_fltLastFreq;
        }
        /// <summary>
        /// 设置采样块的开始时间
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <param name="tmSampleStart"></param>
        /// <param name="bNeedCheck"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStartSample(int nInstantIndex, long tmSampleStart, bool bNeedCheck = true)
        {
            TimeIndex tmpIndex = new TimeIndex();
            tmpIndex.nTimes = tmSampleStart;
            tmpIndex.nBlockIndex = nInstantIndex;

            // SetValue passes false while loading, so rebuilding the list from XML does not mark
            // the instance as changed.
            if (bNeedCheck)
                m_bChangeList = true;

            bool bExist = false;
            //判断是否已经存在开始时间了
            lock (m_lock)
            {
                try
                {
                    // A linear scan replaces the entry whose block index matches, keeping one
                    // start time per block; only when no entry matches is a new one appended at
                    // the end.
                    for (int i = 0; i < m_lstTimeIndex.Count; i++)
                    {
                        if (m_lstTimeIndex[i].nBlockIndex != nInstantIndex)
                            continue;

                        m_lstTimeIndex[i] = tmpIndex;
                        bExist = true;
                        break;
                    }
                    if (!bExist)
                        m_lstTimeIndex.Add(tmpIndex);
                }
                catch (Exception ex)
                {
                    ObdeVio.Utility.WriteLog("SetStartSample " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// 添加保持采样信息
        /// </summary>
        /// <param name="nStartPos"></param>
        /// <param name="nAbTime"></param>
        /// <param name="fltFreq"></param>
        /// <param name="strTime"></param>
        /// <param name="bNeedCheck"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddKeepSampleInfo(long nStartPos, long nAbTime, float fltFreq, string strTime, bool bNeedCheck = true)
        {
            SUPERADD_SAMPLEPOS tmpInfo;
            bool bExist = false;

            // As with SetStartSample, a false bNeedCheck lets SetValue add markers during Load
            // without raising the change flag.
            if (bNeedCheck)
                m_bChangeList = true;

            // Normalises a null time string to empty so that Save always has a string to write
            // into the KeepTimeStr attribute.
            if (string.IsNullOrEmpty(strTime))
                strTime = "";

            // Markers are matched by position only: an existing marker at nStartPos gets the new
            // time and string but keeps its original fltSampleFreq, and fltFreq is used only when
            // a new marker is created.
            for (int i = 0; i < m_lstStoreInfo.Count; i++)
            {
                if (m_lstStoreInfo[i].nTotalDataPos != nStartPos)
                    continue;

                tmpInfo = m_lstStoreInfo[i];
                tmpInfo.nAbstractTime = nAbTime;
                tmpInfo.strAbsTime = strTime;
                m_lstStoreInfo[i] = tmpInfo;
                bExist = true;
                break;
            }

            if (!bExist)
            {
                tmpInfo = new SUPERADD_SAMPLEPOS();
                tmpInfo.nAbstractTime = nAbTime;
                tmpInfo.nTotalDataPos = nStartPos;
                tmpInfo.strAbsTime = strTime;
                tmpInfo.fltSampleFreq = fltFreq;
                m_lstStoreInfo.Add(tmpInfo);
            }

            // Sorting after every call keeps m_lstStoreInfo ascending by position, so Save writes
            // items in position order and a list rebuilt by Load comes back sorted regardless of
            // file order.
            m_lstStoreInfo.Sort(SUPERSORT);
        }

        /// <summary>
        /// 计算符合条件保持采样数据起始时间
        /// </summary>
        /// <param name="bUseAbTime"></param>
        /// <param name="trigtime"></param>
        /// <param name="sampleFreq"></param>
        /// <param name="nInstantIndex"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public long CalKeepDataPos(bool bUseAbTime, DateTime trigtime, float sampleFreq, int nInstantIndex)
        {
            // Computes a sample position for a trigger time. In keep-sample mode it is anchored to
            // the last effective marker; otherwise it is measured from the start time of block
            // nInstantIndex. Negative offsets are clamped to zero before any marker position is
            // added.
            long nPos = 0;
            DateTime starttime;
            double dlen = 0;
            if (m_bKeepSample)
            {
                List<SUPERADD_SAMPLEPOS> lstInfo = GetSuperAddInfo();
                // With keep-sample on but no markers, the result is 0 whether or not absolute time
                // is used.
                if (lstInfo.Count <= 0)
                    return 0;

                // Example: last marker at position 50000 with time 10:00:00, trigger at 10:00:02
                // and sampleFreq 1000 gives 2000 points, so the result is 52000; with bUseAbTime
                // false the result is simply 50000.
                if (bUseAbTime)
                {
                    starttime = DateTime.FromBinary(lstInfo[lstInfo.Count - 1].nAbstractTime);
                    TimeSpan timelong1 = trigtime - starttime;
                    dlen = timelong1.TotalSeconds;
                    nPos = (long)(sampleFreq * dlen);
                    if (nPos < 0)
                        nPos = 0;
                }
                nPos += lstInfo[lstInfo.Count - 1].nTotalDataPos;
                return nPos;
            }

            // Outside keep-sample mode, a position is only derived when absolute time is used;
            // otherwise the start of the data is returned.
            if (!bUseAbTime)
                return 0;

            // GetStartSample falls back to the current time when no entry has this block index, so
            // a trigger earlier than the call then clamps to 0. Example: block start 10:00:00,
            // trigger 10:00:01.5, 1000 Hz gives 1500.
            starttime = DateTime.FromBinary(GetStartSample(nInstantIndex));
            TimeSpan timelong = trigtime - starttime;
            dlen = timelong.TotalSeconds;
            nPos = (long)(sampleFreq * dlen);
            if (nPos < 0)
                nPos = 0;
            return nPos;
        }

        /// <summary>
        /// 获取符合条件的保持采样信息
        /// </summary>
        /// <param name="nStartPos"></param>
        /// <param name="nKeepAbTime"></param>
        /// <param name="nKeepPos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetKeepSampleInfo(long nStartPos, out long nKeepAbTime, out long nKeepPos)
        {
            // Finds the effective marker at or before nStartPos and returns its absolute time and
            // position; both outputs stay 0 and the result is false when no marker qualifies.
            bool bRet = false;
            SUPERADD_SAMPLEPOS tmpInfo;
            nKeepAbTime = 0;
            nKeepPos = 0;
            List<SUPERADD_SAMPLEPOS> lstInfo = GetSuperAddInfo();
            if (lstInfo.Count > 0)
            {
                // The ref argument must be assigned before the call, so it is seeded with the
                // first marker; it is read back only when GetValidSampleInfo succeeds.
                tmpInfo = lstInfo[0];
                if (GetValidSampleInfo(lstInfo, nStartPos, ref tmpInfo))
                {
                    bRet = true;
                    nKeepAbTime = tmpInfo.nAbstractTime;
                    nKeepPos = tmpInfo.nTotalDataPos;
                }
            }

            return bRet;
        }
        /// <summary>
        /// 获取符合条件的发现结构
        /// </summary>
        /// <param name="lstInfo"></param>
        /// <param name="nCheckPos"></param>
        /// <param name="desInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetValidSampleInfo(List<SUPERADD_SAMPLEPOS> lstInfo, long nCheckPos, ref SUPERADD_SAMPLEPOS desInfo)
        {
            // Binary search for the last entry whose position is at or below nCheckPos; the list
            // must be ascending by nTotalDataPos, as GetSuperAddInfo and SUPERSORT leave it. It
            // returns false when nCheckPos lies before the first entry.
            if (lstInfo.Count == 0)
            {
                return false;
            }
            else if (lstInfo.Count == 1 && nCheckPos >= lstInfo[0].nTotalDataPos)
            {
                desInfo = lstInfo[0];
                return true;
            }
            else
            {
                // Example with positions 0, 100, 200: checking 150 finds middle 100 below it, then
                // sees 200 above and returns 100; checking 250 runs off the end and returns 200;
                // checking -5 moves left past index 0 and returns false.
                int first = 0;
                int last = lstInfo.Count - 1;
                int middle;
                while (first <= last)
                {
                    middle = (first + last) / 2;
                    if (lstInfo[middle].nTotalDataPos > nCheckPos)
                    {
                        last = middle - 1;

                        // When moving left, the neighbour just below middle is the answer as soon
                        // as it is at or below the checked position, so the search ends early
                        // instead of narrowing further.
                        if (last >= 0 && nCheckPos >= lstInfo[last].nTotalDataPos)
                        {
                            desInfo = lstInfo[last];
                            return true;
                        }
                    }
                    else if (lstInfo[middle].nTotalDataPos < nCheckPos)
                    {
                        first = middle + 1;

                        // When moving right, middle is the answer if it is the last entry or the
                        // next entry already lies beyond the checked position.
                        if (first >= lstInfo.Count || nCheckPos < lstInfo[first].nTotalDataPos)
                        {
                            desInfo = lstInfo[middle];
                            return true;
                        }
                    }
                    else
                    {
                        desInfo = lstInfo[middle];
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 复制无数据列表
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<InvalidDataPos> CopyAllInvalidRange()
        {
            // Returns a new list object filled under m_lock, so callers can walk it without
            // holding the lock while other methods modify m_lstInvalidRange.
            List<InvalidDataPos> result = new List<InvalidDataPos>();
            int i;

            lock (m_lock)
            {
                try
                {
                    result.Capacity = this.m_lstInvalidRange.Count;
                    for (i = 0; i < this.m_lstInvalidRange.Count; i++)
                    {
                        result.Add(this.m_lstInvalidRange[i]);
                    }
                }
                catch (Exception ex)
                {
                    ObdeVio.Utility.WriteLog("CopyAllInvalidRange " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }
            }

            return result;
        }

        /// <summary>
        /// 获取所有保持采样记录信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<SUPERADD_SAMPLEPOS> GetSuperAddInfo()
        {
            // Builds the effective marker list. When continuous sampling ignores no-data ranges
            // and ranges exist, the gaps are collapsed: every data segment start becomes a
            // generated marker, and stored markers are moved left by the removed points. Otherwise
            // the stored markers are returned as a new list. Either way the result is sorted by
            // position.
            List<SUPERADD_SAMPLEPOS> result = new List<SUPERADD_SAMPLEPOS>();
            if (this.m_bContinueSample && m_bIgnoreInvalidRange && this.IsExistInvalidDataRange())
            {
                // Uses the start time of block 0, which is also what the generated markers' times
                // are based on.
                long nStart = GetStartSample();

                List<InvalidDataPos> tmppos = CopyAllInvalidRange();

                float fltSampleFreq = GetSaveSampleFreq(m_fltLastFreq);


                // Segments of existing data at the save frequency; each one gets a marker at its
                // start.
                List<DATAPOS> lstData = CalAllDataInfo(tmppos, fltSampleFreq);

                result.Capacity = lstData.Count;


                for (int i = 0; i < lstData.Count; i++)
                {
                    // The segment start is converted to seconds at the save frequency, e.g.
                    // position 4500 at 1000 Hz is 4.5 s, and GetValueTime turns that offset from
                    // nStart into an absolute time.
                    DateTime nAbsTime = GetValueTime(m_lstStoreInfo, nStart, lstData[i].nTotalDataPos / fltSampleFreq);
                    SUPERADD_SAMPLEPOS tmpInfo;
                    tmpInfo.fltSampleFreq = fltSampleFreq;
                    tmpInfo.nAbstractTime = nAbsTime.ToBinary();
                    // CalInvalidRangeCount returns the running nDelTotalCount of the last range
                    // starting at or before the segment, so these positions match the collapsed
                    // data only if ResetAllDelCount ran after the last change to the ranges.
                    tmpInfo.nTotalDataPos = lstData[i].nTotalDataPos - CalInvalidRangeCount(tmppos, lstData[i].nTotalDataPos);
                    tmpInfo.strAbsTime = nAbsTime.ToString();
                    result.Add(tmpInfo);
                }

                lstData = null;

                // Stored markers are added after the generated ones, skipping any whose collapsed
                // position already has a marker; the nested scan compares every stored marker with
                // every result entry.
                List<SUPERADD_SAMPLEPOS> tmpList = GetSuperAddInfoNoExistSampleData();
                for (int i = 0; i < tmpList.Count; i++)
                {
                    SUPERADD_SAMPLEPOS tmpData = tmpList[i];
                    long nPos = tmpData.nTotalDataPos;
                    bool bHas = false;
                    for (int j = 0; j < result.Count; j++)
                    {
                        if (result[j].nTotalDataPos == nPos)
                        {
                            bHas = true;
                            break;
                        }
                    }

                    if (bHas)
                        continue;

                    result.Add(tmpData);
                }

                tmpList = null;
            }
            else
                result.AddRange(m_lstStoreInfo);

            result.Sort(SUPERSORT);


            return result;
        }
        /// <summary>
        /// 发现对象的排序规则
        /// </summary>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static int SUPERSORT(SUPERADD_SAMPLEPOS first, SUPERADD_SAMPLEPOS second)
        {
            // Orders markers ascending by position; equal positions compare as 0, which
            // AddKeepSampleInfo avoids by updating instead of adding a duplicate position.
            if (first.nTotalDataPos > second.nTotalDataPos)
                return 1;
            else if (first.nTotalDataPos == second.nTotalDataPos)
                return 0;
            else
                return -1;
        }

        /// <summary>
        /// 已知某时刻求另外一个相对时刻的绝对时间(占用观察变量一半)
        /// </summary>
        /// <param name="lTime"></param>
        /// <param name="dbValue"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DateTime GetValueTime(long lTime, double dbValue)
        {
            // Builds the effective marker list first so that times are resolved against the
            // collapsed positions when no-data ranges are ignored, then delegates to the
            // list-taking overload with the same start time and offset.
            List<SUPERADD_SAMPLEPOS> tmpList = GetSuperAddInfo();
            return GetValueTime(tmpList, lTime, dbValue);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<SUPERADD_SAMPLEPOS> GetSuperAddInfoNoExistSampleData()
        {
            // Moves each stored marker left by the total length of all no-data ranges starting at
            // or before it. Example: ranges (100,50) and (300,20), marker at 400 becomes 330. The
            // inner loop stops at the first range that starts after the marker, so the ranges must
            // be ascending.
            List<SUPERADD_SAMPLEPOS> result = new List<SUPERADD_SAMPLEPOS>();

            lock (m_lock)
            {
                try
                {
                    result.Capacity = this.m_lstStoreInfo.Count;
                    for (int i = 0; i < this.m_lstStoreInfo.Count; i++)
                    {
                        SUPERADD_SAMPLEPOS tmpPos = this.m_lstStoreInfo[i];
                        long nDel = 0;
                        for (int j = 0; j < m_lstInvalidRange.Count; j++)
                        {
                            if (tmpPos.nTotalDataPos < m_lstInvalidRange[j].nTotalDataPos)
                            {
                                break;
                            }
                            nDel += m_lstInvalidRange[j].nPerDataCount;
                        }
                        tmpPos.nTotalDataPos = tmpPos.nTotalDataPos - nDel;
                        result.Add(tmpPos);
                    }
                }
                catch (Exception ex)
                {
                    ObdeVio.Utility.WriteLog("GetSuperAddInfoNoExistSampleData " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }
            }

            return result;
        }

        /// <summary>
        /// 重置已删除的点数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetAllDelCount()
        {
            // Rewrites nDelTotalCount as a running sum of range lengths, e.g. lengths 50 and 20
            // give totals 50 and 70; CalInvalidRangeCount reads these totals, so they reflect the
            // list only as of the last call here.
            int i;
            lock (m_lock)
            {
                try
                {
                    long tmpStore = 0;
                    for (i = 0; i < m_lstInvalidRange.Count; i++)
                    {
                        tmpStore += m_lstInvalidRange[i].nPerDataCount;
                        m_lstInvalidRange[i].nDelTotalCount = tmpStore;
                    }
                }
                catch (Exception ex)
                {
                    ObdeVio.Utility.WriteLog("ResetAllDelCount " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// 根据无数据区域计算时间
        /// </summary>
        /// <param name="tmppos"></param>
        /// <param name="nPos"></param>
        /// <param name="fltSampleFreq"></param>
        /// <param name="nNewPos"></param>
        /// <param name="dbPos"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetPosByInvalidRange(List<InvalidDataPos> tmppos, long nPos, float fltSampleFreq, out long nNewPos, out double dbPos)
        {
            // Maps a raw position to its position with earlier no-data points removed and to that
            // position in seconds. Example: nPos 400 with 70 removed points before it at 100 Hz
            // gives 330 and 3.3 s.
            long tmpData = CalInvalidRangeCount(tmppos, nPos);
            nNewPos = nPos - tmpData;
            dbPos = nNewPos / fltSampleFreq;
        }
        /// <summary>
        /// 根据无数据区域计算删除的数据
        /// </summary>
        /// <param name="lstInfo"></param>
        /// <param name="nCheckPos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long CalInvalidRangeCount(List<InvalidDataPos> lstInfo, long nCheckPos)
        {
            // An empty list returns 0. Otherwise the binary search runs.
            if (lstInfo.Count == 0)
            {
                return 0;
            }
            else
            {
                // Same search shape as GetValidSampleInfo but returns the running total. Example:
                // ranges starting at 100 (total 50) and 300 (total 70): checking 400 returns 70,
                // checking 120 returns 50, and checking 50 finds no range at or before it and
                // returns 0.
                int first = 0;
                int last = lstInfo.Count - 1;
                int middle;
                while (first <= last)
                {
                    middle = (first + last) / 2;
                    if (lstInfo[middle].nTotalDataPos > nCheckPos)
                    {
                        last = middle - 1;

                        if (last >= 0 && lstInfo[last].nTotalDataPos <= nCheckPos)
                        {
                            // A position inside a range receives that range's full running total,
                            // including the range's own length.
                            return lstInfo[last].nDelTotalCount;
                        }
                    }
                    else if (lstInfo[middle].nTotalDataPos < nCheckPos)
                    {
                        first = middle + 1;

                        if (first >= lstInfo.Count || nCheckPos < lstInfo[first].nTotalDataPos)
                        {
                            return lstInfo[middle].nDelTotalCount;
                        }
                    }
                    else
                    {
                        return lstInfo[middle].nDelTotalCount;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// 获取采样起始时间
        /// </summary>
        /// <param name="nInstantIndex"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override long GetStartSample(int nInstantIndex = 0)
        {
            // Returns the first entry for the block; when none exists the current time is
            // returned, which makes any offset computed from it relative to the moment of the
            // call.
            for (int i = 0; i < m_lstTimeIndex.Count; i++)
            {
                if (m_lstTimeIndex[i].nBlockIndex == nInstantIndex)
                {
                    return m_lstTimeIndex[i].nTimes;
                }
            }

            return DateTime.Now.ToBinary();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckListTimeIndexs(string datapath)
        {
            // Runs only when no start time was recorded at all, using the last write time of the
            // sibling file named by replacing ".data" with ".dhprj.bak" in the path.
            if (m_lstTimeIndex.Count == 0)    //上时间没找到 将文件修改时间赋值上
            {
                string strFile1 = datapath, strFile2 = datapath.Replace(".data", ".dhprj.bak");
                // Both the data file and the sibling must exist; otherwise the list stays empty
                // and GetStartSample keeps falling back to the current time.
                if (System.IO.File.Exists(strFile2) && System.IO.File.Exists(strFile1))
                {
                    System.IO.FileInfo tmpInfo = new System.IO.FileInfo(strFile2);
                    DateTime write1 = tmpInfo.LastWriteTime;
                    long nTmp1 = write1.ToBinary();
                    TimeIndex tmpIndex = new TimeIndex();
                    // The file time is registered as block 0, the index GetStartSample uses by
                    // default, and the change flag is raised so the new entry gets saved.
                    tmpIndex.nBlockIndex = 0;
                    tmpIndex.nTimes = nTmp1;
                    m_lstTimeIndex.Add(tmpIndex);
                    m_bChangeList = true;
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIsContinueSample(bool bContinueSample)
        {
            // Selects between continuous mode, where counts come from m_nTotalDataCount, and block
            // mode, where GetTotalDataCount, CalAllDataInfo and GetExistDataInfo derive counts
            // from block sizes and the number of start-time entries.
            this.m_bContinueSample = bContinueSample;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrepareSample(bool bKeeSample, long lastSaveCount)
        {
            bool bRemove;
            int i;

            m_bChangeList = true;
            // Always resets the incremental save index, so the next Save with bKeepSave writes
            // every no-data range again starting from index 0.
            m_nLastSaveIndex = 0;

            if (!bKeeSample)
                return;

            // For keep-sample, repeatedly removes the first range starting at or after
            // lastSaveCount and restarts the scan, until none is left. Example: ranges starting at
            // 100, 300 and 500 with lastSaveCount 300 keep only the one at 100. A range that
            // starts before lastSaveCount but reaches past it stays whole.
            for (; ; )
            {
                bRemove = false;
                //删除最后保存位置之后的无数据区域
                for (i = 0; i < this.m_lstInvalidRange.Count; i++)
                {
                    if (m_lstInvalidRange[i].nTotalDataPos >= lastSaveCount)
                    {
                        bRemove = true;
                        m_lstInvalidRange.RemoveAt(i);
                        break;
                    }
                }

                if (!bRemove)
                    break;
            }
        }

        /// <summary>
        /// 获取最小的无数据开始点
        /// </summary>
        /// <param name="dbStartTime"></param>
        /// <param name="dbEndTime"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetExistDataMaxMin(out double dbStartTime, out double dbEndTime)
        {
            // Returns the span of existing data in seconds at the frequency picked by
            // GetSaveSampleFreq, using m_fltLastFreq as the final fallback.
            float fltSaveSampleFreq = GetSaveSampleFreq(m_fltLastFreq);

            // When ranges are ignored the span always starts at 0 and covers the full count.
            if (m_bIgnoreInvalidRange)
            {
                dbStartTime = 0;
                dbEndTime = m_nTotalDataCount / fltSaveSampleFreq;
                return;
            }

            dbStartTime = 0;

            lock (m_lock)
            {
                try
                {
                    if (m_lstInvalidRange.Count > 0)
                    {
                        // Only a range that begins at position 0 moves the start. Example: first
                        // range (0,200) at 100 Hz gives a start of 2.0 s; ranges at the end do not
                        // shorten the end time.
                        if (m_lstInvalidRange[0].nTotalDataPos == 0)
                        {
                            dbStartTime = m_lstInvalidRange[0].nPerDataCount / fltSaveSampleFreq;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ObdeVio.Utility.WriteLog("GetExistDataMaxMin " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }
            }
            dbEndTime = m_nTotalDataCount / fltSaveSampleFreq;
        }

        /// <summary>
        /// 获取总点数(源采样频率)
        /// bContinueSample使用采样频率 !bContinueSample使用最大分块大小
        /// </summary>
        /// <param name="fltSampleFreq"></param>
        /// <param name="machineID"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override long GetTotalDataCount(float fltSampleFreq, int machineID = -1)
        {
            // Returns the raw count unchanged when ranges are ignored or when either frequency is
            // zero, which keeps the divisions below away from zero.
            float fltSaveFreq = GetSaveSampleFreq(fltSampleFreq);

            if (m_bIgnoreInvalidRange)
                return m_nTotalDataCount;
            else if (fltSaveFreq == 0 || fltSampleFreq == 0)
                return m_nTotalDataCount;

            // Continuous mode scales the count by frequency. Example: 1001 points saved at 1000
            // Hz, asked at 500 Hz gives (1000 / 1000) * 500 = 500; the subtraction scales the
            // intervals between points rather than the points themselves.
            if (m_bContinueSample)
            {
                if (Math.Abs(fltSampleFreq - fltSaveFreq) < 1e-5)
                    return m_nTotalDataCount;
                if (m_nTotalDataCount == 0)
                    return 0;
                return (long)((m_nTotalDataCount - 1) / fltSaveFreq * fltSampleFreq);
            }

            // Block mode without a matching machine entry falls back to proportional scaling, e.g.
            // 8000 points at 1000 Hz asked at 250 Hz gives 2000.
            if (m_DicMacInstantInfo.Count == 0 || m_DicMacInstantInfo.ContainsKey(machineID) == false)
                return (long)(m_nTotalDataCount / fltSaveFreq * fltSampleFreq);
            int nBlockIndex = m_lstTimeIndex.Count;

            // With a matching machine the count is its block size times the number of start-time
            // entries, e.g. 4096 * 3 blocks = 12288, independent of fltSampleFreq.
            return m_DicMacInstantInfo[machineID].nInstantSize * (long)nBlockIndex;
        }

        /// <summary>
        /// 是否连续采样
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsContinueSample()
        {
            return this.m_bContinueSample;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            // Clears the three lists but leaves the counters, frequencies and flags as they were;
            // Load calls this first, so an element missing from the XML keeps the previous scalar
            // value.
            lock (m_lock)
            {
                this.m_lstInvalidRange.Clear();
                this.m_lstTimeIndex.Clear();
                this.m_lstStoreInfo.Clear();
            }
        }

        /// <summary>
        /// 重采样数据
        /// </summary>
        /// <param name="des"></param>
        /// <param name="fltSourceSampleFreq"></param>
        /// <param name="fltResampleFreq"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReSampleData(SampleDataCollect des, float fltSourceSampleFreq, float fltResampleFreq,
            int nInstantIndex, double dbStart, double dbEnd, bool bAllInstant, bool bContinueSample, int nInstantBlockSize)
        {
            int i;
            TimeIndex tmpIndex;

            // The destination is emptied first and flagged as changed; its total count and lists
            // are rebuilt below from this instance and the window [dbStart, dbEnd) in seconds.
            des.m_lstTimeIndex.Clear();
            des.m_lstInvalidRange.Clear();
            des.m_lstStoreInfo.Clear();
            des.m_bChangeList = true;

            // Ratio from source to resampled positions. Example: source 1000 Hz, resample 250 Hz
            // gives 0.25, so source position 1200 maps to 300.
            double fltfrq = fltResampleFreq / fltSourceSampleFreq; //源无数据区域向重采样频率数据按比例进行计算

            des.m_bContinueSample = this.m_bContinueSample;
            des.m_fltSaveSampleFreq = fltResampleFreq;

            // Block mode derives counts from the window length in seconds at the new frequency,
            // e.g. 0.5 s at 250 Hz is 125 points per block; the number of blocks is the total over
            // the block size, at least 1.
            if (!bContinueSample)
            {
                //计算分块数量
                long nCount = m_nTotalDataCount / nInstantBlockSize;
                if (nCount <= 0)
                    nCount = 1;

                int nBlockSize = (int)(Math.Abs(dbEnd - dbStart) * fltResampleFreq);

                // For a single block only the start time of block nInstantIndex is copied, shifted
                // forward by dbStart seconds, and the total is one block's length; no ranges or
                // markers are carried over in block mode.
                if (!bAllInstant)
                {
                    des.m_nTotalDataCount = nBlockSize;
                    for (i = 0; i < m_lstTimeIndex.Count; i++)
                    {
                        tmpIndex = new SampleDataCollect.TimeIndex();
                        tmpIndex.nBlockIndex = m_lstTimeIndex[i].nBlockIndex;
                        tmpIndex.nTimes = DateTime.FromBinary(m_lstTimeIndex[i].nTimes).AddSeconds(dbStart).ToBinary();
                        if (m_lstTimeIndex[i].nBlockIndex == nInstantIndex)
                            des.m_lstTimeIndex.Add(tmpIndex);
                    }
                    return;
                }

                des.m_nTotalDataCount = nBlockSize * nCount;
                for (i = 0; i < m_lstTimeIndex.Count; i++)
                {
                    tmpIndex = new SampleDataCollect.TimeIndex();
                    tmpIndex.nBlockIndex = m_lstTimeIndex[i].nBlockIndex;
                    tmpIndex.nTimes = DateTime.FromBinary(m_lstTimeIndex[i].nTimes).AddSeconds(dbStart).ToBinary();
                    des.m_lstTimeIndex.Add(tmpIndex);
                }
                return;
            }

            // Continuous mode: the new total is the window length at the resample frequency, and
            // every block start time is shifted forward by dbStart seconds.
            des.m_nTotalDataCount = (long)(fltResampleFreq * (dbEnd - dbStart));
            for (i = 0; i < m_lstTimeIndex.Count; i++)
            {
                tmpIndex = new SampleDataCollect.TimeIndex();
                tmpIndex.nBlockIndex = m_lstTimeIndex[i].nBlockIndex;
                tmpIndex.nTimes = DateTime.FromBinary(m_lstTimeIndex[i].nTimes).AddSeconds(dbStart).ToBinary();
                des.m_lstTimeIndex.Add(tmpIndex);
            }

            //先生成无数据区域集合
            List<DATAPOS> lstData;
            // Collects the no-data pieces inside the window in source-frequency positions before
            // they are rebased and scaled.
            GetInvalidRangeInfo(fltSourceSampleFreq, (long)(dbStart * fltSourceSampleFreq), (long)(dbEnd * fltSourceSampleFreq) - (long)(dbStart * fltSourceSampleFreq), out lstData);

            long nStart = (long)(dbStart * fltSourceSampleFreq);
            long nStopData = (long)Math.Ceiling(fltSourceSampleFreq * dbEnd);

            for (i = 0; i < lstData.Count; i++)
            {
                InvalidDataPos tmpPos = new InvalidDataPos();
                // Each piece is rebased to the window start and scaled. Example: piece (1200,40),
                // window start 1000, ratio 0.25 gives (50,10); pieces that scale to zero length
                // are dropped.
                tmpPos.nTotalDataPos = (long)((lstData[i].nTotalDataPos - nStart) * fltfrq);
                tmpPos.nPerDataCount = (long)(lstData[i].nPerDataCount * fltfrq);
                if (tmpPos.nPerDataCount <= 0)
                    continue;
                des.m_lstInvalidRange.Add(tmpPos);
            }

            //先无数据区域 再存储时间差
            List<SUPERADD_SAMPLEPOS> tmpStoreInfo = GetSuperAddInfo();
            SUPERADD_SAMPLEPOS tmpPos2;
            // Only effective markers within [nStart, nStopData] are kept, rebased and scaled, e.g.
            // 1800 becomes (1800 - 1000) * 0.25 = 200.
            for (i = 0; i < tmpStoreInfo.Count; i++)
            {
                if (tmpStoreInfo[i].nTotalDataPos < nStart)
                {
                    continue;
                }
                else if (tmpStoreInfo[i].nTotalDataPos > nStopData)
                {
                    continue;
                }
                tmpPos2 = tmpStoreInfo[i];
                tmpPos2.nTotalDataPos = tmpPos2.nTotalDataPos - nStart;
                tmpPos2.nTotalDataPos = (long)(tmpPos2.nTotalDataPos * fltfrq);
                if (tmpPos2.nTotalDataPos < 0)
                    continue;

                des.m_lstStoreInfo.Add(tmpPos2);
            }
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="des"></param>
        /// <param name="fltSampleFreq"></param>
        /// <param name="dbStart"></param>
        /// <param name="dbEnd"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteData(SampleDataCollect des, float fltSampleFreq, double dbStart, double dbEnd)
        {
            // The start is truncated and the end rounded up, so partial points at both edges are
            // removed. Example: 1000 Hz, 1.2345 s to 2.0001 s gives 1234 to 2001, deleting 767
            // points.
            long nStart = (long)(fltSampleFreq * dbStart);
            long nEnd = (long)Math.Ceiling(fltSampleFreq * dbEnd);
            long nDelCount = nEnd - nStart;

            des.m_lstTimeIndex.Clear();
            des.m_lstInvalidRange.Clear();
            des.m_lstStoreInfo.Clear();
            des.m_bChangeList = true;

            des.m_bContinueSample = this.m_bContinueSample;
            des.m_fltSaveSampleFreq = m_fltSaveSampleFreq;
            des.m_nTotalDataCount = m_nTotalDataCount - nDelCount;
            int i;

            TimeIndex tmpIndex;

            List<InvalidDataPos> tmpInfo = null;
            // Start times are copied unchanged, because removing an interior span does not move
            // the beginning of the data.
            for (i = 0; i < m_lstTimeIndex.Count; i++)
            {
                tmpIndex = new TimeIndex();
                tmpIndex.nBlockIndex = m_lstTimeIndex[i].nBlockIndex;
                tmpIndex.nTimes = m_lstTimeIndex[i].nTimes;
                des.m_lstTimeIndex.Add(tmpIndex);
            }

            // Ranges are carried over only when they are not ignored; with the ignore flag set the
            // destination gets no no-data ranges.
            if (!m_bIgnoreInvalidRange)
            {
                tmpInfo = DelInvalidRangeArea(m_lstInvalidRange, nStart, nEnd, nDelCount);
            }

            if (tmpInfo != null)
            {
                if (tmpInfo.Count > 0)
                {
                    foreach (var v in tmpInfo)
                        des.m_lstInvalidRange.Add(v);
                }
            }

            // Markers are taken from the effective list, so with ignored ranges the generated
            // segment markers are also shifted into the destination.
            List<SUPERADD_SAMPLEPOS> tmpPos = DelSuperAddInfo(GetSuperAddInfo(), fltSampleFreq, nStart, nEnd, nDelCount);

            if (tmpPos != null)
            {
                if (tmpPos.Count > 0)
                {
                    foreach (var v in tmpPos)
                        des.m_lstStoreInfo.Add(v);
                }
            }
        }

        /// <summary>
        /// 截取自身数据
        /// </summary>
        /// <param name="sampleFreq"></param>
        /// <param name="lstPos"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IntercepteOwnData(float sampleFreq, List<DATAPOS> lstPos)
        {
            // Replaces the count with the summed length of the given segments and drops every
            // range and marker; the start-time list is left as it is.
            m_lstInvalidRange.Clear();
            m_lstStoreInfo.Clear();
            m_bChangeList = true;
            long nTotalCount = 0;
            foreach (DATAPOS tmpPos in lstPos)
            {
                nTotalCount += tmpPos.nPerDataCount;
            }
            m_nTotalDataCount = nTotalCount;
        }

        /// <summary>
        /// 删除自身数据
        /// </summary>
        /// <param name="fltSampleFreq"></param>
        /// <param name="dbStart"></param>
        /// <param name="dbEnd"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteOwnData(float fltSampleFreq, double dbStart, double dbEnd)
        {
            long nStart = (long)(fltSampleFreq * dbStart);
            long nEnd = (long)Math.Ceiling(fltSampleFreq * dbEnd);
            long nDelCount = nEnd - nStart;

            // Snapshots are taken before clearing because the helpers below read the old ranges
            // and GetSuperAddInfo reads the live lists, which are emptied next.
            List<InvalidDataPos> lstOldRange = new List<InvalidDataPos>(m_lstInvalidRange);
            List<SUPERADD_SAMPLEPOS> lstOldStore = new List<SUPERADD_SAMPLEPOS>(GetSuperAddInfo());

            m_lstInvalidRange.Clear();
            m_lstStoreInfo.Clear();
            m_bChangeList = true;
            m_nTotalDataCount -= nDelCount;

            // Same rule as DeleteData: ranges survive the edit only when they are not ignored.
            if (!m_bIgnoreInvalidRange)
            {
                List<InvalidDataPos> tmpInfo = DelInvalidRangeArea(lstOldRange, nStart, nEnd, nDelCount);
                if (tmpInfo != null && tmpInfo.Count > 0)
                {
                    foreach (InvalidDataPos v in tmpInfo)
                        m_lstInvalidRange.Add(v);
                }
            }

            List<SUPERADD_SAMPLEPOS> tmpPos = DelSuperAddInfo(lstOldStore, fltSampleFreq, nStart, nEnd, nDelCount);
            if (tmpPos != null && tmpPos.Count > 0)
            {
                foreach (SUPERADD_SAMPLEPOS v in tmpPos)
                    m_lstStoreInfo.Add(v);
            }
        }

        /// <summary>
        /// 删除无数据列表
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="nStart"></param>
        /// <param name="nEnd"></param>
        /// <param name="nDelCount"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<InvalidDataPos> DelInvalidRangeArea(List<InvalidDataPos> lst, long nStart, long nEnd, long nDelCount)
        {
            List<InvalidDataPos> tmpPosList = new List<InvalidDataPos>();
            // Rebuilds the ranges after deleting [nStart, nEnd). Ranges after the span shift left
            // by nDelCount, e.g. (200,10) with [100,150) becomes (150,10); ranges ending at or
            // before nStart stay; overlapping ranges are trimmed; ranges wholly inside the span
            // match no branch and are dropped.
            for (int i = 0; i < lst.Count; i++)
            {
                InvalidDataPos tmpPos = new InvalidDataPos();
                long nDataPos = lst[i].nTotalDataPos;
                long nTotalDataPos = lst[i].nPerDataCount;
                if (nDataPos >= nEnd)
                {
                    tmpPos.nTotalDataPos = nDataPos - nDelCount;
                    tmpPos.nPerDataCount = nTotalDataPos;
                    tmpPosList.Add(tmpPos);
                }
                else if (nDataPos + nTotalDataPos <= nStart)
                {
                    tmpPos.nTotalDataPos = nDataPos;
                    tmpPos.nPerDataCount = nTotalDataPos;
                    tmpPosList.Add(tmpPos);
                }
                else if (nDataPos < nStart && nDataPos + nTotalDataPos < nEnd)
                {
                    tmpPos.nTotalDataPos = nDataPos;
                    tmpPos.nPerDataCount = nTotalDataPos - (nDataPos + nTotalDataPos - nStart);
                    tmpPosList.Add(tmpPos);
                }
                else if (nDataPos < nEnd && nDataPos + nTotalDataPos > nEnd && nDataPos >= nStart)
                {
                    tmpPos.nTotalDataPos = nStart;
                    tmpPos.nPerDataCount = nTotalDataPos - (nEnd - nDataPos);
                    tmpPosList.Add(tmpPos);
                }
                else if (nStart >= nDataPos && nEnd <= (nDataPos + nTotalDataPos))
                {
                    tmpPos.nTotalDataPos = nDataPos;
                    tmpPos.nPerDataCount = nDataPos + nTotalDataPos - nEnd + (nStart - nDataPos);
                    if (tmpPos.nPerDataCount > 0)
                    {
                        tmpPosList.Add(tmpPos);
                    }
                }
            }
            return tmpPosList;
        }
        /// <summary>
        /// 删除保持采样的信息
        /// </summary>
        /// <param name="lstPos"></param>
        /// <param name="fltSampleFreq"></param>
        /// <param name="nStart"></param>
        /// <param name="nEnd"></param>
        /// <param name="nDelCount"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<SUPERADD_SAMPLEPOS> DelSuperAddInfo(List<SUPERADD_SAMPLEPOS> lstPos, float fltSampleFreq, long nStart, long nEnd, long nDelCount)
        {
            // Markers before nStart stay, markers at or after nEnd shift left by nDelCount, and
            // markers inside the span are moved to nStart only when the following marker lies
            // beyond nEnd or there is none; the others inside the span are dropped.
            List<SUPERADD_SAMPLEPOS> tmpPosList = new List<SUPERADD_SAMPLEPOS>();
            for (int i = 0; i < lstPos.Count; i++)
            {
                if (lstPos[i].nTotalDataPos < nStart)
                {
                    SUPERADD_SAMPLEPOS lstTmp = lstPos[i];
                    if (lstTmp.nTotalDataPos >= 0)
                        tmpPosList.Add(lstTmp);
                }
                else if (lstPos[i].nTotalDataPos >= nEnd)
                {
                    SUPERADD_SAMPLEPOS lstTmp = lstPos[i];
                    lstTmp.nTotalDataPos = lstTmp.nTotalDataPos - nDelCount;
                    if (lstTmp.nTotalDataPos >= 0)
                        tmpPosList.Add(lstTmp);
                }
                else if (i + 1 < lstPos.Count)
                {
                    if (lstPos[i + 1].nTotalDataPos > nEnd)
                    {
                        SUPERADD_SAMPLEPOS lstTmp = lstPos[i];
                        // nDelCount - nDel equals nEnd minus the marker's position, so AddSeconds
                        // receives the seconds between the marker and the end of the span.
                        // Example: 1000 Hz, span [1000,3000), marker at 2500 moves to 1000 with
                        // AddSeconds(0.5).
                        long nDel = lstTmp.nTotalDataPos - nStart;
                        lstTmp.nTotalDataPos = lstTmp.nTotalDataPos - nDel;
                        float nAddTime = (nDelCount - nDel) / fltSampleFreq;
                        lstTmp.AddSeconds(nAddTime);
                        if (lstTmp.nTotalDataPos >= 0)
                            tmpPosList.Add(lstTmp);
                    }
                }
                else
                {
                    SUPERADD_SAMPLEPOS lstTmp = lstPos[i];
                    long nDel = lstTmp.nTotalDataPos - nStart;
                    lstTmp.nTotalDataPos = lstTmp.nTotalDataPos - nDel;
                    float nAddTime = (nDelCount - nDel) / fltSampleFreq;
                    lstTmp.AddSeconds(nAddTime);
                    if (lstTmp.nTotalDataPos >= 0)
                        tmpPosList.Add(lstTmp);
                }
            }

            return tmpPosList;
        }

        /// <summary>
        /// 合并增量数据文件
        /// </summary>
        /// <param name="des"></param>
        /// <param name="fltSampleFreq"></param>
        /// <param name="totalDataCount"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CombineRunData(SampleDataCollect des, float fltSampleFreq, long totalDataCount)
        {
            // Copies the mode, save frequency and every block start time, and takes the total
            // count from the caller; the destination's ranges and markers stay empty.
            des.m_bChangeList = true;
            des.m_lstTimeIndex.Clear();
            des.m_lstInvalidRange.Clear();
            des.m_lstStoreInfo.Clear();
            des.m_bContinueSample = this.m_bContinueSample;
            des.m_fltSaveSampleFreq = m_fltSaveSampleFreq;

            for (int i = 0; i < m_lstTimeIndex.Count; i++)
            {
                TimeIndex tmpIndex = new TimeIndex();
                tmpIndex.nBlockIndex = m_lstTimeIndex[i].nBlockIndex;
                tmpIndex.nTimes = m_lstTimeIndex[i].nTimes;
                des.m_lstTimeIndex.Add(tmpIndex);
            }
            des.m_nTotalDataCount = totalDataCount;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="des"></param>
        /// <param name="fltSampleFreq"></param>
        /// <param name="lstStartEnd"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteData(SampleDataCollect des, float fltSampleFreq, List<Start_End> lstStartEnd)
        {
            // An empty or null span list returns before the destination is touched, so it keeps
            // whatever it held.
            if (lstStartEnd == null || lstStartEnd.Count == 0)
            {
                return;
            }
            des.m_bChangeList = true;
            //重置index
            des.m_lstTimeIndex.Clear();
            des.m_lstInvalidRange.Clear();
            des.m_lstStoreInfo.Clear();
            des.m_bContinueSample = this.m_bContinueSample;
            des.m_fltSaveSampleFreq = m_fltSaveSampleFreq;
            for (int i = 0; i < m_lstTimeIndex.Count; i++)
            {
                TimeIndex tmpIndex = new TimeIndex();
                tmpIndex.nBlockIndex = m_lstTimeIndex[i].nBlockIndex;
                tmpIndex.nTimes = m_lstTimeIndex[i].nTimes;
                des.m_lstTimeIndex.Add(tmpIndex);
            }
            //计算删除总点数
            long nDelCount = Start_End.GetDelCount(lstStartEnd, lstStartEnd.Count, fltSampleFreq);
            des.m_nTotalDataCount = m_nTotalDataCount - nDelCount;

            //处理无数据区域
            if (!m_bIgnoreInvalidRange)
            {
                DelInvalidRangeArea(des, fltSampleFreq, lstStartEnd);
            }
            //处理保持采样
            DelSuperAddInfo(des, fltSampleFreq, lstStartEnd);
        }
        /// <summary>
        /// 删除无数据区域对应的数据
        /// </summary>
        /// <param name="des"></param>
        /// <param name="fltSampleFreq"></param>
        /// <param name="lst"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelInvalidRangeArea(SampleDataCollect des, float fltSampleFreq, List<Start_End> lst)
        {
            // Without raw ranges the destination keeps the empty range list its caller already
            // cleared.
            if (lst == null || lst.Count == 0 || !IsExistInvalidDataRange())
            {
                return;
            }
            des.m_bChangeList = true;
            List<Start_End> lstTmp = new List<Start_End>(lst);//要复制一个列表出来，不能改变原有对象
            List<InvalidDataPos> tmpPosList = new List<InvalidDataPos>();
            // Each range is copied into a fresh InvalidDataPos so the successive deletions below
            // never work on the entries of m_lstInvalidRange.
            for (int i = 0; i < m_lstInvalidRange.Count; i++)
            {
                InvalidDataPos tmpPos = new InvalidDataPos();
                tmpPos.nPerDataCount = m_lstInvalidRange[i].nPerDataCount;
                tmpPos.nTotalDataPos = m_lstInvalidRange[i].nTotalDataPos;
                tmpPosList.Add(tmpPos);
            }
            // Spans are removed one at a time in list order; after each removal the remaining
            // spans are moved earlier by the removed span's GetTime, so every span is applied in
            // the coordinates left by the previous deletion. Example: if the first span's GetTime
            // is 1 s, a later span at 5 to 6 s is applied at 4 to 5 s.
            while (lstTmp.Count > 0)
            {
                Start_End tmpData = lstTmp[0];
                long nStart = tmpData.GetStartPos(fltSampleFreq);
                long nEnd = tmpData.GetEndPos(fltSampleFreq);
                long nDelCount = nEnd - nStart;
                tmpPosList = DelInvalidRangeArea(tmpPosList, nStart, nEnd, nDelCount);
                float nDelTime = tmpData.GetTime();
                lstTmp.RemoveAt(0);
                for (int i = 0; i < lstTmp.Count; i++)
                {
                    Start_End tmpTmpData = lstTmp[i];
                    tmpTmpData.m_StartTime = tmpTmpData.m_StartTime - nDelTime;
                    tmpTmpData.m_EndTime = tmpTmpData.m_EndTime - nDelTime;
                    lstTmp[i] = tmpTmpData;
                }
            }
            if (tmpPosList != null && tmpPosList.Count > 0)
            {
                foreach (InvalidDataPos lst2 in tmpPosList)
                {
                    des.m_lstInvalidRange.Add(lst2);
                }
            }
        }
        /// <summary>
        /// 选段删除发现点
        /// </summary>
        /// <param name="des"></param>
        /// <param name="fltSampleFreq"></param>
        /// <param name="lst"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelSuperAddInfo(SampleDataCollect des, float fltSampleFreq, List<Start_End> lst)
        {
            if (lst == null || lst.Count == 0)
            {
                return;
            }
            des.m_bChangeList = true;
            // Works on the effective markers; with none there is nothing to copy and the
            // destination's marker list stays empty.
            List<SUPERADD_SAMPLEPOS> lstSuperInfos = GetSuperAddInfo();
            if (lstSuperInfos == null || lstSuperInfos.Count == 0)
            {
                return;
            }
            List<Start_End> lstTmp = new List<Start_End>(lst);//要复制一个列表出来，不能改变原有对象
            List<SUPERADD_SAMPLEPOS> tmpPosList = new List<SUPERADD_SAMPLEPOS>(lstSuperInfos);
            // Same sequential scheme as the range version: each span is applied to the result of
            // the previous one, and later spans are shifted by the removed span's GetTime.
            while (lstTmp.Count > 0)
            {
                Start_End tmpData = lstTmp[0];
                long nStart = tmpData.GetStartPos(fltSampleFreq);
                long nEnd = tmpData.GetEndPos(fltSampleFreq);
                long nDelCount = nEnd - nStart;
                tmpPosList = DelSuperAddInfo(tmpPosList, fltSampleFreq, nStart, nEnd, nDelCount);
                float nDelTime = tmpData.GetTime();
                lstTmp.RemoveAt(0);
                for (int i = 0; i < lstTmp.Count; i++)
                {
                    Start_End tmpTmpData = lstTmp[i];
                    tmpTmpData.m_StartTime = tmpTmpData.m_StartTime - nDelTime;
                    tmpTmpData.m_EndTime = tmpTmpData.m_EndTime - nDelTime;
                    lstTmp[i] = tmpTmpData;
                }
            }
            if (tmpPosList != null && tmpPosList.Count > 0)
            {
                foreach (SUPERADD_SAMPLEPOS lst2 in tmpPosList)
                {
                    des.m_lstStoreInfo.Add(lst2);
                }
            }
        }

        /// <summary>
        /// 截取数据 bInner 数据在区域内部
        /// </summary>
        /// <param name="des"></param>
        /// <param name="fltSampleFreq"></param>
        /// <param name="nInstantIndex"></param>
        /// <param name="dbStart"></param>
        /// <param name="dbEnd"></param>
        /// <param name="bInner"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Intercept(SampleDataCollect des, float fltSampleFreq, int nInstantIndex, double dbStart, double dbEnd, bool bInner)
        {
            // Start truncated and end rounded up as in DeleteData; with bInner false the
            // destination ends up with empty lists and only the mode and frequency copied.
            long nStart = (long)(fltSampleFreq * dbStart);
            long nEnd = (long)Math.Ceiling(fltSampleFreq * dbEnd);
            int i;

            TimeIndex tmpIndex;

            des.m_bChangeList = true;
            des.m_lstTimeIndex.Clear();
            des.m_lstInvalidRange.Clear();
            des.m_lstStoreInfo.Clear();

            des.m_bContinueSample = this.m_bContinueSample;
            des.m_fltSaveSampleFreq = m_fltSaveSampleFreq;

            if (!bInner)
            {
                return;
            }

            // The end is clamped to the stored count before the length is taken.
            if (nEnd > m_nTotalDataCount)
            {
                nEnd = m_nTotalDataCount;
            }
            // The count is inclusive of both ends. Example: 100 Hz, 1.0 s to 2.0 s gives positions
            // 100 to 200 and 101 points.
            des.m_nTotalDataCount = nEnd - nStart + 1;

            for (i = 0; i < m_lstTimeIndex.Count; i++)
            {
                tmpIndex = new TimeIndex();
                tmpIndex.nBlockIndex = m_lstTimeIndex[i].nBlockIndex;
                tmpIndex.nTimes = System.DateTime.FromBinary(m_lstTimeIndex[i].nTimes).AddSeconds(dbStart).ToBinary();

                // Only the start time of block nInstantIndex is kept, shifted forward by dbStart
                // seconds.
                if (tmpIndex.nBlockIndex != nInstantIndex)
                    continue;

                des.m_lstTimeIndex.Add(tmpIndex);
            }

            //处理无数据区域
            List<SUPERADD_SAMPLEPOS> tmpStoreInfo;
            InvalidDataPos tmpPos;

            List<DATAPOS> lstData;
            GetInvalidRangeInfo(fltSampleFreq, nStart, nEnd - nStart, out lstData);

            for (i = 0; i < lstData.Count; i++)
            {
                tmpPos = new InvalidDataPos();
                // No-data pieces inside the window are rebased to its start without frequency
                // scaling, since source and destination share the save frequency.
                tmpPos.nTotalDataPos = lstData[i].nTotalDataPos - nStart;
                tmpPos.nPerDataCount = lstData[i].nPerDataCount;
                des.m_lstInvalidRange.Add(tmpPos);
            }

            tmpStoreInfo = GetSuperAddInfo();
            SUPERADD_SAMPLEPOS tmpPos2;
            // Effective markers within [nStart, nEnd] are rebased to the window start; markers
            // outside are dropped.
            for (i = 0; i < tmpStoreInfo.Count; i++)
            {
                if (tmpStoreInfo[i].nTotalDataPos < nStart)
                {
                    continue;
                }
                else if (tmpStoreInfo[i].nTotalDataPos > nEnd)
                {
                    continue;
                }
                tmpPos2 = tmpStoreInfo[i];
                tmpPos2.nTotalDataPos = tmpPos2.nTotalDataPos - nStart;
                if (tmpPos2.nTotalDataPos < 0)
                    continue;

                des.m_lstStoreInfo.Add(tmpPos2);
            }
        }
        /// <summary>
        /// 加载XML解析
        /// </summary>
        /// <param name="node"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load(XmlNode node)
        {
            int i;

            // Reset empties the lists so that the items read below replace rather than extend the
            // previous ones.
            Reset();

            for (i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i]);
            }

            // Files without a SampleFreq element fall back to LastFreq, so GetSaveSampleFreq has a
            // value on its first branch.
            if (this.m_fltSaveSampleFreq == 0)
                m_fltSaveSampleFreq = m_fltLastFreq;
        }

        /// <summary>
        /// 赋值XML的KEY-VALUE
        /// </summary>
        /// <param name="node"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetValue(XmlNode node)
        {
            XmlNodeList NodeList;
            int i;
            XmlNode Node1, nodeCount;
            InvalidDataPos tmpPos;
            int tmpIndex;
            XmlNode nodeIndex, nodeTime, nodeKeepTimeStr, nodeFreq;
            long dbTimeStart;
            int nBlockIndex;
            float fltFreq;

            // Unknown element names are ignored. Each TryParse writes the default value on
            // failure, so a malformed number or flag resets that field to 0 or false.
            switch (node.Name)
            {
                case XML_REBACKID:
                    Int32.TryParse(node.InnerText, out m_RebackID);
                    return;
                case XML_LASTDATACOUNT:
                    Int64.TryParse(node.InnerText, out m_nLastDataCount);
                    return;
                case XML_LASTFREQ:
                    Single.TryParse(node.InnerText, out m_fltLastFreq);
                    return;
                case XML_KEEPSAMPLE:
                    Boolean.TryParse(node.InnerText, out m_bKeepSample);
                    return;
                case XML_FREQ:
                    Single.TryParse(node.InnerText, out m_fltSaveSampleFreq);
                    return;
                case XML_TOTALCOUNT:
                    Int64.TryParse(node.InnerText, out this.m_nTotalDataCount);
                    return;
                case XML_CONTINUESAMPLE:
                    Boolean.TryParse(node.InnerText, out this.m_bContinueSample);
                    return;
                case XML_IGNORENODATARANGE:
                    Boolean.TryParse(node.InnerText, out m_bIgnoreInvalidRange);
                    return;
                case XML_NODATARANGE:
                    // 得到无数据区域的所有点坐标，并且构建到内存
                    NodeList = node.SelectNodes(XML_ITEM);
                    for (i = 0; i < NodeList.Count; i++)
                    {
                        Node1 = NodeList[i].Attributes.GetNamedItem(XML_STARTPOS);
                        nodeCount = NodeList[i].Attributes.GetNamedItem(XML_COUNT);

                        if (Node1 == null || nodeCount == null)
                            continue;

                        tmpPos = new InvalidDataPos();
                        Int64.TryParse(Node1.InnerText, out tmpPos.nTotalDataPos);
                        Int64.TryParse(nodeCount.InnerText, out tmpPos.nPerDataCount);

                        m_lstInvalidRange.Add(tmpPos);
                    }
                    return;
                case XML_SAMPLETIME:
                    // Each child is passed through SetStartSample with bNeedCheck false, so a
                    // repeated block index keeps only its last time and loading does not mark the
                    // instance as changed.
                    for (i = 0; i < node.ChildNodes.Count; i++)
                    {
                        nodeIndex = node.ChildNodes[i].Attributes.GetNamedItem(XML_INSTANTINDEX);
                        nodeTime = node.ChildNodes[i].Attributes.GetNamedItem(XML_TIME);
                        if (nodeIndex == null || nodeTime == null)
                            continue;
                        dbTimeStart = 0;
                        Int64.TryParse(nodeTime.InnerText, out dbTimeStart);
                        nBlockIndex = 0;
                        Int32.TryParse(nodeIndex.InnerText, out nBlockIndex);
                        SetStartSample(nBlockIndex, dbTimeStart, false);
                    }
                    return;
                case XML_KEEPSAMPLEINFO:
                    // Markers go through AddKeepSampleInfo, which sorts them by position and
                    // merges repeated positions.
                    for (i = 0; i < node.ChildNodes.Count; i++)
                    {
                        nodeIndex = node.ChildNodes[i].Attributes.GetNamedItem(XML_KEEPPOS);
                        nodeTime = node.ChildNodes[i].Attributes.GetNamedItem(XML_KEEPTIME);
                        nodeKeepTimeStr = node.ChildNodes[i].Attributes.GetNamedItem(XML_KEEPTIME_STR);
                        nodeFreq = node.ChildNodes[i].Attributes.GetNamedItem(XML_KEEPFREQ);
                        if (nodeIndex == null || nodeTime == null || nodeFreq == null || nodeKeepTimeStr == null)
                            continue;
                        dbTimeStart = 0;
                        Int64.TryParse(nodeTime.InnerText, out dbTimeStart);
                        tmpIndex = 0;
                        Int32.TryParse(nodeIndex.InnerText, out tmpIndex);
                        Single.TryParse(nodeFreq.InnerText, out fltFreq);
                        AddKeepSampleInfo(tmpIndex, dbTimeStart, fltFreq, nodeKeepTimeStr.InnerText, false);
                    }
                    return;
            }
            return;
        }

        /// <summary>
        /// 保存XmlDoc
        /// </summary>
        /// <param name="node"></param>
        /// <param name="bKeepSave"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save(XmlNode node, bool bKeepSave)
        {
            int i, j;
            int nStartIndex;
            XmlNode nodeIndex;
            XmlElement element, keepNode;

            // The change flag is cleared before writing, so IsChangeList reports false after any
            // Save call.
            m_bChangeList = false;

            // Each scalar element is reused if present or created and appended, and its text
            // replaced, so repeated saves into the same node do not duplicate these elements.
            nodeIndex = node.SelectSingleNode(XML_TOTALCOUNT);
            if (nodeIndex == null)
            {
                nodeIndex = node.OwnerDocument.CreateElement(XML_TOTALCOUNT);
                node.AppendChild(nodeIndex);
            }
            nodeIndex.InnerXml = m_nTotalDataCount.ToString();

            nodeIndex = node.SelectSingleNode(XML_FREQ);
            if (nodeIndex == null)
            {
                nodeIndex = node.OwnerDocument.CreateElement(XML_FREQ);
                node.AppendChild(nodeIndex);
            }
            nodeIndex.InnerXml = m_fltSaveSampleFreq.ToString();

            nodeIndex = node.SelectSingleNode(XML_CONTINUESAMPLE);
            if (nodeIndex == null)
            {
                nodeIndex = node.OwnerDocument.CreateElement(XML_CONTINUESAMPLE);
                node.AppendChild(nodeIndex);
            }
            nodeIndex.InnerXml = m_bContinueSample.ToString();

            nodeIndex = node.SelectSingleNode(XML_REBACKID);
            if (nodeIndex == null)
            {
                nodeIndex = node.OwnerDocument.CreateElement(XML_REBACKID);
                node.AppendChild(nodeIndex);
            }
            nodeIndex.InnerXml = m_RebackID.ToString();

            nodeIndex = node.SelectSingleNode(XML_KEEPSAMPLE);
            if (nodeIndex == null)
            {
                nodeIndex = node.OwnerDocument.CreateElement(XML_KEEPSAMPLE);
                node.AppendChild(nodeIndex);
            }
            nodeIndex.InnerXml = m_bKeepSample.ToString();

            nodeIndex = node.SelectSingleNode(XML_LASTDATACOUNT);
            if (nodeIndex == null)
            {
                nodeIndex = node.OwnerDocument.CreateElement(XML_LASTDATACOUNT);
                node.AppendChild(nodeIndex);
            }
            nodeIndex.InnerXml = m_nLastDataCount.ToString();

            nodeIndex = node.SelectSingleNode(XML_LASTFREQ);
            if (nodeIndex == null)
            {
                nodeIndex = node.OwnerDocument.CreateElement(XML_LASTFREQ);
                node.AppendChild(nodeIndex);
            }
            nodeIndex.InnerXml = m_fltLastFreq.ToString();

            nodeIndex = node.SelectSingleNode(XML_IGNORENODATARANGE);
            if (nodeIndex == null)
            {
                nodeIndex = node.OwnerDocument.CreateElement(XML_IGNORENODATARANGE);
                node.AppendChild(nodeIndex);
            }
            nodeIndex.InnerXml = this.m_bIgnoreInvalidRange.ToString();

            nodeIndex = node.SelectSingleNode(XML_SAMPLETIME);
            if (nodeIndex == null)
            {
                nodeIndex = node.OwnerDocument.CreateElement(XML_SAMPLETIME);
                node.AppendChild(nodeIndex);
            }
            // RemoveAll clears the old items, so the start-time list is rewritten in full on every
            // save.
            nodeIndex.RemoveAll();
            for (i = 0; i < m_lstTimeIndex.Count; i++)
            {
                element = node.OwnerDocument.CreateElement(XML_ITEM);
                element.SetAttribute(XML_INSTANTINDEX, m_lstTimeIndex[i].nBlockIndex.ToString());
                element.SetAttribute(XML_TIME, m_lstTimeIndex[i].nTimes.ToString());
                nodeIndex.AppendChild(element);
            }

            nodeIndex = node.SelectSingleNode(XML_KEEPSAMPLEINFO);
            if (nodeIndex == null)
            {
                nodeIndex = node.OwnerDocument.CreateElement(XML_KEEPSAMPLEINFO);
                node.AppendChild(nodeIndex);
            }
            // Markers are likewise rewritten in full, each with position, binary time, time string
            // and frequency.
            nodeIndex.RemoveAll();
            for (i = 0; i < m_lstStoreInfo.Count; i++)
            {
                keepNode = node.OwnerDocument.CreateElement(XML_ITEM);
                keepNode.SetAttribute(XML_KEEPPOS, m_lstStoreInfo[i].nTotalDataPos.ToString());
                keepNode.SetAttribute(XML_KEEPTIME, m_lstStoreInfo[i].nAbstractTime.ToString());
                keepNode.SetAttribute(XML_KEEPTIME_STR, m_lstStoreInfo[i].strAbsTime);
                keepNode.SetAttribute(XML_KEEPFREQ, m_lstStoreInfo[i].fltSampleFreq.ToString());
                nodeIndex.AppendChild(keepNode);
            }

            // With bKeepSave only the ranges added since the previous incremental save are
            // appended, starting at m_nLastSaveIndex.
            nStartIndex = 0;
            if (bKeepSave)
                nStartIndex = m_nLastSaveIndex;

            // 保存无数据区域的所有点坐标，这些在读入后会完全添加到现有的无数据区域集合中
            nodeIndex = node.SelectSingleNode(XML_NODATARANGE);
            // A missing NoDataRange node forces a start at 0, so a newly created node receives
            // every range.
            if (nodeIndex == null)
            {
                nStartIndex = 0;
                nodeIndex = node.OwnerDocument.CreateElement(XML_NODATARANGE);
                node.AppendChild(nodeIndex);
            }

            lock (m_lock)
            {
                try
                {
                    for (j = nStartIndex; j < this.m_lstInvalidRange.Count; j++)
                    {
                        XmlElement tmpEle = node.OwnerDocument.CreateElement(XML_ITEM);
                        tmpEle.SetAttribute(XML_STARTPOS, this.m_lstInvalidRange[j].nTotalDataPos.ToString());
                        tmpEle.SetAttribute(XML_COUNT, this.m_lstInvalidRange[j].nPerDataCount.ToString());
                        nodeIndex.AppendChild(tmpEle);
                    }
                    // Records how many ranges are now written, so the next incremental save
                    // appends only newer ones; PrepareSample resets this to 0.
                    if (bKeepSave)
                        m_nLastSaveIndex = m_lstInvalidRange.Count;
                }
                catch (Exception ex)
                {
                    ObdeVio.Utility.WriteLog("SaveInvalidRange " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// 获取无数据区域的数量
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSampleDataRangeCount()
        {
            // Counts raw ranges regardless of the ignore flag.
            lock (m_lock)
            {
                try
                {
                    return m_lstInvalidRange.Count;
                }
                catch (Exception ex)
                {
                    ObdeVio.Utility.WriteLog("GetSampleDataRangeCount " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                    return 0;
                }
            }
        }

        /// <summary>
        /// 取无数据区域
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<DATAPOS> GetInvalidRangeUseIgnore()
        {
            List<DATAPOS> result = new List<DATAPOS>();
            // Returns an empty list when ranges are ignored; GetSavePos and GetInvalidRangeInfo
            // take their ranges from here, so the ignore flag hides every range from them.
            if (!this.m_bIgnoreInvalidRange)
            {
                int i;
                DATAPOS Data;

                lock (m_lock)
                {
                    try
                    {
                        result.Capacity = this.m_lstInvalidRange.Count;
                        for (i = 0; i < this.m_lstInvalidRange.Count; i++)
                        {
                            Data.nPerDataCount = m_lstInvalidRange[i].nPerDataCount;
                            Data.nTotalDataPos = m_lstInvalidRange[i].nTotalDataPos;
                            result.Add(Data);
                        }
                    }
                    catch (Exception ex)
                    {
                        ObdeVio.Utility.WriteLog("GetInvalidRangeUseIgnore " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 获取经过无数据区域过滤后的位置点
        /// </summary>
        /// <param name="fltSampleFreq"></param>
        /// <param name="Pos"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override long GetSavePos(float fltSampleFreq, long Pos)
        {
            List<DATAPOS> lstData;
            int i;
            DATAPOS tmpData;
            bool bIgnoreFreq;
            double flt;
            long nPos;

            // Maps a raw position to its position with no-data points removed, at the requested
            // frequency.
            lstData = GetInvalidRangeUseIgnore();
            bIgnoreFreq = true;
            float fltSaveFrq = GetSaveSampleFreq(fltSampleFreq);
            if (System.Math.Abs(fltSampleFreq - fltSaveFrq) > 1e-5)
                bIgnoreFreq = false;

            nPos = Pos;

            // Same frequency: each range starting before Pos removes its whole length if it ends
            // at or before Pos, otherwise only the part before Pos. Example: ranges (100,50) and
            // (300,20), Pos 310 gives 310 - 50 - 10 = 250.
            if (bIgnoreFreq)
            {
                for (i = 0; i < lstData.Count; i++)
                {
                    if (lstData[i].nTotalDataPos >= Pos)
                    {
                        continue;
                    }
                    if (lstData[i].nTotalDataPos + lstData[i].nPerDataCount <= Pos)
                    {
                        nPos -= lstData[i].nPerDataCount;
                    }
                    else
                    {
                        nPos -= Pos - lstData[i].nTotalDataPos;
                    }
                }
                return nPos;
            }

            // Ranges are stored at the save frequency and are scaled down by this ratio first.
            // Example: save 1000 Hz, requested 500 Hz gives 2, so (100,50) becomes (50,25); ranges
            // that shrink to zero are skipped.
            flt = fltSaveFrq / fltSampleFreq;

            for (i = 0; i < lstData.Count; i++)
            {
                tmpData = lstData[i];
                tmpData.nTotalDataPos = (long)(tmpData.nTotalDataPos / flt);
                tmpData.nPerDataCount = (long)(tmpData.nPerDataCount / flt);
                if (tmpData.nPerDataCount <= 0)
                {
                    continue;
                }
                if (tmpData.nTotalDataPos >= Pos)
                {
                    continue;
                }
                if (tmpData.nTotalDataPos + tmpData.nPerDataCount > Pos)
                {
                    nPos -= Pos - tmpData.nTotalDataPos;
                    continue;
                }
                nPos -= tmpData.nPerDataCount;
            }
            return nPos;
        }

        /// <summary>
        /// 根据读写位置读写数据信息(Pos指针)
        /// 从无参考点位置(无数据文件)
        /// </summary>
        /// <param name="fltSampleFreq"></param>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <param name="lstSaveDataInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetSaveDataInfo(float fltSampleFreq, long iStart, long iCount, out List<DATAPOS> lstSaveDataInfo)
        {
            float fltSaveFrq;
            bool bGet;
            bool bGetInvalid;
            double flt;
            int i;
            DATAPOS tmpData;
            long nStart;
            long nCount;
            List<DATAPOS> lstInvalidPos;
            long nPosBack;
            long nLastEnd;
            List<DATAPOS> lstResult;
            DATAPOS LastData;

            // Returns the pieces of [iStart, iStart + iCount) that hold data, in positions of the
            // requested frequency.
            lstSaveDataInfo = new List<DATAPOS>();
            fltSaveFrq = GetSaveSampleFreq(fltSampleFreq);
            bGet = System.Math.Abs(fltSampleFreq - fltSaveFrq) <= 1e-5;//采样频率一致

            flt = 1.0;
            if (!bGet)
                flt = fltSaveFrq / fltSampleFreq;//比例系数

            // Without raw ranges the whole window is returned as one piece, without rescaling or
            // clamping.
            if (!IsExistInvalidDataRange())
            {
                tmpData.nTotalDataPos = iStart;
                tmpData.nPerDataCount = iCount;
                lstSaveDataInfo.Add(tmpData);
                return true;
            }

            nStart = iStart;
            nCount = iCount;
            // The window is rescaled into save-frequency positions with the start rounded up.
            // Example: requested 500 Hz, save 1000 Hz, window (101,10) becomes (202,20).
            if (!bGet)
            {
                iStart = (long)Math.Ceiling(iStart * flt);
                iCount = (long)(iCount * flt);
            }

            //求出无数据区域信息
            bGetInvalid = true;
            if (GetInvalidRangeInfo(fltSaveFrq, iStart, iCount, out lstInvalidPos))
            {
                nPosBack = iStart;
                // Walks the gaps between no-data pieces. Example: window (0,100) with pieces
                // (20,10) and (50,5) yields data at (0,20), (30,20) and the tail (55,45).
                for (i = 0; i < lstInvalidPos.Count; i++)
                {
                    if (nPosBack < lstInvalidPos[i].nTotalDataPos)
                    {
                        lstSaveDataInfo.Add(new DATAPOS { nTotalDataPos = nPosBack, nPerDataCount = (int)(lstInvalidPos[i].nTotalDataPos - nPosBack) });
                    }
                    nPosBack = lstInvalidPos[i].nTotalDataPos + lstInvalidPos[i].nPerDataCount;
                }

                if (lstInvalidPos.Count > 0)
                {
                    nLastEnd = lstInvalidPos[lstInvalidPos.Count - 1].nTotalDataPos + lstInvalidPos[lstInvalidPos.Count - 1].nPerDataCount;
                    if (nLastEnd < iStart + iCount)
                    {
                        lstSaveDataInfo.Add(new DATAPOS { nTotalDataPos = nLastEnd, nPerDataCount = (int)(iStart + iCount - nLastEnd) });
                    }
                }
            }
            else
            {
                // No overlapping range: the whole rescaled window is one data piece.
                bGetInvalid = false;
                lstSaveDataInfo.Add(new DATAPOS { nTotalDataPos = iStart, nPerDataCount = (int)iCount });
            }

            if (bGet)
            {
                return true;
            }

            lstResult = new List<DATAPOS>();
            // When nothing was cut out, the caller's original window is returned, so the rounding
            // of the rescale cannot alter it.
            if (!bGetInvalid || (lstSaveDataInfo.Count == 1 && lstSaveDataInfo[0].nTotalDataPos == iStart && lstSaveDataInfo[0].nPerDataCount == iCount))
            {
                tmpData.nTotalDataPos = nStart;
                tmpData.nPerDataCount = nCount;
                lstResult.Add(tmpData);
                lstSaveDataInfo = lstResult;
                return true;
            }

            // Otherwise each piece is scaled back to the requested frequency and pieces that
            // shrink to zero are dropped.
            for (i = 0; i < lstSaveDataInfo.Count; i++)
            {
                LastData = lstSaveDataInfo[i];
                LastData.nTotalDataPos = (long)(LastData.nTotalDataPos / flt);
                LastData.nPerDataCount = (long)(LastData.nPerDataCount / flt);
                if (LastData.nPerDataCount > 0)
                {
                    lstResult.Add(LastData);
                }
            }
            lstSaveDataInfo = lstResult;
            return true;
        }

        /// <summary>
        /// 获取所有数据信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<DATAPOS> GetAllDataInfo(float fltSampleFreq)
        {
            // With ranges ignored an empty range list is passed, so CalAllDataInfo returns the
            // whole data as a single segment.
            List<InvalidDataPos> lstNoDataPos = new List<InvalidDataPos>();
            if (!this.m_bIgnoreInvalidRange)
            {
                lstNoDataPos = CopyAllInvalidRange();
            }
            return CalAllDataInfo(lstNoDataPos, fltSampleFreq);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected List<DATAPOS> CalAllDataInfo(List<InvalidDataPos> lstNoDataPos, float fltSampleFreq)
        {
            List<DATAPOS> lstData = new List<DATAPOS>();
            // Without ranges, continuous mode yields one segment of m_nTotalDataCount points (none
            // when the count is 0), while block mode yields the matching block size times the
            // number of start-time entries, even when that product is 0.
            if (lstNoDataPos.Count == 0)
            {
                if (m_bContinueSample)
                {
                    if (m_nTotalDataCount != 0)
                    {
                        lstData.Add(new DATAPOS { nTotalDataPos = 0, nPerDataCount = m_nTotalDataCount });
                    }
                }
                else
                {
                    long nInstantBlockSize = GetInstantBlockSize(fltSampleFreq);
                    long totalCount = nInstantBlockSize * m_lstTimeIndex.Count;
                    lstData.Add(new DATAPOS { nTotalDataPos = 0, nPerDataCount = totalCount });
                }
                return lstData;
            }
            long nLastPos = 0;

            // Gaps between ranges become data segments; a range starting at 0 leaves no leading
            // segment. Example: total 1000 with ranges (0,100) and (400,50) gives (100,300) and
            // (450,550).
            for (int i = 0; i < lstNoDataPos.Count; i++)
            {
                if (lstNoDataPos[i].nTotalDataPos != 0 && lstNoDataPos[i].nTotalDataPos > nLastPos)
                {
                    lstData.Add(new DATAPOS { nTotalDataPos = nLastPos, nPerDataCount = (int)((lstNoDataPos[i].nTotalDataPos) - nLastPos) });
                }
                nLastPos = lstNoDataPos[i].nTotalDataPos + lstNoDataPos[i].nPerDataCount;
            }

            if (nLastPos < m_nTotalDataCount && m_nTotalDataCount > nLastPos)
            {
                lstData.Add(new DATAPOS { nTotalDataPos = nLastPos, nPerDataCount = (int)(m_nTotalDataCount - nLastPos) });
            }

            // Segments are rescaled when the requested frequency differs. Example: save 1000 Hz,
            // requested 500 Hz turns (100,300) and (450,550) into (50,150) and (225,275).
            float fltSave = GetSaveSampleFreq(fltSampleFreq);
            if (Math.Abs(fltSampleFreq - fltSave) > 1e-5)
            {
                double fResult = fltSave / fltSampleFreq;
                List<DATAPOS> lstData2 = new List<DATAPOS>();
                for (int i = 0; i < lstData.Count; i++)
                {
                    DATAPOS tmpData = lstData[i];
                    tmpData.nTotalDataPos = (long)(tmpData.nTotalDataPos / fResult);
                    tmpData.nPerDataCount = (long)(tmpData.nPerDataCount / fResult);
                    if (tmpData.nPerDataCount > 0L)
                    {
                        lstData2.Add(tmpData);
                    }
                }
                lstData = lstData2;
            }
            return lstData;
        }

        /// <summary>
        /// 获取无数据区域的信息
        /// </summary>
        /// <param name="fltSampleFreq"></param>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <param name="lstNoDataInfo">如果没有无数据区域,直接返回FALSE</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetInvalidRangeInfo(float fltSampleFreq, long iStart, long iCount, out List<DATAPOS> lstNoDataInfo)
        {
            bool bGet;
            bool bResult;
            // Converts the window to save-frequency positions by truncation, intersects it with
            // the visible ranges and scales the pieces back; the result is false when nothing
            // overlaps.
            float fltSave = GetSaveSampleFreq(fltSampleFreq);
            bGet = Math.Abs(fltSampleFreq - fltSave) <= 1e-5;

            double flt;

            if (bGet)
            {
                flt = 1.0;
            }
            else
            {
                flt = fltSave / fltSampleFreq;
                iStart = (long)(iStart * flt);
                iCount = (long)(iCount * flt);
            }

            List<DATAPOS> lst = GetInvalidRangeUseIgnore();
            // Same frequency example: window (0,100) with range (90,30) gives (90,10) and true.
            bResult = GetDataInfo(iStart, iCount, lst, out lstNoDataInfo);
            if (bGet)
            {
                return bResult;
            }
            int i;
            DATAPOS tmpData;
            // After scaling back, the result is true only if at least one piece keeps a positive
            // length.
            bResult = false;
            List<DATAPOS> lstResult = new List<DATAPOS>();
            for (i = 0; i < lstNoDataInfo.Count; i++)
            {
                tmpData = lstNoDataInfo[i];
                tmpData.nTotalDataPos = (long)(tmpData.nTotalDataPos / flt);
                tmpData.nPerDataCount = (long)(tmpData.nPerDataCount / flt);
                if (tmpData.nPerDataCount > 0)
                {
                    lstResult.Add(tmpData);
                    bResult = true;
                }
            }
            lstNoDataInfo = lstResult;
            return bResult;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetMaxInstantBlockSize()
        {
            // Largest block size over all machines regardless of frequency; 0 when the dictionary
            // is empty.
            int nMaxBlockSize = 0;
            if (m_DicMacInstantInfo.Count > 0)
            {
                foreach (KeyValuePair<int, InstantInfo> item in m_DicMacInstantInfo)
                {
                    if (nMaxBlockSize < item.Value.nInstantSize)
                    {
                        nMaxBlockSize = item.Value.nInstantSize;
                    }
                }
            }
            return nMaxBlockSize;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetInstantBlockSize(float fltSampleFreq)
        {
            int nBlockSize;
            nBlockSize = 0;
            // Largest block size among machines whose frequency matches within 1e-5; 0 when none
            // match, in which case CalAllDataInfo reports a zero-length segment and
            // GetExistDataInfo caps every window to nothing.
            foreach (KeyValuePair<int, InstantInfo> item in m_DicMacInstantInfo)
            {
                if (Math.Abs(item.Value.fltSampleFreq - fltSampleFreq) < 1e-5)
                {
                    if (nBlockSize < item.Value.nInstantSize)
                    {
                        nBlockSize = item.Value.nInstantSize;
                    }
                }
            }

            return nBlockSize;
        }

        /// <summary>
        /// 取得存在的数据信息
        /// </summary>
        /// <param name="fltSampleFreq"></param>
        /// <param name="iStart"></param>
        /// <param name="iCount"></param>
        /// <param name="lstExistDataInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool GetExistDataInfo(float fltSampleFreq, long iStart, long iCount, out List<DATAPOS> lstExistDataInfo)
        {
            float fltSave = GetSaveSampleFreq(fltSampleFreq);
            // A zero requested frequency is treated as matching, which also keeps the ratio below
            // from dividing by zero.
            bool bGet = Math.Abs(fltSampleFreq - fltSave) <= 1e-5 || fltSampleFreq == 0;
            double flt;

            if (bGet)
            {
                flt = 1.0;
            }
            else
            {
                flt = fltSave / fltSampleFreq;
            }

            DATAPOS tmpPos;

            // Without raw ranges the window is only capped to the available count. Example:
            // continuous, 1000 points saved at 1000 Hz, asked at 500 Hz gives 500; a request
            // (450,100) shrinks to (450,50), and a start beyond the end gives a count of 0.
            if (!IsExistInvalidDataRange())
            {
                long nTotalDataCount;
                if (m_bContinueSample)
                {
                    nTotalDataCount = (long)(m_nTotalDataCount / flt);
                }
                else
                {
                    nTotalDataCount = GetInstantBlockSize(fltSampleFreq);
                }

                if (iStart + iCount > nTotalDataCount)
                {
                    iCount = nTotalDataCount - iStart;
                }
                if (iCount < 0)
                {
                    iCount = 0;
                }

                tmpPos.nTotalDataPos = iStart;
                tmpPos.nPerDataCount = iCount;
                lstExistDataInfo = new List<DATAPOS>();
                lstExistDataInfo.Add(tmpPos);
                return true;
            }

            long nStart = iStart;
            long nCount = iCount;
            if (!bGet)
            {
                // The window is rescaled into save-frequency positions with the start rounded up,
                // as in GetSaveDataInfo.
                iStart = (long)Math.Ceiling(flt * iStart);
                iCount = (long)(flt * iCount);
            }

            List<DATAPOS> lstInvalidRang;

            // GetInvalidRangeInfo is called at the save frequency, so it needs no rescaling of its
            // own.
            bool bValid = GetInvalidRangeInfo(fltSave, iStart, iCount, out lstInvalidRang);

            //删除无数据区域的范围得到剩余有效的数据
            lstExistDataInfo = GetFragDataInfo(lstInvalidRang, iStart, iCount);

            // False means the whole window lies in no-data ranges.
            if (lstExistDataInfo.Count == 0)
            {
                return false;
            }

            if (bGet)
            {
                return true;
            }

            List<DATAPOS> lstValidRang = new List<DATAPOS>();

            // When nothing was cut out the caller's unscaled window is returned; otherwise the
            // pieces are scaled back and empty ones dropped.
            if (!bValid || (lstExistDataInfo.Count == 1 && lstExistDataInfo[0].nTotalDataPos == iStart && lstExistDataInfo[0].nPerDataCount == iCount))
            {
                tmpPos.nTotalDataPos = nStart;
                tmpPos.nPerDataCount = nCount;
                lstValidRang.Add(tmpPos);
                lstExistDataInfo = lstValidRang;
                return true;
            }

            lstValidRang.Capacity = lstExistDataInfo.Count;
            for (int i = 0; i < lstExistDataInfo.Count; i++)
            {
                tmpPos = lstExistDataInfo[i];
                tmpPos.nTotalDataPos = (long)(tmpPos.nTotalDataPos / flt);
                tmpPos.nPerDataCount = (long)(tmpPos.nPerDataCount / flt);
                if (tmpPos.nPerDataCount > 0)
                {
                    lstValidRang.Add(tmpPos);
                }
            }

            lstExistDataInfo = lstValidRang;

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EditInvalidRange(long pos, long count)
        {
            List<InvalidDataPos> newList;
            int index;
            long nStart;
            long nNowCount;
            InvalidDataPos tmpData;
            InvalidDataPos tmpData2;
            lock (m_lock)
            {
                try
                {
                    // Removes [pos, pos + count) from the no-data ranges, so that span counts as
                    // holding data. Ranges lying entirely outside it are copied unchanged.
                    m_bChangeList = true;
                    newList = new List<InvalidDataPos>();
                    newList.Capacity = m_lstInvalidRange.Count;
                    for (index = 0; index < m_lstInvalidRange.Count; index++)
                    {
                        if (pos > m_lstInvalidRange[index].nTotalDataPos + m_lstInvalidRange[index].nPerDataCount
                            || pos + count < m_lstInvalidRange[index].nTotalDataPos)
                        {
                            tmpData = new InvalidDataPos();
                            tmpData.nPerDataCount = m_lstInvalidRange[index].nPerDataCount;
                            tmpData.nTotalDataPos = m_lstInvalidRange[index].nTotalDataPos;
                            newList.Add(tmpData);
                            continue;
                        }

                        nStart = pos;
                        nNowCount = count;

                        // Window starting at or before the range: the covered head is cut off, and
                        // a fully covered range is dropped. Example: range (100,50) with edit
                        // (90,30) becomes (120,30).
                        if (nStart <= m_lstInvalidRange[index].nTotalDataPos)
                        {
                            nStart = m_lstInvalidRange[index].nTotalDataPos;
                            nNowCount -= nStart - pos;

                            if (nNowCount >= m_lstInvalidRange[index].nPerDataCount)
                                continue;

                            tmpData2 = new InvalidDataPos();
                            tmpData2.nTotalDataPos = nStart + nNowCount;
                            tmpData2.nPerDataCount = m_lstInvalidRange[index].nPerDataCount - (int)nNowCount;
                            newList.Add(tmpData2);
                            continue;
                        }

                        // Window starting inside the range: the head up to pos is kept, and a tail
                        // is added when the window ends first. Example: range (100,50) with edit
                        // (120,10) becomes (100,20) and (130,20).
                        tmpData = new InvalidDataPos();
                        tmpData.nTotalDataPos = m_lstInvalidRange[index].nTotalDataPos;
                        tmpData.nPerDataCount = (int)(nStart - m_lstInvalidRange[index].nTotalDataPos);
                        newList.Add(tmpData);

                        if (nStart + nNowCount >= m_lstInvalidRange[index].nTotalDataPos + m_lstInvalidRange[index].nPerDataCount)
                            continue;

                        tmpData2 = new InvalidDataPos();
                        tmpData2.nTotalDataPos = nStart + nNowCount;
                        tmpData2.nPerDataCount = (int)(m_lstInvalidRange[index].nTotalDataPos + m_lstInvalidRange[index].nPerDataCount - (nStart + nNowCount));
                        newList.Add(tmpData2);
                    }

                    // The field is pointed at the new list rather than edited in place.
                    m_lstInvalidRange = newList;
                }
                catch (Exception ex)
                {
                    ObdeVio.Utility.WriteLog("EditInvalidRange " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddInvalidRange(InvalidDataPos NoData)
        {
            InvalidDataPos lastNoPos;
            long nAddCount = 0;
            lock (m_lock)
            {
                try
                {
                    // Expects ranges to arrive in ascending order and only compares with the last
                    // range. Empty list: the range is added; touching the last range: the last
                    // range grows.
                    m_bChangeList = true;

                    if (m_lstInvalidRange.Count == 0)
                    {
                        m_lstInvalidRange.Add(NoData);
                        return;
                    }

                    lastNoPos = m_lstInvalidRange[m_lstInvalidRange.Count - 1];

                    if (lastNoPos.nTotalDataPos + lastNoPos.nPerDataCount == NoData.nTotalDataPos)
                    {
                        lastNoPos.nPerDataCount = lastNoPos.nPerDataCount + NoData.nPerDataCount;
                        m_lstInvalidRange[m_lstInvalidRange.Count - 1] = lastNoPos;
                        return;
                    }

                    // A range after a gap is appended as a separate entry.
                    if (lastNoPos.nTotalDataPos + lastNoPos.nPerDataCount <= NoData.nTotalDataPos)
                    {
                        //补充末尾无数据区域
                        m_lstInvalidRange.Add(NoData);
                        return;
                    }

                    object[] objs = new object[6];
                    objs[0] = "AddNoData Error lastEndPos: ";
                    objs[1] = lastNoPos.nTotalDataPos + lastNoPos.nPerDataCount;
                    objs[2] = " Addpos: ";
                    objs[3] = NoData.nTotalDataPos;
                    objs[4] = " Addcount ";
                    objs[5] = NoData.nPerDataCount;

                    Console.WriteLine(string.Concat(objs));

                    // An overlapping range is logged to the console, then the last range is
                    // extended to the new end if that lies further. Example: last (100,50) ending
                    // at 150, new (140,30) adds 20, giving (100,70).
                    nAddCount = NoData.nTotalDataPos + NoData.nPerDataCount - (lastNoPos.nTotalDataPos + lastNoPos.nPerDataCount);
                    if (nAddCount > 0)
                    {
                        lastNoPos.nPerDataCount += nAddCount;
                        m_lstInvalidRange[m_lstInvalidRange.Count - 1] = lastNoPos;
                        return;
                    }

                    //如果前面已有的无数据段和希望添加的段起始位置相同的话，那么取新添加的长度
                    if (m_bKeepSample && NoData.nTotalDataPos == lastNoPos.nTotalDataPos)
                    {
                        lastNoPos.nPerDataCount = NoData.nPerDataCount;
                        m_lstInvalidRange[m_lstInvalidRange.Count - 1] = lastNoPos;
                    }
                }
                catch (Exception ex)
                {
                    ObdeVio.Utility.WriteLog("AddInvalidRange " + ex.Message + ex.StackTrace, ObdeVio.Utility.LogLevel.Error);
                }
            }
        }

        /// <summary>
        /// 返回所有无数据区域
        /// </summary>
        /// <param name="lstDataSource"></param>
        /// <param name="nTotalDataCount"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<DATAPOS> GetAllInvalidRangeInfo(List<DATAPOS> lstDataSource, long nTotalDataCount)
        {
            // Complement of an ascending range list within [0, nTotalDataCount). Example: total
            // 1000 with ranges (0,100) and (400,50) gives (100,300) and (450,550).
            List<DATAPOS> lstDataPos = new List<DATAPOS>();
            long nLastPos = 0;
            if (lstDataSource.Count > 0)
            {
                lstDataPos.Capacity = lstDataSource.Count + 1;
            }
            for (int i = 0; i < lstDataSource.Count; i++)
            {
                if (lstDataSource[i].nTotalDataPos != 0 && (int)(lstDataSource[i].nTotalDataPos - nLastPos) > 0)
                {
                    lstDataPos.Add(new DATAPOS { nTotalDataPos = nLastPos, nPerDataCount = (int)(lstDataSource[i].nTotalDataPos - nLastPos) });
                }
                nLastPos = lstDataSource[i].nTotalDataPos + lstDataSource[i].nPerDataCount;
            }
            if (nLastPos < nTotalDataCount && (int)(nTotalDataCount - nLastPos) > 0)
            {
                lstDataPos.Add(new DATAPOS { nTotalDataPos = nLastPos, nPerDataCount = (int)(nTotalDataCount - nLastPos) });
            }
            return lstDataPos;
        }

        /// <summary>
        /// 获得数据信息
        /// </summary>
        /// <param name="iStart">开始位置</param>
        /// <param name="iCount">点数</param>
        /// <param name="lstSource">来源数据列表</param>
        /// <param name="lstNoDataInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool GetDataInfo(long iStart, long iCount, List<DATAPOS> lstSource, out List<DATAPOS> lstNoDataInfo)
        {
            // Intersects the window with each source range in order and stops at the first range
            // starting at or after the window end; an empty source returns false with an empty
            // list.
            if (lstSource.Count == 0)
            {
                lstNoDataInfo = new List<DATAPOS>();
                return false;
            }

            long iStop = iStart + iCount;

            lstNoDataInfo = new List<DATAPOS>();
            lstNoDataInfo.Capacity = lstSource.Count;

            // Example: window (100,100) ends at 200; sources (50,80), (150,20), (190,40) and
            // (250,10) give (100,30), (150,20) and (190,10), and the loop stops at 250.
            for (int i = 0; i < lstSource.Count; i++)
            {
                long nStart = lstSource[i].nTotalDataPos;
                long nStop = nStart + lstSource[i].nPerDataCount;
                if (nStart >= iStop) { break; }

                if (iStart < nStop)
                {
                    DATAPOS tmpData = new DATAPOS();

                    if (nStart <= iStart)
                    {
                        tmpData.nTotalDataPos = iStart;

                        if (nStop <= iStop)
                        {
                            tmpData.nPerDataCount = (int)(nStop - iStart);
                        }
                        else
                        {
                            tmpData.nPerDataCount = (int)(iStop - iStart);
                        }
                    }
                    else
                    {
                        tmpData.nTotalDataPos = nStart;

                        if (nStop <= iStop)
                        {
                            tmpData.nPerDataCount = (int)(nStop - nStart);
                        }
                        else
                        {
                            tmpData.nPerDataCount = (int)(iStop - nStart);
                        }
                    }
                    if (tmpData.nPerDataCount > 0)
                    {
                        lstNoDataInfo.Add(tmpData);
                    }
                }
            }
            if (lstNoDataInfo.Count == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取相应范围的部分数据信息
        /// </summary>
        /// <param name="lstNoDataSource"></param>
        /// <param name="Pos"></param>
        /// <param name="nReadCount"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<DATAPOS> GetFragDataInfo(List<DATAPOS> lstNoDataSource, long Pos, long nReadCount)
        {
            // Complement of the no-data pieces within [Pos, Pos + nReadCount); the pieces must be
            // ascending and inside the window, as GetDataInfo returns them.
            List<DATAPOS> lstDataPos = new List<DATAPOS>();
            long nLastPos = Pos;
            long nResultCount = 0;
            if (lstNoDataSource.Count > 0)
            {
                lstDataPos.Capacity = lstNoDataSource.Count;
            }
            for (int i = 0; i < lstNoDataSource.Count; i++)
            {
                if (lstNoDataSource[i].nTotalDataPos != nLastPos)
                {
                    lstDataPos.Add(new DATAPOS { nTotalDataPos = nLastPos, nPerDataCount = (int)(lstNoDataSource[i].nTotalDataPos - nLastPos) });
                    nResultCount += lstNoDataSource[i].nTotalDataPos - nLastPos;
                }
                nResultCount += lstNoDataSource[i].nPerDataCount;
                nLastPos = lstNoDataSource[i].nTotalDataPos + lstNoDataSource[i].nPerDataCount;
            }
            // The tail's length is the window length minus everything already counted. Example:
            // Pos 0, count 100, pieces (20,10) and (50,5) give (0,20), (30,20), then a counted
            // total of 55 and the tail (55,45); with no pieces the whole window is returned.
            if (nLastPos < nReadCount + Pos && (int)(nReadCount - nResultCount) > 0)
            {
                lstDataPos.Add(new DATAPOS { nTotalDataPos = nLastPos, nPerDataCount = (int)(nReadCount - nResultCount) });
            }
            return lstDataPos;
        }

        /// <summary>
        /// 暂停存储：保持采样（SetKeepSampleInfo）期间不存储
        /// </summary>
        public bool IsPauseSave()
        {
            // The same flag also makes CalKeepDataPos anchor positions to the last marker.
            return m_bKeepSample;
        }
    }
}
