/*
 * Holds the parts and areas taking part in one calculation group and derives from them the span of
 * time or data positions the group covers. ListParticipateInfos and ListAreaInfo are parallel
 * lists of rows, and removal keeps the row and column positions in step. Both GetTimeSegment
 * overloads scan parts in row and column order, clip each overlapping part to the requested range
 * using the block size AlgorithmInfo gives for that part, and append a single merged span.
 */
namespace DrateZa
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class GroupInfo
    {
        /// <summary>
        /// 算法信息
        /// </summary>
        public AlgorithmInfo AlgorithmInfo { set; get; }
        /// <summary>
        /// 参加计算的信息
        /// </summary>
        public List<List<PartInfo>> ListParticipateInfos { set; get; }
        /// <summary>
        /// 参加计算面积的信息
        /// </summary>
        public List<List<AreaInfo>> ListAreaInfo { set; get; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public GroupInfo()
        {
            // Starts as null; it must be set before GetTimeSegment reaches any overlapping part.
            AlgorithmInfo = null;
            ListParticipateInfos = new List<List<PartInfo>>();
            ListAreaInfo = new List<List<AreaInfo>>();   
        }

        /// <summary>
        /// 按时间切分
        /// </summary>
        public void GetTimeSegment(float startTime, float endTime, ref List<float> lstStart, ref List<float> lstEnd)
        {
            // Once set, stops the outer loop as well, so the first part starting after endTime
            // ends the whole scan and later rows are never looked at.
            bool bIsBreak = false;
            float tempStartTime = -1;
            float tempEndTime = -1;    
       
            List<PartInfo> tempPartInfos = new List< PartInfo>();
            for (int row = 0; row < ListParticipateInfos.Count; row++)
            {              
                List<PartInfo> curList = ListParticipateInfos[row];
                for (int col = 0; col < curList.Count; col++)
                {
                    #region
                    PartInfo curPartInfo = curList[col];
                    if (curPartInfo.StartTime > endTime)
                    {
                        bIsBreak = true;
                        break;
                    }

                    // Parts that end before the requested range contribute nothing.
                    if (curPartInfo.EndTime < startTime)
                    {
                        continue;
                    }

                    // The part's usable first and last times depend on the analysis block size for
                    // its Index.
                    float startTime1 = curPartInfo.GetFirstTime(AlgorithmInfo.GetAnalysisBlockSize(curPartInfo.Index));
                    float endTime1 = curPartInfo.GetEndTime(AlgorithmInfo.GetAnalysisBlockSize(curPartInfo.Index));
               
                    if (startTime1 < startTime)
                    {
                        startTime1 = startTime;
                    }

                    if (endTime1 > endTime)
                    {
                        endTime1 = endTime;
                    }

                    // -1 marks "not yet set". Since clipped values are not below startTime, this
                    // holds whenever startTime is 0 or more.
                    if (tempStartTime < 0)
                    {
                        tempStartTime = startTime1;
                    }
                    else
                    {
                        if (startTime1 < tempStartTime)
                        {
                            tempStartTime = startTime1;
                        }
                    }

                    if (tempEndTime <0)
                    {
                        tempEndTime = endTime1;
                    }
                    else
                    {
                        if (endTime1 > tempEndTime)
                        {
                            tempEndTime = endTime1;
                        }
                    }
                    #endregion
                }

                if (bIsBreak)
                {
                    break;
                }
            }

            // At most one pair is appended: the earliest clipped start and latest clipped end.
            // Example: range [2, 10] with parts spanning 1 to 4 and 6 to 12 gives a single pair
            // (2, 10), so any gap between parts lies inside the span. Nothing is appended if no
            // part overlapped.
            if (tempStartTime >= 0 && tempEndTime >= 0)
            {
                lstStart.Add(tempStartTime);
                lstEnd.Add(tempEndTime);
            }
        }

        /// <summary>
        /// 按位置切分
        /// </summary>
        public void GetTimeSegment(long startPos, long endPos, ref List<long> lstStart, ref List<long> lstEnd)
        {
            bool bIsBreak = false;
            
            long tempStartPos = -1;
            long tempEndPos = -1;

            List<PartInfo> tempPartInfos = new List<PartInfo>();
            
            for (int row = 0; row < ListParticipateInfos.Count; row++)
            {
                List<PartInfo> curList = ListParticipateInfos[row];
                for (int col = 0; col < curList.Count; col++)
                {
                    #region
                    PartInfo curPartInfo = curList[col];
                    // Same early stop as the time overload: the first part starting beyond endPos
                    // ends the scan of all rows.
                    if (curPartInfo.StartPos > endPos)
                    {
                        bIsBreak = true;
                        break;
                    }

                    if (curPartInfo.EndPos < startPos)
                    {
                        continue;
                    }

                    // The saved data count sets the last position: index 0 gives the first
                    // position and dataCount - 1 the last, both computed with the part's block
                    // size.
                    long dataCount = curPartInfo.GetSaveDataCount(AlgorithmInfo.GetAnalysisBlockSize(curPartInfo.Index));
                    long startPos1 = curPartInfo.GetPos(0, AlgorithmInfo.GetAnalysisBlockSize(curPartInfo.Index));
                    long endPos1 = curPartInfo.GetPos(dataCount-1, AlgorithmInfo.GetAnalysisBlockSize(curPartInfo.Index));

                    if (startPos1 < startPos)
                    {
                        startPos1 = startPos;
                    }

                    if (endPos1 > endPos)
                    {
                        endPos1 = endPos;
                    }

                    if (tempStartPos < 0)
                    {
                        tempStartPos = startPos1;
                    }
                    else
                    {
                        if (startPos1 < tempStartPos)
                        {
                            tempStartPos = startPos1;
                        }
                    }

                    if (tempEndPos < 0)
                    {
                        tempEndPos = endPos1;
                    }
                    else
                    {
                        if (endPos1 > tempEndPos)
                        {
                            tempEndPos = endPos1;
                        }
                    }

                    #endregion
                }

                if (bIsBreak)
                {
                    break;
                }
            }

            // Appends one merged position span, or nothing when no part overlaps the range.
            if (tempStartPos >= 0 && tempEndPos >= 0)
            {
                lstStart.Add(tempStartPos);
                lstEnd.Add(tempEndPos);
            }
        }

        /// <summary>
        /// 移除PartInfo
        /// </summary>
        public bool RemvoePartInfo(PartInfo partInfo)
        {
            // Removes only the first match, found in the first row that contains it, using
            // IndexOf's equality. The area at the same row and column goes with it, so
            // ListAreaInfo must have the same shape.
            bool bRet = false;
            for (int row = 0; row < ListParticipateInfos.Count; row++)
            {
                List<PartInfo> curList = ListParticipateInfos[row];
                int current = curList.IndexOf(partInfo);
                if (current != -1)
                {
                    bRet = true;
                    curList.RemoveAt(current);
                    ListAreaInfo[row].RemoveAt(current);
                    break;
                }
            }

            return bRet;
        }

        public GroupInfo Clone()
        {
            // Rebuilds the outer and inner lists so adding or removing entries in the copy leaves
            // this instance alone. The PartInfo and AreaInfo elements and AlgorithmInfo are the
            // same references as in the original.
            GroupInfo curInfo = this.MemberwiseClone() as GroupInfo;
            curInfo.ListParticipateInfos = new List<List<PartInfo>>();
            curInfo.ListAreaInfo = new List<List<AreaInfo>>();

            for (int col = 0; col < ListParticipateInfos.Count; ++col)
            {
                List<PartInfo> subList = new List<PartInfo>();
                List<PartInfo> curList = ListParticipateInfos[col];
                for (int row = 0; row < curList.Count; ++row)
                {
                    subList.Add(curList[row]);
                }
                curInfo.ListParticipateInfos.Add(subList);
            }

            for (int col = 0; col < ListAreaInfo.Count; ++col)
            {
                List<AreaInfo> subList = new List<AreaInfo>();
                List<AreaInfo> curList = ListAreaInfo[col];
                for (int row = 0; row < curList.Count; ++row)
                {
                    subList.Add(curList[row]);
                }
                curInfo.ListAreaInfo.Add(subList);
            }

            return curInfo;
        }
    }
}
