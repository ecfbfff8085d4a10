/*
 * One continuous run of samples at a fixed sample frequency, with its start position and start
 * time in the shared stream. SegmentInfo's cascading setters normally fill position and time. The
 * block helpers map result index i to the last sample of block i of analysisBlockSize samples, as
 * a position and as a time. The layout is stored as XML children, and Clone is a shallow copy.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ExtFun = ObdeVio.ExtFun;

namespace DrateZa
{
    public class PartInfo
    {
        public const string Xml_PartInfo = @"PartInfo";
        private const string Xml_Index = @"Index";
        private const string Xml_SerialDataCount = @"SerialDataCount";
        private const string Xml_SampleFreq = @"SampleFreq";
        private const string Xml_StartPos = @"StartPos";
        private const string Xml_StartTime = @"StartTime";

        /// <summary>
        /// 索引号 采集的第几段数据
        /// </summary>
        private int _Index;
        /// <summary>
        /// Set only through SetIndex, normally from SegmentInfo.SetPartIndex, which numbers parts
        /// across segments.
        /// </summary>
        public int Index { get { return _Index; } }

        /// <summary>
        /// 连续采样的数据量
        /// </summary>
        public long SerialDataCount { get; set; }
        
        /// <summary>
        /// 采样频率
        /// </summary>
        public float SampleFreq { get; set; }

        /// <summary>
        /// 获得时间
        /// </summary>
        public float Time
        {
            // A zero sample frequency gives 0 instead of dividing by zero. Example: 1000 samples
            // at 500 give 2.
            get
            {
                float t = 0;
                if (SampleFreq != 0)
                {
                    t = SerialDataCount / SampleFreq;
                }
                return t;
            }
        }

        /// <summary>
        /// 文件开始位置
        /// </summary>
        private long _StartPos;
        public long StartPos
        {
            get
            {
                return _StartPos;
            }
            set
            {
                _StartPos = value;
            }
        }

        /// <summary>
        /// Inclusive last position: 100 samples from 1000 end at 1099. A zero or negative count
        /// would fall below _StartPos, and the guard raises it back to _StartPos.
        /// </summary>
        public long EndPos
        {
            get
            {
                long endPos = _StartPos + SerialDataCount - 1;
                if (endPos < _StartPos)
                {
                    endPos = _StartPos;
                }
                return endPos;
            }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        private float _StartTime;
        public float StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                _StartTime = value;
            }
        }

        public float EndTime
        {
            get
            {
                return _StartTime + Time;
            }
        }

        public void SetIndex(int index)
        {
            _Index = index;
        }
        
        /// <summary>
        /// 保存的数据量
        /// </summary>
        /// <param name="analysisBlockSize"></param>
        /// <returns></returns>
        public long GetSaveDataCount(int analysisBlockSize)
        {
            // Counts complete blocks only, dropping a partial block at the end: 1050 samples with
            // block 100 give 10. A block size of 0 throws DivideByZeroException.
            return this.SerialDataCount / analysisBlockSize;
        }

        /// <summary>
        /// 获得第一个时间
        /// </summary>
        /// <param name="analysisBlockSize"></param>
        /// <returns></returns>
        public float GetFirstTime(int analysisBlockSize)
        {
            // The first saved value is stamped at the end of its block, not at _StartTime.
            return GetTime(0, analysisBlockSize);
        }

        /// <summary>
        /// 获得结束时间
        /// </summary>
        /// <param name="analysisBlockSize"></param>
        /// <returns></returns>
        public float GetEndTime(int analysisBlockSize)
        {
            // Returns 0 rather than a time when the part holds no full block.
            long count = GetSaveDataCount(analysisBlockSize);
            if (count < 1)
            {
                return 0;
            }
            return GetTime(count - 1, analysisBlockSize);
        }

        /// <summary>
        /// 获得具体时间
        /// </summary>
        /// <param name="index"></param>
        /// <param name="analysisBlockSize"></param>
        /// <returns></returns>
        public float GetTime(long index, int analysisBlockSize)
        {
            // End time of the given block: with start 0, block 100 and frequency 1000, index 0
            // gives 0.1 and index 1 gives 0.2.
            return _StartTime + (index + 1) * analysisBlockSize / SampleFreq;
        }

        /// <summary>
        /// 增加时间范围
        /// </summary>
        /// <param name="indexOfAll"></param>
        /// <param name="index"></param>
        /// <param name="dataCount"></param>
        /// <param name="analysisBlockSize"></param>
        /// <param name="lstTime"></param>
        public void FillTime(long indexOfAll, long index, int dataCount, int analysisBlockSize, ref List<XValue> lstTime)
        {
            // indexOfAll numbers the entries in the combined list, while index is the block offset
            // inside this part, so the two can differ.
            for (int i = 0; i < dataCount; i ++)
            {
                XValue info = new XValue();
                info.DataIndex = indexOfAll + i;
                info.Time = GetTime(index + i, analysisBlockSize);
                info.Pos = GetPos(index + i, analysisBlockSize);
                lstTime.Add(info);
            }
        }

        public long GetPos(long index, int analysisBlockSize)
        {
            // Last position of the block: start 1000 with block 100 gives 1099 for index 0 and
            // 1199 for index 1, matching GetTime for the same index.
            return _StartPos + (index + 1) * analysisBlockSize - 1;
        }

        public void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, Xml_Index, this._Index);
            ExtFun.AddChild(element, Xml_SerialDataCount, this.SerialDataCount);
            ExtFun.AddChild(element, Xml_SampleFreq, this.SampleFreq);
            ExtFun.AddChild(element, Xml_StartPos, this._StartPos);
            ExtFun.AddChild(element, Xml_StartTime, this._StartTime);
        }

        public void LoadLayOut(XmlNode node)
        {
            ExtFun.GetValue(node, Xml_Index, ref this._Index);
            long serialDataCount = 0;
            ExtFun.GetValue(node, Xml_SerialDataCount, ref serialDataCount);
            this.SerialDataCount = serialDataCount;
            float sampleFreq = 10;
            ExtFun.GetValue(node, Xml_SampleFreq, ref sampleFreq);
            this.SampleFreq = sampleFreq;
            ExtFun.GetValue(node, Xml_StartPos, ref this._StartPos);
            ExtFun.GetValue(node, Xml_StartTime, ref this._StartTime);
        }

        public PartInfo Clone()
        {
            // A shallow copy is complete here because every field is a value type.
            return this.MemberwiseClone() as PartInfo;
        }
    }
}
