/*
 * Extension methods that convert between time values, data positions and per-part read windows for
 * data split into parts. Each part is paired with an algorithm that supplies its analysis block
 * size. Data comes in three shapes: a flat list of parts with algorithm and area lists matched by
 * index, a list of such lists, and a list of groups that share one algorithm per group. The nested
 * overloads loop over their levels and hand each flat list to the flat overloads. GetStartEndTime
 * gives the time span, GetPos maps a time to a position, GetStartEnd clips a position range
 * against each part, and FindPartInfo finds the part holding a saved-data index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObdeVio;

namespace DrateZa
{
    /// <summary>
    /// Works on one flat list of parts. Overloads that take a list of algorithms pair part i with
    /// lstAlgorithm[i], and the lstAreaInfo lists are read the same way, so the lists must line up
    /// by index. Overloads that take one AlgorithmInfo use it for every part.
    /// </summary>
    internal static class PartInfoExtension
    {
        /// <summary>
        /// 获取起始时间和结束时间
        /// </summary>
        public static void GetStartEndTime(this List<PartInfo> lstParticipateInfo, List<AlgorithmInfo> lstAlgorithm, out float useBeginTime, out float userEndTime)
        {
            // The span runs from the first part's first time to the last part's end time, each
            // computed with that part's own block size. A one-part list uses the same part for
            // both ends, and an empty list makes the indexing throw.
            int index0 = 0;
            int index1 = lstParticipateInfo.Count - 1;

            PartInfo part0 = lstParticipateInfo[index0];
            PartInfo part1 = lstParticipateInfo[index1];

            useBeginTime = part0.GetFirstTime(lstAlgorithm[index0].GetAnalysisBlockSize(part0.Index));
            userEndTime = part1.GetEndTime(lstAlgorithm[index1].GetAnalysisBlockSize(part1.Index));
        }

        /// <summary>
        /// 获取起始时间和结束时间
        /// </summary>
        public static void GetStartEndTime(this List<PartInfo> lstParticipateInfo, AlgorithmInfo algorithm, out float useBeginTime, out float userEndTime)
        {
            // Same span rule as the overload above, but the single algorithm supplies the block
            // size for both ends.
            int index0 = 0;
            int index1 = lstParticipateInfo.Count - 1;

            PartInfo part0 = lstParticipateInfo[index0];
            PartInfo part1 = lstParticipateInfo[index1];

            useBeginTime = part0.GetFirstTime(algorithm.GetAnalysisBlockSize(part0.Index));
            userEndTime = part1.GetEndTime(algorithm.GetAnalysisBlockSize(part1.Index));
        }

        /// <summary>
        /// 依据真实的横坐标查找数据在什么时候
        /// </summary>
        public static bool GetPos(this float queryTime, bool isConsider, List<PartInfo> lstParticipateInfo, List<AlgorithmInfo> lstAlgorithm, out long pos)
        {
            // pos stays 0 on every false return.
            pos = 0;
            //超出范围忽略
            //使用数据包段结束部分间隔发生在哪一段
            PartInfo found = null;
            // First pass: take the first part whose span, from its first time to its end time,
            // contains the query. Both boundaries are included, with exact float comparison. The
            // block size is fetched per part because both times depend on it.
            for (int index = 0; index < lstParticipateInfo.Count; index++)
            {
                PartInfo partInfo = lstParticipateInfo[index];
                var first = partInfo.GetFirstTime(lstAlgorithm[index].GetAnalysisBlockSize(partInfo.Index));
                var end = partInfo.GetEndTime(lstAlgorithm[index].GetAnalysisBlockSize(partInfo.Index));
                if (queryTime >= first && queryTime <= end)
                {
                    found = partInfo;
                    break;
                }
            }
            if (found == null)
            {
                // No part contains the query. With exactly one part, isConsider decides whether
                // the query snaps to that part's first time, even when the query lies after its
                // end. Without isConsider nothing is found.
                if (lstParticipateInfo.Count == 1)
                {
                    if (isConsider)
                    {
                        //只有一个数据段
                        var partInfo = lstParticipateInfo[0];
                        found = partInfo;
                        queryTime = partInfo.GetFirstTime(lstAlgorithm[0].GetAnalysisBlockSize(partInfo.Index));
                    }
                }
                else//多个数据段
                {

                    // With several parts, a query in the gap after part k-1's EndTime and before
                    // part k's first time moves onto part k's first time. A query before the first
                    // part or after the last one falls in no gap, so the method returns false.
                    float preEndtime = lstParticipateInfo[0].EndTime;
                    for (int index = 1; index < lstParticipateInfo.Count; index++)
                    {
                        PartInfo partInfo = lstParticipateInfo[index];
                        float curFirsttime = partInfo.GetFirstTime(lstAlgorithm[index].GetAnalysisBlockSize(partInfo.Index));
                        if (queryTime > preEndtime && queryTime < curFirsttime)
                        {
                            found = partInfo;
                            queryTime = curFirsttime;
                            break;
                        }
                        preEndtime = partInfo.EndTime;
                    }
                }
            }
            if (found == null)
            {
                return false;
            }
            // The found part's position in the list selects its algorithm, and with it the block
            // size used for every time and position lookup below.
            int partIndex = lstParticipateInfo.IndexOf(found);
            AlgorithmInfo algorithmInfo = lstAlgorithm[partIndex];
            int blockNum = algorithmInfo.GetAnalysisBlockSize(found.Index);
            long count = found.GetSaveDataCount(blockNum);
            //没有保存数据return
            if (count == 0)
            {
                return false;
            }
            // time0 and time1 are the times of the first and last saved blocks. A query outside
            // them is clamped to that end block's position and reported as found.
            float time0 = found.GetTime(0, blockNum);
            float time1 = found.GetTime(count - 1, blockNum);
            //超过方位返回第一个数据在的位置
            if (queryTime < time0)
            {
                pos = found.GetPos(0, blockNum);
                return true;
            }
            //超过范围则在最右侧出现
            if (queryTime > time1)
            {
                pos = found.GetPos(count - 1, blockNum);
                return true;
            }

            bool isFound = false;
            // Blocks are scanned in order. An exact match returns that block's position. A query
            // strictly between two block times moves to the later time, so the next iteration can
            // match it exactly. Example: block times 1.0, 1.5, 2.0 and query 1.2; index 0 moves
            // the query to 1.5, and index 1 matches and returns GetPos(1).
            for (int index = 0; index < count; index++)
            {
                //找到间隔在什么位置
                float thisT = found.GetTime(index, blockNum);
                float nextT = found.GetTime(index + 1, blockNum);
                if (queryTime == thisT)
                {
                    isFound = true;
                    pos = found.GetPos(index, blockNum);
                    break;
                }
                else if (queryTime > thisT && queryTime < nextT)
                {
                    //这种情况比较复杂，大概可以确定，如果有相交，那么是在相交的那个位置，
                    //但是由于不是严格的dataBlock，所以可能相交的那一块数据其实并没有。
                    queryTime = nextT;
                    //找到后继续寻找后面的数据，因为后面会有误差。
                }
            }
            // Without an exact match the loop ends with false and pos still 0.
            return isFound;
        }

        /// <summary>
        /// 依据真实的横坐标查找数据在什么时候
        /// </summary>
        public static bool GetPos(this float queryTime, bool isConsider, List<PartInfo> lstParticipateInfo, AlgorithmInfo algorithmInfo, out long pos)
        {
            pos = 0;
            // Tolerance for matching the query to a part's first or end time, so float rounding at
            // a boundary still selects the part. Points inside the span use strict comparison,
            // unlike the exact inclusive test of the per-part-algorithm overload.
            const double timeError = 0.000002;
            //超出范围忽略
            //使用数据包段结束部分间隔发生在哪一段
            PartInfo found = null;
            for (int index = 0; index < lstParticipateInfo.Count; index++)
            {
                PartInfo partInfo = lstParticipateInfo[index];
                var first = partInfo.GetFirstTime(algorithmInfo.GetAnalysisBlockSize(partInfo.Index));
                var end = partInfo.GetEndTime(algorithmInfo.GetAnalysisBlockSize(partInfo.Index));
                var isFirstEqual = Math.Abs(queryTime - first) <= timeError;
                var isEndEqual = Math.Abs(queryTime - end) <= timeError;
                if ((queryTime > first && queryTime < end) || isFirstEqual || isEndEqual)
                {
                    found = partInfo;
                    break;
                }
            }
            if (found == null)
            {
                if (lstParticipateInfo.Count == 1)
                {
                    if (isConsider)
                    {
                        //只有一个数据段
                        var partInfo = lstParticipateInfo[0];
                        found = partInfo;
                        // As in the per-part algorithm overload, a single part snaps to its first
                        // time.
                        queryTime = partInfo.GetFirstTime(algorithmInfo.GetAnalysisBlockSize(partInfo.Index));
                    }
                }
                else//多个数据段
                {
                    // Gap handling matches the per-part-algorithm overload: a query between one
                    // part's EndTime and the next part's first time snaps to that first time.
                    float preEndtime = lstParticipateInfo[0].EndTime;
                    for (int index = 1; index < lstParticipateInfo.Count; index++)
                    {
                        PartInfo partInfo = lstParticipateInfo[index];
                        float curFirsttime = partInfo.GetFirstTime(algorithmInfo.GetAnalysisBlockSize(partInfo.Index));
                        if (queryTime > preEndtime && queryTime < curFirsttime)
                        {
                            found = partInfo;
                            queryTime = curFirsttime;
                            break;
                        }
                        preEndtime = partInfo.EndTime;
                    }
                }
            }
            if (found == null)
            {
                return false;
            }
            int partIndex = lstParticipateInfo.IndexOf(found);
            AlgorithmInfo algorithmInfo1 = algorithmInfo;
            int blockNum = algorithmInfo1.GetAnalysisBlockSize(found.Index);
            // Here the block count comes from integer division of SerialDataCount by the block
            // size. For example, 1000 values with block size 64 give 15 blocks, and the partial
            // remainder is dropped. A block size of 0 throws DivideByZeroException.
            long count = found.SerialDataCount / blockNum;
            //没有保存数据return
            if (count == 0)
            {
                return false;
            }
            // Clamping and the block scan below work as in the per-part-algorithm overload.
            float time0 = found.GetTime(0, blockNum);
            float time1 = found.GetTime(count - 1, blockNum);
            //超过方位返回第一个数据在的位置
            if (queryTime < time0)
            {
                pos = found.GetPos(0, blockNum);
                return true;
            }
            //超过范围则在最右侧出现
            if (queryTime > time1)
            {
                pos = found.GetPos(count - 1, blockNum);
                return true;
            }

            bool isFound = false;
            for (int index = 0; index < count; index++)
            {
                //找到间隔在什么位置
                float thisT = found.GetTime(index, blockNum);
                float nextT = found.GetTime(index + 1, blockNum);
                if (queryTime == thisT)
                {
                    isFound = true;
                    pos = found.GetPos(index, blockNum);
                    break;
                }
                else if (queryTime > thisT && queryTime < nextT)
                {
                    //这种情况比较复杂，大概可以确定，如果有相交，那么是在相交的那个位置，
                    //但是由于不是严格的dataBlock，所以可能相交的那一块数据其实并没有。
                    queryTime = nextT;
                    //找到后继续寻找后面的数据，因为后面会有误差。
                }
            }
            return isFound;
        }

        //查找符合条件的StartEnd
        public static void GetStartEnd(this long findStartPos, long readCount, List<PartInfo> lstPartInfo, List<AlgorithmInfo> lstAlgorithm, List<AreaInfo> lstAreaInfo, ref List<StartEnd> lstStartEnd)
        {
            // endPos is inclusive, so start 150 with readCount 100 gives 150..249. A readCount of
            // 0 or less would put endPos before the start, so endPos is raised to findStartPos and
            // the window covers one position.
            long endPos = findStartPos + readCount - 1;
            if (endPos < findStartPos) endPos = findStartPos;
            // Each part whose inclusive StartPos..EndPos range overlaps the window adds one
            // StartEnd clipped to the overlap. Parts outside the window add nothing, and results
            // are appended in part order to the caller's list.
            for (int index = 0; index < lstPartInfo.Count; index++)
            {
                PartInfo part = lstPartInfo[index];
                long part_start = part.StartPos;
                long part_end = part.EndPos;

                StartEnd startEnd = null;

                // The window lies wholly inside the part: part 100..199 with window 120..150 gives
                // 120..150.
                if (findStartPos >= part_start && endPos <= part_end)
                {
                    startEnd = new StartEnd();
                    startEnd.StartPos = findStartPos;
                    startEnd.EndPos = endPos;
                }
                else if (findStartPos >= part_start && findStartPos <= part_end && endPos > part_end)
                {
                    startEnd = new StartEnd();
                    startEnd.StartPos = findStartPos;
                    startEnd.EndPos = part_end;
                }
                else if (findStartPos < part_start && endPos >= part_start && endPos <= part_end)
                {
                    startEnd = new StartEnd();
                    startEnd.StartPos = part_start;
                    startEnd.EndPos = endPos;
                }
                else if (findStartPos <= part_start && endPos >= part_end)
                {
                    startEnd = new StartEnd();
                    startEnd.StartPos = part_start;
                    startEnd.EndPos = part_end;
                }
                // Each entry also records the part's sample frequency, start position and start
                // time, the block size, and the saved-data count from the area at the same index.
                if (startEnd != null)
                {
                    startEnd.SampleFreq = part.SampleFreq;
                    startEnd.AnalysisBlockSize = lstAlgorithm[index].GetAnalysisBlockSize(part.Index);
                    startEnd.PartSaveDataCount = lstAreaInfo[index].HaveSaveDataCount;
                    startEnd.PartStartPos = part.StartPos;
                    startEnd.PartStartTime = part.StartTime;
                    lstStartEnd.Add(startEnd);
                }
            }
        }

        //查找符合条件的StartEnd
        public static void GetStartEnd(this long findStartPos, long readCount, List<PartInfo> lstPartInfo, AlgorithmInfo algorithmInfo, List<AreaInfo> lstAreaInfo, ref List<StartEnd> lstStartEnd)
        {
            // Same clipping as the overload above; only the block size comes from the single
            // algorithm.
            long endPos = findStartPos + readCount - 1;
            if (endPos < findStartPos) endPos = findStartPos;
            for (int index = 0; index < lstPartInfo.Count; index++)
            {
                PartInfo part = lstPartInfo[index];
                long part_start = part.StartPos;
                long part_end = part.EndPos;

                StartEnd startEnd = null;

                if (findStartPos >= part_start && endPos <= part_end)
                {
                    startEnd = new StartEnd();
                    startEnd.StartPos = findStartPos;
                    startEnd.EndPos = endPos;
                }
                else if (findStartPos >= part_start && findStartPos <= part_end && endPos > part_end)
                {
                    startEnd = new StartEnd();
                    startEnd.StartPos = findStartPos;
                    startEnd.EndPos = part_end;
                }
                else if (findStartPos < part_start && endPos >= part_start && endPos <= part_end)
                {
                    startEnd = new StartEnd();
                    startEnd.StartPos = part_start;
                    startEnd.EndPos = endPos;
                }
                else if (findStartPos <= part_start && endPos >= part_end)
                {
                    startEnd = new StartEnd();
                    startEnd.StartPos = part_start;
                    startEnd.EndPos = part_end;
                }
                if (startEnd != null)
                {
                    startEnd.SampleFreq = part.SampleFreq;
                    startEnd.AnalysisBlockSize = algorithmInfo.GetAnalysisBlockSize(part.Index);
                    startEnd.PartSaveDataCount = lstAreaInfo[index].HaveSaveDataCount;
                    startEnd.PartStartPos = part.StartPos;
                    startEnd.PartStartTime = part.StartTime;
                    lstStartEnd.Add(startEnd);
                }
            }
        }

        //查找符合条件的StartEnd
        public static void GetStartEnd(this long findStartPos, List<PartInfo> lstParticipateInfo, List<AlgorithmInfo> lstAlgorithm, List<AreaInfo> lstAreaInfo, ref List<StartEnd> lstStartEnd)
        {
            // With no read count the window runs open-ended from findStartPos. A part containing
            // findStartPos yields findStartPos..EndPos, every part starting after it yields its
            // whole range, and parts that end before it are skipped.
            for (int index = 0; index < lstParticipateInfo.Count; index++)
            {
                PartInfo part = lstParticipateInfo[index];
                long part_start = part.StartPos;
                long part_end = part.EndPos;

                StartEnd startEnd = null;

                if (findStartPos >= part_start && findStartPos <= part_end)
                {
                    startEnd = new StartEnd();
                    startEnd.StartPos = findStartPos;
                    startEnd.EndPos = part_end;
                }
                else if (findStartPos <= part_start)
                {
                    startEnd = new StartEnd();
                    startEnd.StartPos = part_start;
                    startEnd.EndPos = part_end;
                }
                if (startEnd != null)
                {
                    startEnd.SampleFreq = part.SampleFreq;
                    startEnd.AnalysisBlockSize = lstAlgorithm[index].GetAnalysisBlockSize(part.Index);
                    startEnd.PartSaveDataCount = lstAreaInfo[index].HaveSaveDataCount;
                    startEnd.PartStartPos = part.StartPos;
                    startEnd.PartStartTime = part.StartTime;
                    lstStartEnd.Add(startEnd);
                }
            }
        }

        //查找符合条件的StartEnd
        public static void GetStartEnd(this long findStartPos, List<PartInfo> lstParticipateInfo, AlgorithmInfo algorithmInfo, List<AreaInfo> lstAreaInfo, ref List<StartEnd> lstStartEnd)
        {
            // Same open-ended clipping as above, with the single algorithm supplying each part's
            // block size.
            for (int index = 0; index < lstParticipateInfo.Count; index++)
            {
                PartInfo part = lstParticipateInfo[index];
                long part_start = part.StartPos;
                long part_end = part.EndPos;

                StartEnd startEnd = null;

                if (findStartPos >= part_start && findStartPos <= part_end)
                {
                    startEnd = new StartEnd();
                    startEnd.StartPos = findStartPos;
                    startEnd.EndPos = part_end;
                }
                else if (findStartPos <= part_start)
                {
                    startEnd = new StartEnd();
                    startEnd.StartPos = part_start;
                    startEnd.EndPos = part_end;
                }
                if (startEnd != null)
                {
                    startEnd.SampleFreq = part.SampleFreq;
                    startEnd.AnalysisBlockSize = algorithmInfo.GetAnalysisBlockSize(part.Index);
                    startEnd.PartSaveDataCount = lstAreaInfo[index].HaveSaveDataCount;
                    startEnd.PartStartPos = part.StartPos;
                    startEnd.PartStartTime = part.StartTime;
                    lstStartEnd.Add(startEnd);
                }
            }
        }
    }

    /// <summary>
    /// Works on the nested shapes. One shape is lists of part lists with matching nested algorithm
    /// and area lists. The other is lists of GroupInfo, whose ListParticipateInfos and ListAreaInfo
    /// are walked in parallel under one AlgorithmInfo per group.
    /// </summary>
    internal static class ListPartInfoExtension
    {

        /// <summary>
        /// 获取结果信息
        /// </summary>
        public static List<ResultInfo> GetResultInfo(this List<StartEnd> lstStartEnd)
        {
            // Converts each StartEnd in order and drops those whose GetResultInfo returns null, so
            // the result can be shorter than the input.
            var lstResultInfo = new List<ResultInfo>();
            for (int index = 0; index < lstStartEnd.Count; index++)
            {
                var startend = lstStartEnd[index];
                ResultInfo resultInfo = startend.GetResultInfo();
                if (resultInfo != null)
                {
                    lstResultInfo.Add(resultInfo);
                }
            }
            return lstResultInfo;
        }


        /// <summary>
        /// 获取起始时间和结束时间
        /// </summary>
        public static void GetStartEndTime(this List<List<PartInfo>> lstlstParticipateInfo, List<List<AlgorithmInfo>> lstlstAlgorithm, out float useBeginTime, out float userEndTime)
        {
            // The begin time comes from the first part of the first inner list and the end time
            // from the last part of the last inner list, each with the algorithm at the same
            // nested index. An empty outer list, or an empty first or last inner list, makes the
            // indexing throw.
            var lastlstParticipateInfo = lstlstParticipateInfo[lstlstParticipateInfo.Count - 1];
            var lastlstAlgorithms = lstlstAlgorithm[lstlstAlgorithm.Count - 1];

            int index1 = lastlstParticipateInfo.Count - 1;
            PartInfo part0 = lstlstParticipateInfo[0][0];
            PartInfo part1 = lastlstParticipateInfo[index1];
            AlgorithmInfo algorithm0 = lstlstAlgorithm[0][0];
            AlgorithmInfo algorithm1 = lastlstAlgorithms[index1];

            useBeginTime = part0.GetFirstTime(algorithm0.GetAnalysisBlockSize(part0.Index));
            userEndTime = part1.GetEndTime(algorithm1.GetAnalysisBlockSize(part1.Index));
        }

        /// <summary>
        /// 获取起始时间和结束时间
        /// </summary>
        public static void GetStartEndTime(this List<GroupInfo> lstGroupInfo, out double useBeginTime, out double userEndTime)
        {
            // Computes in float and widens to double, so the results carry only float precision.
            float useBeginTimeF, userEndTimeF;
            GetStartEndTime(lstGroupInfo, out useBeginTimeF, out userEndTimeF);
            useBeginTime = useBeginTimeF;
            userEndTime = userEndTimeF;
        }
        /// <summary>
        /// 获取起始时间和结束时间
        /// </summary>
        public static void GetStartEndTime(this List<GroupInfo> lstGroupInfo, out float useBeginTime, out float userEndTime)
        {
            // Same first-part and last-part rule across groups, with the first and last groups'
            // algorithms supplying the block sizes.
            PartInfo part0 = lstGroupInfo.GetFirstPartInfo();
            PartInfo part1 = lstGroupInfo.GetLastPartInfo();
            AlgorithmInfo algorithm0 = lstGroupInfo.GetFirstAlgorithmInfo();
            AlgorithmInfo algorithm1 = lstGroupInfo.GetLastAlgorithmInfo();

            useBeginTime = part0.GetFirstTime(algorithm0.GetAnalysisBlockSize(part0.Index));
            userEndTime = part1.GetEndTime(algorithm1.GetAnalysisBlockSize(part1.Index));
        }
        /// <summary>
        /// 依据真实的横坐标查找数据在什么时候
        /// </summary>
        public static bool GetPos(this float queryTime, List<List<PartInfo>> lstlstPartInfo, List<List<AlgorithmInfo>> lstlstAlgorithm, out long pos)
        {
            pos = 0;
            bool isFound = false;
            float startTime, endTime;
            // The query is clamped to the overall span first, so a query before all data lands on
            // the first part's first time and one after all data lands on the last part's end
            // time.
            GetStartEndTime(lstlstPartInfo, lstlstAlgorithm, out startTime, out endTime);
            //超过范围则等价于开头结尾的数据位置
            if (queryTime < startTime) queryTime = startTime;
            if (queryTime > endTime) queryTime = endTime;

            for (int index = 0; index < lstlstPartInfo.Count; index++)
            {
                List<PartInfo> lstParticipateInfo = lstlstPartInfo[index];
                List<AlgorithmInfo> lstAlgorithm = lstlstAlgorithm[index];
                // Only the last inner list gets isConsider true, so an earlier single-part list
                // never pulls a non-matching query onto itself. The first list that returns true
                // supplies pos.
                isFound = queryTime.GetPos(index == lstlstPartInfo.Count - 1, lstParticipateInfo, lstAlgorithm, out pos);
                if (isFound) break;
            }
            return isFound;
        }
        /// <summary>
        /// 依据真实的横坐标查找数据在什么时候
        /// </summary>
        public static bool GetPos(this float queryTime, List<GroupInfo> lstGroupInfo, out long pos)
        {
            pos = 0;
            bool isFound = false;
            float startTime, endTime;
            GetStartEndTime(lstGroupInfo, out startTime, out endTime);
            //超过范围则等价于开头结尾的数据位置
            if (queryTime < startTime) queryTime = startTime;
            if (queryTime > endTime) queryTime = endTime;

            for (int index = 0; index < lstGroupInfo.Count; index++)
            {
                GroupInfo groupInfo = lstGroupInfo[index];
                List<List<PartInfo>> lstlstParticipateInfo = groupInfo.ListParticipateInfos;
                AlgorithmInfo algorithmInfo = groupInfo.AlgorithmInfo;
                List<List<AreaInfo>> lstlstAreaInfo = groupInfo.ListAreaInfo;
                for (int i = 0; i < lstlstParticipateInfo.Count; i++)
                {
                    List<PartInfo> lstParticipateInfo = lstlstParticipateInfo[i];
                    // isConsider is true only for the last list of the last group, and both loops
                    // stop at the first hit.
                    isFound = queryTime.GetPos(index == lstGroupInfo.Count - 1 && i == lstlstParticipateInfo.Count - 1, lstParticipateInfo, algorithmInfo, out pos);
                    if (isFound) break;
                }
                if (isFound) break;
            }
            return isFound;
        }
        //查找符合条件的StartEnd
        public static void GetStartEnd(this long findStartPos, long readCount, List<List<PartInfo>> lstlstPartInfo, List<List<AlgorithmInfo>> lstlstAlgorithm, List<List<AreaInfo>> lstlstAreaInfo, ref List<StartEnd> lstStartEnd)
        {
            // Applies the bounded clipping to every inner list in turn, appending all overlaps to
            // one shared list.
            for (int index = 0; index < lstlstPartInfo.Count; index++)
            {
                List<PartInfo> lstParticipateInfo = lstlstPartInfo[index];
                List<AlgorithmInfo> lstAlgorithm = lstlstAlgorithm[index];
                List<AreaInfo> lstAreaInfo = lstlstAreaInfo[index];
                findStartPos.GetStartEnd(readCount, lstParticipateInfo, lstAlgorithm, lstAreaInfo, ref lstStartEnd);
            }
        }

        /// <summary>
        /// 依据起始Index和步长生成StartEnd
        /// </summary>
        public static void GetStartEnd(this long findStartPos, long readCount, List<GroupInfo> lstGroupInfo, ref List<StartEnd> lstStartEnd)
        {
            // Each inner part list of a group is clipped using the group's algorithm and the area
            // list at the same index.
            for (int index = 0; index < lstGroupInfo.Count; index++)
            {
                GroupInfo groupInfo = lstGroupInfo[index];
                List<List<PartInfo>> lstlstParticipateInfo = groupInfo.ListParticipateInfos;
                AlgorithmInfo algorithmInfo = groupInfo.AlgorithmInfo;
                List<List<AreaInfo>> lstlstAreaInfo = groupInfo.ListAreaInfo;
                for (int i = 0; i < lstlstParticipateInfo.Count; i++)
                {
                    List<PartInfo> lstParticipateInfo = lstlstParticipateInfo[i];
                    List<AreaInfo> lstAreaInfo = lstlstAreaInfo[i];
                    findStartPos.GetStartEnd(readCount, lstParticipateInfo, algorithmInfo, lstAreaInfo, ref lstStartEnd);
                }
            }
        }
        //查找符合条件的StartEnd
        public static void GetStartEnd(this long findStartPos, List<List<PartInfo>> lstlstPartInfo, List<List<AlgorithmInfo>> lstlstAlgorithm, List<List<AreaInfo>> lstlstAreaInfo, ref List<StartEnd> lstStartEnd)
        {
            // Applies the open-ended clipping to every inner list in turn, appending to one shared
            // list.
            for (int index = 0; index < lstlstPartInfo.Count; index++)
            {
                List<PartInfo> lstParticipateInfo = lstlstPartInfo[index];
                List<AlgorithmInfo> lstAlgorithm = lstlstAlgorithm[index];
                List<AreaInfo> lstAreaInfo = lstlstAreaInfo[index];
                findStartPos.GetStartEnd(lstParticipateInfo, lstAlgorithm, lstAreaInfo, ref lstStartEnd);
            }
        }

        /// <summary>
        /// 依据起始Index生成StartEnd
        /// </summary>
        public static void GetStartEnd(this long findStartPos, List<GroupInfo> lstGroupInfo, ref List<StartEnd> lstStartEnd)
        {
            // Open-ended clipping for each inner part list of each group, using the group's
            // algorithm and the matching area list.
            for (int index = 0; index < lstGroupInfo.Count; index++)
            {
                GroupInfo groupInfo = lstGroupInfo[index];
                List<List<PartInfo>> lstlstParticipateInfo = groupInfo.ListParticipateInfos;
                AlgorithmInfo algorithmInfo = groupInfo.AlgorithmInfo;
                List<List<AreaInfo>> lstlstAreaInfo = groupInfo.ListAreaInfo;
                for (int i = 0; i < lstlstParticipateInfo.Count; i++)
                {
                    List<PartInfo> lstParticipateInfo = lstlstParticipateInfo[i];
                    List<AreaInfo> lstAreaInfo = lstlstAreaInfo[i];
                    findStartPos.GetStartEnd(lstParticipateInfo, algorithmInfo, lstAreaInfo, ref lstStartEnd);
                }
            }
        }

        //查找数据在哪一段中
        public static PartInfo FindPartInfo(this long dataIndex, List<List<PartInfo>> ListParticipateInfos, List<List<AlgorithmInfo>> ListAlgorithmInfos, List<List<AreaInfo>> ListAreaInfo, out long saveCount, out long serialDataCount, out int blockSize)
        {
            // These defaults are what a null result comes back with: saveCount 0, serialDataCount
            // 0, blockSize 1.
            saveCount = 0;
            serialDataCount = 0;
            blockSize = 1;
            if (ListParticipateInfos.Count == 0)
            {
                return null;
            }
            PartInfo found = null;
            // Parts are scanned in order, and the first part wins whose limit exceeds dataIndex;
            // the limit is the area's HaveSaveDataCount plus the part's own saved count. For
            // example, HaveSaveDataCount 500 and 200 saved values match any index below 700,
            // unless an earlier part already matched. An index beyond every part returns null.
            for (int i = 0; i < ListParticipateInfos.Count; i++)
            {
                List<PartInfo> lstParticipateInfo = ListParticipateInfos[i];
                List<AlgorithmInfo> LstAlgorithmInfo = ListAlgorithmInfos[i];
                List<AreaInfo> lstAreaInfo = ListAreaInfo[i];
                for (int j = 0; j < lstParticipateInfo.Count; j++)
                {
                    PartInfo part = lstParticipateInfo[j];
                    int blockNum = LstAlgorithmInfo[j].GetAnalysisBlockSize(part.Index);
                    long readPartSaveCount = lstAreaInfo[j].HaveSaveDataCount;
                    long readPartharalCount = part.GetSaveDataCount(blockNum);//他这里应该是分块保存的，所以采用此种方法
                    if (dataIndex < readPartSaveCount + readPartharalCount)
                    {
                        // On a match, the outputs are the area's HaveSaveDataCount, the part's
                        // StartPos and the block size used for the test.
                        saveCount = readPartSaveCount;
                        serialDataCount = part.StartPos;
                        blockSize = blockNum;
                        found = part;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            return found;
        }

        //查找数据在哪一段中
        public static PartInfo FindPartInfo(this long dataIndex, List<GroupInfo> lstGroup, out long saveCount, out long serialDataCount, out int blockSize)
        {
            saveCount = 0;
            serialDataCount = 0;
            blockSize = 1;
            if (lstGroup.Count == 0)
            {
                return null;
            }
            PartInfo found = null;
            // Same first-match scan, but across groups, with each group's single algorithm
            // supplying every part's block size.
            for (int i = 0; i < lstGroup.Count; i++)
            {
                GroupInfo groupInfo = lstGroup[i];
                List<List<PartInfo>> ListParticipateInfos = groupInfo.ListParticipateInfos;
                AlgorithmInfo LstAlgorithmInfo = groupInfo.AlgorithmInfo;
                List<List<AreaInfo>> ListAreaInfo = groupInfo.ListAreaInfo;
                for (int j = 0; j < ListParticipateInfos.Count; j++)
                {
                    List<PartInfo> lstParticipateInfo = ListParticipateInfos[j];
                    List<AreaInfo> lstAreaInfo = ListAreaInfo[j];
                    for (int k = 0; k < lstParticipateInfo.Count; k++)
                    {
                        var part = lstParticipateInfo[k];
                        var blockNum = LstAlgorithmInfo.GetAnalysisBlockSize(part.Index);
                        var readPartSaveCount = lstAreaInfo[k].HaveSaveDataCount;
                        var readPartharalCount = part.GetSaveDataCount(blockNum);//他这里应该是分块保存的，所以采用此种方法
                        if (dataIndex < readPartSaveCount + readPartharalCount)
                        {
                            saveCount = readPartSaveCount;
                            serialDataCount = part.StartPos;
                            blockSize = blockNum;
                            found = part;
                            break;
                        }
                    }
                    if (found != null)
                    {
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            return found;
        }

        //以下扩展的目的是方便获取起始和终止数据
        private static PartInfo GetFirstPartInfo(this List<GroupInfo> lstGroupInfo)
        {
            // These helpers index the first or last element at every level and throw when any of
            // those lists is empty.
            return lstGroupInfo[0].ListParticipateInfos[0][0];
        }
        private static PartInfo GetLastPartInfo(this List<GroupInfo> lstGroupInfo)
        {
            var lstParticipateInfo = lstGroupInfo[lstGroupInfo.Count - 1].ListParticipateInfos;
            List<PartInfo> list = lstParticipateInfo[lstParticipateInfo.Count - 1];
            PartInfo partInfo = list[list.Count - 1];
            return partInfo;
        }
        private static AlgorithmInfo GetFirstAlgorithmInfo(this List<GroupInfo> lstGroupInfo)
        {
            return lstGroupInfo[0].AlgorithmInfo;
        }
        private static AlgorithmInfo GetLastAlgorithmInfo(this List<GroupInfo> lstGroupInfo)
        {
            return lstGroupInfo[lstGroupInfo.Count - 1].AlgorithmInfo;
        }
    }
    /// <summary>
    /// Holds a string helper that rewrites the exponent part of number text.
    /// </summary>
    internal static class FakeExtension
    {
        /// <summary>
        /// 转换数据e-7之类的内容，这么做是为了模拟ObdeVio.ExtFun.ToDouble().ToString()类似的方法
        /// </summary>
        public static string ConvertNumberString(this string str)
        {
            // Lowercasing first means both "E" and "e" exponents are handled. Every result comes
            // back lowercase, including strings without an exponent.
            str = str.ToLower();
            if (str.Contains("e"))
            {
                // The text after the first "e" goes through ObdeVio.ExtFun.ToInt and is written
                // back. For example, "1.5E-07" becomes "1.5e-7" when that call reads "-07" as -7.
                // A trailing "e" leaves nothing to convert, so only the lowercasing applies.
                string strpow = str.Substring(str.IndexOf("e") + 1);
                if (!string.IsNullOrEmpty(strpow))
                {
                    int intpow = ObdeVio.ExtFun.ToInt(strpow);
                    string strpre = str.Substring(0, str.IndexOf("e") + 1);
                    str = strpre + intpow;
                }
            }
            return str;
        }
    }
}
