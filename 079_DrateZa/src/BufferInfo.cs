/*
 * Indexes buffered serial data through a list of GroupInfo, each pairing an AlgorithmInfo with
 * nested lists of PartInfo and matching lists of AreaInfo. Queries map between experiment index,
 * time, serial position and data index by handing the groups to GroupInfo, PartInfoExtension and
 * ListPartInfoExtension. Many queries return empty lists, zero or false when the group list is
 * empty. FillTime walks groups, then inner lists, then parts in order, and uses each AreaInfo's
 * saved count as the global index where that part's data begins. Clone gives the copy its own
 * group list built from GroupInfo.Clone.
 */
using System.Collections.Generic;
using System.Linq;

namespace DrateZa
{
    public class BufferInfo
    {
        /// <summary>
        /// Each group's ListParticipateInfos and ListAreaInfo are read in parallel by the same
        /// indices, so their shapes must match.
        /// </summary>
        public List<GroupInfo> m_GroupInfos;
        bool IsExistInfo { get { return m_GroupInfos.Count > 0; } }
        public BufferInfo()
        {
            m_GroupInfos = new List<GroupInfo>();
        }
        /// <summary>
        /// Collects segments from every group into one fresh pair of lists, each GroupInfo
        /// appending by ref in group order.
        /// </summary>
        public void GetTimeSegment(float startTime, float endTime, out List<float> lstStart, out List<float> lstEnd)
        {
            lstStart = new List<float>();
            lstEnd = new List<float>();
            foreach (var groupInfo in m_GroupInfos)
            {
                groupInfo.GetTimeSegment(startTime, endTime, ref lstStart, ref lstEnd);
            }
        }
        /// <summary>
        /// Same accumulation as the time overload, but in serial positions.
        /// </summary>
        public void GetTimeSegment(long startPos, long endPos, out List<long> lstStart, out List<long> lstEnd)
        {
            lstStart = new List<long>();
            lstEnd = new List<long>();
            foreach (var groupInfo in m_GroupInfos)
            {
                groupInfo.GetTimeSegment(startPos, endPos, ref lstStart, ref lstEnd);
            }
        }
        /// <summary>
        /// Only the first group whose algorithm matches experimentIndex is read, at
        /// ListAreaInfo[0][0]; 0 when no group matches.
        /// </summary>
        public long GetHaveSaveDataCount(int experimentIndex)
        {
            long count = 0;
            foreach (var groupInfo in m_GroupInfos)
            {
                if (groupInfo.AlgorithmInfo.ExperimentIndex == experimentIndex)
                {
                    count = groupInfo.ListAreaInfo[0][0].HaveSaveDataCount;
                    break;
                }
            }
            return count;
        }
        /// <summary>
        /// Like GetHaveSaveDataCount, but returns StartPos of the first part in the matching
        /// group's first inner list.
        /// </summary>
        public long GetSerialStartPos(int experimentIndex)
        {
            long startPos = 0;
            foreach (var groupInfo in m_GroupInfos)
            {
                if (groupInfo.AlgorithmInfo.ExperimentIndex == experimentIndex)
                {
                    var partInfo = groupInfo.ListParticipateInfos[0][0];
                    startPos= partInfo.StartPos;
                    break;
                }
            }
            return startPos;
        }
        /// <summary>
        /// First time of that same first part, using the block size the algorithm gives for the
        /// part's Index; 0 when no group matches.
        /// </summary>
        public float GetExperimentStartTime(int experimentIndex)
        {
            float time = 0;
            foreach (var groupInfo in m_GroupInfos)
            {
                if (groupInfo.AlgorithmInfo.ExperimentIndex == experimentIndex)
                {
                    var partInfo = groupInfo.ListParticipateInfos[0][0];
                    time = partInfo.GetFirstTime(groupInfo.AlgorithmInfo.GetAnalysisBlockSize(partInfo.Index));
                    break;
                }
            }
            return time;
        }
        public bool GetStartEndTime(out double useBeginTime,out double userEndTime)
        {
            useBeginTime = 0;
            // With no groups these defaults of 0 and 10 are left in the outs and false is
            // returned; otherwise both are computed from all groups.
            userEndTime = 10;
            if (IsExistInfo)
            {
                ListPartInfoExtension.GetStartEndTime(m_GroupInfos, out useBeginTime, out userEndTime);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Yields one start/end position pair per inner part list, in group then list order, by
        /// converting that list's start and end times back to positions.
        /// </summary>
        public void GetListPosOfArea(out List<long> lstStartPos, out List<long> lstEndPos)
        {
            lstStartPos = new List<long>();
            lstEndPos = new List<long>();
            if (!IsExistInfo)
            {
                return;
            }
            for (int i = 0; i < m_GroupInfos.Count; i++)
            {
                var groupInfo = m_GroupInfos[i];
                var lstPartInfos = groupInfo.ListParticipateInfos;
                var algoInfo = groupInfo.AlgorithmInfo;
                var lstAreaInfos = groupInfo.ListAreaInfo;

                for (int j = 0; j < lstPartInfos.Count; j++)
                {
                    var partInfo = lstPartInfos[j];

                    float partInfoStartTime;
                    float partInfoEndTime;
                    PartInfoExtension.GetStartEndTime(partInfo, algoInfo, out partInfoStartTime, out partInfoEndTime);

                    long partEndPos;
                    PartInfoExtension.GetPos(partInfoEndTime, true, partInfo, algoInfo, out partEndPos);
                    long partStartPos;
                    PartInfoExtension.GetPos(partInfoStartTime, true, partInfo, algoInfo, out partStartPos);
                    lstStartPos.Add(partStartPos);
                    lstEndPos.Add(partEndPos);
                }
            }
        }
        /// <summary>
        /// Builds three parallel lists with one entry per inner part list: positions taken from the
        /// result infos, the saved counts of that list's areas, and the result infos themselves.
        /// </summary>
        public void GetListInfoOfArea(out List<long[]> lstlstPos, out List<long[]> lstlstSave, out List<List<ResultInfo>> lstlstResultInfo)
        {
            lstlstPos = new List<long[]>();
            lstlstSave = new List<long[]>();
            lstlstResultInfo = new List<List<ResultInfo>>();
            if (!IsExistInfo)
            {
                return;
            }
            for (int i = 0; i < m_GroupInfos.Count; i++)
            {
                var groupInfo = m_GroupInfos[i];
                var lstPartInfos = groupInfo.ListParticipateInfos;
                var algoInfo = groupInfo.AlgorithmInfo;
                var lstAreaInfos = groupInfo.ListAreaInfo;

                for (int j = 0; j < lstPartInfos.Count; j++)
                {
                    var partInfo = lstPartInfos[j];
                    var areaInfo = lstAreaInfos[j];

                    float partInfoStartTime;
                    float partInfoEndTime;
                    PartInfoExtension.GetStartEndTime(partInfo, algoInfo, out partInfoStartTime, out partInfoEndTime);

                    long partEndPos;
                    PartInfoExtension.GetPos(partInfoEndTime, true, partInfo, algoInfo, out partEndPos);
                    long partStartPos;
                    PartInfoExtension.GetPos(partInfoStartTime, true, partInfo, algoInfo, out partStartPos);

                    // Inclusive count: start 200 and end 299 give 100 points.
                    long partSaveDataCount = partEndPos - partStartPos + 1;
                    List<StartEnd> lstStartEnd = new List<StartEnd>();
                    // The position range is split into StartEnd pieces using the area offsets,
                    // then turned into ResultInfo.
                    PartInfoExtension.GetStartEnd(partStartPos, partSaveDataCount, partInfo, algoInfo, areaInfo, ref lstStartEnd);
                    var resultInfos = ListPartInfoExtension.GetResultInfo(lstStartEnd);
                    var startPos= ResultInfo.GetPos(resultInfos);
                    lstlstPos.Add(startPos);
                    var haveSaveDatas= areaInfo.Select(S => S.HaveSaveDataCount).ToArray();
                    lstlstSave.Add(haveSaveDatas);
                    lstlstResultInfo.Add(resultInfos);
                }
            }
        }

        /// <summary>
        /// Empty when there are no groups; otherwise gathers StartEnd pieces for readCount points
        /// from findStartPos across all groups.
        /// </summary>
        public List<StartEnd> GetStartEnd(long findStartPos, long readCount)
        {
            if (IsExistInfo)
            {
                List<StartEnd> res = new List<StartEnd>();
                ListPartInfoExtension.GetStartEnd(findStartPos, readCount, m_GroupInfos, ref res);
                return res;
            }
            return new List<StartEnd>();
        }
        /// <summary>
        /// Variant without a read count, with the same empty result when there are no groups.
        /// </summary>
        public List<StartEnd> GetStartEnd(long findStartPos)
        {
            List<StartEnd> lstStartEnd = new List<StartEnd>();
            if (!IsExistInfo)
            {
                return lstStartEnd;
            }
            ListPartInfoExtension.GetStartEnd(findStartPos, m_GroupInfos, ref lstStartEnd);
            return lstStartEnd;
        }
        /// <summary>
        /// Maps a time to a serial position over all groups; 0 when there are no groups.
        /// </summary>
        public long GetPosByTime(float queryTime)
        {
            if (IsExistInfo)
            {
                 long res;
                 ListPartInfoExtension.GetPos(queryTime, m_GroupInfos, out res);
                 return res;
            }
            return 0;
        }
        /// <summary>
        /// Appends times to lstTime for data indices starting at dataIndex until lstTime holds
        /// dataCount entries, and returns each part whose saved data was read in full by one step.
        /// Entries already in lstTime count toward dataCount.
        /// </summary>
        public List<PartInfo> FillTime(long dataIndex, long dataCount, ref List<XValue> lstTime)
        {
            List<PartInfo> res = new List<PartInfo>();
            if (!IsExistInfo)
            {
                return res;
            }
            bool isBreak = false;
            for (int i = 0; i < m_GroupInfos.Count; i++)
            {
                var groupInfo = m_GroupInfos[i];
                var lstPartInfos = groupInfo.ListParticipateInfos;
                var algoInfo = groupInfo.AlgorithmInfo;
                var lstAreaInfos = groupInfo.ListAreaInfo;

                for (int j = 0; j < lstPartInfos.Count; j++)
                {
                    var subLstPart = lstPartInfos[j];
                    var subLstArea = lstAreaInfos[j];

                    for (int k = 0; k < subLstPart.Count; k++)
                    {
                        PartInfo partInfo = subLstPart[k];
                        int analyzeBlockSize = algoInfo.GetAnalysisBlockSize(partInfo.Index);
                        var areaInfo = subLstArea[k];
                        var haveSaveDataCount = areaInfo.HaveSaveDataCount;
                        var saveDataCount = partInfo.GetSaveDataCount(analyzeBlockSize);
                        // A part covers global indices haveSaveDataCount to haveSaveDataCount +
                        // saveDataCount - 1; parts ending at or before dataIndex are skipped.
                        if (dataIndex < haveSaveDataCount + saveDataCount)
                        {
                            var lastReadDataCount = dataCount - lstTime.Count;
                            // Example: offset 1000, part size 500, dataIndex 1200, dataCount 400,
                            // lstTime empty: 300 points remain in the part, fewer than the 400
                            // wanted, so 300 are read and dataIndex becomes 1500 for the next
                            // part.
                            var readFactDataCount = haveSaveDataCount + saveDataCount - dataIndex;

                            if (readFactDataCount > lastReadDataCount)
                            {
                                readFactDataCount = lastReadDataCount;
                            }
                            // The second argument is the index local to the part.
                            partInfo.FillTime(dataIndex, dataIndex - haveSaveDataCount, (int)readFactDataCount, analyzeBlockSize, ref lstTime);
                            dataIndex += readFactDataCount;
                            // Only a read spanning the whole part, which needs dataIndex at the
                            // part's first index, adds it to the result; in the example above the
                            // part is not added.
                            if (readFactDataCount == saveDataCount)
                            {
                                res.Add(partInfo);
                            }
                            // Once the requested count is reached all three loops stop, with
                            // isBreak carrying the exit outward.
                            if (lstTime.Count == dataCount)
                            {
                                isBreak = true;
                                break;
                            }
                        }

                    }
                    if (isBreak)
                    {
                        break;
                    }

                }
                if (isBreak)
                {
                    break;
                }


            }
            return res;
        }

        /// <summary>
        /// Locates the part holding dataIndex with its serial start and block size, then returns
        /// that point's time from the index local to the part; time 0 and a null part when none is
        /// found.
        /// </summary>
        public float GetTimeByDataIndex(long dataIndex, out PartInfo partInfo,out bool isCanRemove)
        {
            isCanRemove = false;
            float res = 0;
            long lstSerialStartPos;
            long lstCount;
            int blockSize;
            partInfo = ListPartInfoExtension.FindPartInfo(dataIndex, m_GroupInfos, out lstSerialStartPos, out lstCount, out blockSize);
            if (partInfo==null)
            {
                return res;
            }
            res= partInfo.GetTime(dataIndex-lstSerialStartPos, blockSize);
            var saveDataCount = partInfo.GetSaveDataCount(blockSize);
            // True when dataIndex is the part's last point or beyond: start 100 and a saved count
            // of 50 give true from index 149.
            isCanRemove = lstSerialStartPos + saveDataCount <= dataIndex + 1;
            return res;
        }
        /// <summary>
        /// Same lookup, returning the point's position; 0 when no part holds dataIndex.
        /// </summary>
        public long GetPosByDataIndex(long dataIndex)
        {
            long lstSerialStartPos;
            long lstCount;
            int blockSize;
            var partInfo = ListPartInfoExtension.FindPartInfo(dataIndex, m_GroupInfos, out lstSerialStartPos, out lstCount, out blockSize);
            if (partInfo==null)
            {
                return 0;
            }
            var res= partInfo.GetPos(dataIndex-lstSerialStartPos, blockSize);
            return res;
        }
        /// <summary>
        /// MemberwiseClone would share m_GroupInfos, so the copy gets a new list filled with each
        /// group's Clone.
        /// </summary>
        public BufferInfo Clone()
        {
            var res = MemberwiseClone() as BufferInfo;
            res.m_GroupInfos = new List<GroupInfo>();
            for (int i = 0; i < m_GroupInfos.Count; i++)
            {
                res.m_GroupInfos.Add(m_GroupInfos[i].Clone());
            }
            return res;
        }

        /// <summary>
        /// Asks groups in order to remove the part and stops at the first that reports removal;
        /// nothing changes if none does.
        /// </summary>
        public void RemvoePartInfo(PartInfo partInfo)
        {
            for (int i = 0; i < m_GroupInfos.Count; i++)
            {
                var isRemove = m_GroupInfos[i].RemvoePartInfo(partInfo);
                if (isRemove)
                {
                    break;
                }
            }
        }
    }
}
