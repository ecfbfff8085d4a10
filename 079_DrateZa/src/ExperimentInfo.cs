/*
 * Describes one acquisition cycle as an ordered list of segments; each segment holds parts with a
 * sample count and a sample frequency. Setting StartPos or StartTime cascades down, so each
 * segment, and through SegmentInfo each part, continues from where the previous one ended.
 * ChangeSeiralData cuts the layout to a total sample count and splits the part where the limit
 * falls. The part-index helpers find parts by the Index assigned through SetIndex. SaveLayOut and
 * LoadLayOut map the layout to XML child elements; loading restores stored positions and times as
 * saved rather than recomputing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ExtFun = ObdeVio.ExtFun;

namespace DrateZa
{
    public class ExperimentInfo
    {
        public const string Xml_ExperimentInfo = @"ExperimentInfo";
        private const string Xml_ExperimentIndex = @"ExperimentIndex";
        private const string Xml_SuspendTime = @"SuspendTime";
        private const string Xml_StartPos = @"StartPos";
        private const string Xml_StartTime = @"StartTime";

        /// <summary>
        /// 采样循环索引
        /// </summary>
        public int ExperimentIndex { get; set; }

        /// <summary>
        /// 设置挂起时间
        /// </summary>
        public float SuspendTime { get; set; }

        /// <summary>
        /// The StartPos and StartTime setters assign positions and times in this list's order.
        /// </summary>
        public List<SegmentInfo> SegmentInfos { get; set; }

        /// <summary>
        /// 开始位置
        /// </summary>
        private long _StartPos;
        /// <summary>
        /// Set this after the segment list is final, because segments added later keep their old
        /// positions. Example: segments of 100 and 50 samples with StartPos 1000 start at 1000 and
        /// 1100.
        /// </summary>
        public long StartPos
        {
            get
            {
                return _StartPos;
            }
            set
            {
                _StartPos = value;
                long pos = value;
                for (int i = 0; i < SegmentInfos.Count; i ++)
                {
                    SegmentInfo info = SegmentInfos[i];
                    info.StartPos = pos;
                    pos += info.GetSerialDataCount();
                }
            }
        }

        /// <summary>
        /// 实验开始时间
        /// </summary>
        private float _StartTime;
        /// <summary>
        /// Same cascade for time: each segment starts where the previous one's Time ends. A segment
        /// lasting 2 that starts at 0 puts the next one at 2.
        /// </summary>
        public float StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                _StartTime = value;
                float time = value;
                for (int i = 0; i < SegmentInfos.Count; i++)
                {
                    SegmentInfo info = SegmentInfos[i];
                    info.StartTime = time;
                    time += info.Time;
                }
            }
        }

        /// <summary>
        /// 实验时间
        /// </summary>
        public float Time
        {
            // Sum of segment durations, each a sum of count / frequency per part. Parts with a
            // zero frequency add nothing.
            get
            {
                float time = 0;

                foreach(SegmentInfo info in SegmentInfos)
                {
                    time += info.Time;
                }

                return time;
            }
        }

        /// <summary>
        /// Uses the stored start with the current Time, so it follows later part changes even if
        /// StartTime is not set again.
        /// </summary>
        public float EndTime
        {
            get
            {
                return _StartTime + Time;
            }
        }

        /// <summary>
        /// An empty list gives false. New segments start selected, so this is true after any Add
        /// unless SetSelected(false) is called.
        /// </summary>
        public bool IsExistCheckedSegment
        {
            get
            {
                bool isExist = false;

                foreach(SegmentInfo info in SegmentInfos)
                {
                    if (info.IsSelected)
                    {
                        isExist = true;
                        break;
                    }
                }
                return isExist;
            }
        }


        /// <summary>
        /// ExperimentIndex, StartPos and StartTime stay 0 until they are set or loaded.
        /// </summary>
        public ExperimentInfo()
        {
            SegmentInfos = new List<SegmentInfo>();

            SuspendTime = 0f;
        }

        /// <summary>
        /// Adds a segment with one part. The part's Index stays 0 until SegmentInfo.SetPartIndex
        /// renumbers it.
        /// </summary>
        public void Add(long serialDataCount,float sampleFreq)
        {
            SegmentInfo info = new SegmentInfo();
            PartInfo partInfo = new PartInfo();
            partInfo.SerialDataCount = serialDataCount;
            partInfo.SampleFreq = sampleFreq;
            info.PartInfos.Add(partInfo);

            SegmentInfos.Add(info);
        }

        /// <summary>
        /// Pairs the two lists by position, so lstSampleFreq must be at least as long as
        /// lstSerialDataCount. An empty count list still adds a segment with no parts.
        /// </summary>
        public void Add(List<long> lstSerialDataCount, List<float> lstSampleFreq)
        {
            SegmentInfo info = new SegmentInfo();

            for (int i = 0; i < lstSerialDataCount.Count; i++)
            {
                long serialData = lstSerialDataCount[i];
                float freq = lstSampleFreq[i];
                PartInfo partInfo = new PartInfo();
                partInfo.SerialDataCount = serialData;
                partInfo.SampleFreq = freq;
                info.PartInfos.Add(partInfo);
            }

            SegmentInfos.Add(info);
        }

        /// <summary>
        /// 获得连续数据总量
        /// </summary>
        /// <returns></returns>
        public long GetSerialDataCount()
        {
            long serialDataCount = 0;
            foreach(SegmentInfo info in SegmentInfos)
            {
                serialDataCount += info.GetSerialDataCount();
            }
            return serialDataCount;
        }

        /// <summary>
        /// 改变连续数据量
        /// </summary>
        /// <param name="serialDataCount"></param>
        public void ChangeSeiralData(long serialDataCount)
        {
            // Walks the segments in order and keeps whole segments while the running total fits.
            // In the first segment that overflows, it keeps the parts that fit and trims the first
            // part that does not to the remaining count. Example: parts of 100 and 100 with a
            // limit of 150 keep the first part whole and a 50-sample copy of the second.
            long totalCount = 0;
            List<SegmentInfo> lstNew = new List<SegmentInfo>();
            for (int i = 0; i < SegmentInfos.Count; i++)
            {
                SegmentInfo info = SegmentInfos[i];
                long segmentSerialDataCount = info.GetSerialDataCount();
                if (totalCount + segmentSerialDataCount <= serialDataCount)
                {
                    SegmentInfo newInfo = info.Clone();
                    lstNew.Add(newInfo);
                    totalCount += segmentSerialDataCount;
                }
                else
                {
                    // The clone keeps the segment's index, name, selection, position and time;
                    // only its part list is rebuilt.
                    SegmentInfo newInfo = info.Clone();
                    newInfo.PartInfos.Clear();
                    for (int j = 0; j < info.PartInfos.Count; j++)
                    {
                        PartInfo partInfo = info.PartInfos[j];
                        long partCount = partInfo.SerialDataCount;
                        if (totalCount + partCount <= serialDataCount)
                        {
                            PartInfo newPartInfo = partInfo.Clone();
                            newInfo.PartInfos.Add(newPartInfo);
                            totalCount += partCount;
                        }
                        else
                        {
                            long needCount = serialDataCount - totalCount;
                            if (needCount > 0)
                            {
                                PartInfo newPartInfo = partInfo.Clone();
                                newPartInfo.SerialDataCount = needCount;
                                newInfo.PartInfos.Add(newPartInfo);
                                totalCount += needCount;
                            }
                        }
                    }
                    // A segment that adds no samples is dropped entirely.
                    if (newInfo.PartInfos.Count > 0)
                    {
                        lstNew.Add(newInfo);
                    }
                }
            }
            // The list is swapped only after the new one is built, so the loop above reads the
            // original parts. Start positions and times are copied from the originals, not
            // recomputed.
            this.SegmentInfos.Clear();
            this.SegmentInfos.AddRange(lstNew);
        }

        /// <summary>
        /// 获得分段索引列表
        /// </summary>
        /// <returns></returns>
        public List<int> GetPartIndexList()
        {
            // Part indices in segment order, then part order; duplicate indices appear as stored.
            List<int> lst = new List<int>();
            foreach (SegmentInfo info in SegmentInfos)
            {
                foreach (PartInfo partInfo in info.PartInfos)
                {
                    lst.Add(partInfo.Index);
                }
            }
            return lst;
        }

        /// <summary>
        /// 获得采样频率
        /// </summary>
        /// <param name="partIndex"></param>
        /// <returns></returns>
        public float GetSampleFreq(int partIndex)
        {
            // The first part with a matching Index wins. An unknown index falls back to the first
            // segment's first part, and to 1 when that segment has no parts.
            foreach (SegmentInfo info in SegmentInfos)
            {
                foreach (PartInfo partInfo in info.PartInfos)
                {
                    if (partInfo.Index == partIndex)
                    {
                        return partInfo.SampleFreq;
                    }
                }
            }

            if (SegmentInfos.Count > 0)
            {
                if (SegmentInfos[0].PartInfos.Count > 0)
                {
                    return SegmentInfos[0].PartInfos[0].SampleFreq;
                }
                
            }
            
            return 1;
        }

        /// <summary>
        /// 获得分段信息 
        /// </summary>
        /// <param name="lstIndex"></param>
        /// <returns></returns>
        public List<SegmentInfo> GetSegmentInfos(List<int> lstIndex)
        {
            // lstIndex holds positions in SegmentInfos, not SegmentInfo.Index values. Positions
            // past the end are skipped, and the live objects are returned rather than clones.
            List<SegmentInfo> lst = new List<SegmentInfo>();
            for (int i = 0; i < lstIndex.Count; i ++)
            {
                if (SegmentInfos.Count > lstIndex[i])
                {
                    lst.Add(SegmentInfos[lstIndex[i]]);
                }
            }
            return lst;
        }

        /// <summary>
        /// Writes the scalar fields first, then one SegmentInfo child per segment in list order.
        /// LoadLayOut reads them back by the same tag names.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, Xml_ExperimentIndex, this.ExperimentIndex);
            ExtFun.AddChild(element, Xml_SuspendTime, this.SuspendTime);
            ExtFun.AddChild(element, Xml_StartPos, this._StartPos);
            ExtFun.AddChild(element, Xml_StartTime, this._StartTime);

            foreach(SegmentInfo info in SegmentInfos)
            {
                XmlElement e = element.OwnerDocument.CreateElement(SegmentInfo.Xml_SegmentInfo);
                info.SaveLayOut(e);
                element.AppendChild(e);
            }
        }

        public void LoadLayOut(XmlNode node)
        {
            int index = 0;
            ExtFun.GetValue(node, Xml_ExperimentIndex, ref index);
            this.ExperimentIndex = index;

            float suspendTime = 0;
            ExtFun.GetValue(node, Xml_SuspendTime, ref suspendTime);
            this.SuspendTime = suspendTime;

            // Writes the backing fields directly and skips the setters, so segment and part
            // positions come from the XML and are not recomputed.
            ExtFun.GetValue(node, Xml_StartPos, ref this._StartPos);
            ExtFun.GetValue(node, Xml_StartTime, ref this._StartTime);

            // Existing segments are discarded before loading.
            SegmentInfos.Clear();

            // A bare name selects direct children in document order, so segment order is kept.
            XmlNodeList lstNode = node.SelectNodes(SegmentInfo.Xml_SegmentInfo);
            for (int i = 0; i < lstNode.Count; i++)
            {
                SegmentInfo info = new SegmentInfo();
                info.LoadLayOut(lstNode[i]);

                SegmentInfos.Add(info);
            }
        }

        public ExperimentInfo Clone()
        {
            // MemberwiseClone copies the scalar fields; the segment list is then rebuilt from deep
            // clones, so editing the copy's segments or parts leaves the original alone.
            ExperimentInfo info = this.MemberwiseClone() as ExperimentInfo;
            info.SegmentInfos = new List<SegmentInfo>();

            foreach(SegmentInfo segmentInfo in SegmentInfos)
            {
                info.SegmentInfos.Add(segmentInfo.Clone());
            }

            return info;
        }
    }
}
