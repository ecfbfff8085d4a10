/*
 * Groups consecutive parts into one named, selectable segment and passes positions and times down
 * to them. Setting StartPos or StartTime lays the parts end to end, each starting where the
 * previous one ended by sample count or by Time. SetIndex and SetPartIndex number segments and
 * parts. The XML layout holds the segment fields followed by its parts, and Clone deep-copies the
 * part list.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using ExtFun = ObdeVio.ExtFun;

namespace DrateZa
{
    public class SegmentInfo
    {
        public const string Xml_SegmentInfo = @"SegmentInfo";
        private const string Xml_Index = @"Index";
        private const string Xml_Name = @"Name";
        private const string Xml_IsSelected = @"IsSelected";
        private const string Xml_StartPos = @"StartPos";
        private const string Xml_StartTime = @"StartTime";

        /// <summary>
        /// The localized prefix is fetched once, when the type is first used; SetIndex appends the
        /// number to it.
        /// </summary>
        private static readonly string SegmentName = ObdeVio.MultiLanguage.GetText(37222);

        private int _Index;
        public int Index { get { return _Index; } }

        private string _Name;
        public string Name { get { return _Name; } }

        private bool _IsSelected;
        public bool IsSelected { get { return _IsSelected; } }

        public List<PartInfo> PartInfos { get; set; }

        /// <summary>
        /// Sum of part durations; parts with a zero frequency add nothing.
        /// </summary>
        public float Time
        {
            get
            {
                float time = 0;
                foreach (PartInfo info in PartInfos)
                {
                    time += info.Time;
                }
                return time;
            }
        }

        private long _StartPos;
        public long StartPos
        {
            get
            {
                return _StartPos;
            }
            // Example: parts of 100 and 50 samples with StartPos 200 get 200 and 300. Set this
            // after the part list is final.
            set
            {
                _StartPos = value;

                long pos = value;
                for (int i = 0; i < PartInfos.Count; i++)
                {
                    PartInfo info = PartInfos[i];
                    info.StartPos = pos;
                    pos += info.SerialDataCount;
                }

            }
        }

        /// <summary>
        /// Inclusive last position: 200 + 150 - 1 = 349 for the example above. An empty segment
        /// gives _StartPos - 1; the second check raises that to _StartPos, and the first clamps any
        /// negative result to 0.
        /// </summary>
        public long EndPos
        {
            get
            {
                long serialDataCount = GetSerialDataCount();
                long endPos = _StartPos + serialDataCount - 1;
                if (endPos < 0)
                {
                    endPos = 0;
                }
                if (endPos < _StartPos)
                {
                    endPos = _StartPos;
                }
                return endPos;
            }
        }

        private float _StartTime;
        public float StartTime
        {
            get
            {
                return _StartTime;
            }
            // Parts are timed back to back: a part lasting 2 that starts at 5 puts the next one at
            // 7.
            set
            {
                _StartTime = value;

                float time = value;
                for (int i = 0; i < PartInfos.Count; i++)
                {
                    PartInfo info = PartInfos[i];
                    info.StartTime = time;
                    time += info.Time;
                }
            }
        }

        public float EndTime
        {
            get
            {
                return _StartTime + Time;
            }
        }

        /// <summary>
        /// New segments are selected by default.
        /// </summary>
        public SegmentInfo()
        {
            PartInfos = new List<PartInfo>();
            _IsSelected = true;
        }

        /// <summary>
        /// The name is the localized prefix followed by the number, e.g. the prefix plus "3".
        /// </summary>
        public void SetIndex(int index)
        {
            _Index = index;
            _Name = SegmentName + index;
        }

        /// <summary>
        /// index is a running counter passed by reference. Calling this on each segment in turn
        /// numbers all parts in one sequence, and it leaves index one past the last number used.
        /// </summary>
        public void SetPartIndex(ref int index)
        {
            for (int i = 0; i < PartInfos.Count; i++)
            {
                PartInfos[i].SetIndex(index);
                index++;
            }
        }

        public void SetSelected(bool isSelected)
        {
            _IsSelected = isSelected;
        }

        /// <summary>
        /// 取得连续采样数据
        /// </summary>
        /// <returns></returns>
        public long GetSerialDataCount()
        {
            long serialDataCount = 0;
            foreach(PartInfo info in PartInfos)
            {
                serialDataCount += info.SerialDataCount;
            }
            return serialDataCount;
        }

        public void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, Xml_Index, this._Index);
            ExtFun.AddChild(element, Xml_Name, this._Name);
            ExtFun.AddChild(element, Xml_IsSelected, this._IsSelected);
            ExtFun.AddChild(element, Xml_StartPos, this._StartPos);
            ExtFun.AddChild(element, Xml_StartTime, this._StartTime);

            foreach(PartInfo info in PartInfos)
            {
                XmlElement e = element.OwnerDocument.CreateElement(PartInfo.Xml_PartInfo);
                info.SaveLayOut(e);
                element.AppendChild(e);
            }
        }

        public void LoadLayOut(XmlNode node)
        {
            ExtFun.GetValue(node, Xml_Index, ref this._Index);
            ExtFun.GetValue(node, Xml_Name, ref this._Name);
            // Writes the backing fields directly, so loaded positions and times are not pushed
            // down to the parts; each part loads its own stored values.
            ExtFun.GetValue(node, Xml_IsSelected, ref this._IsSelected);
            ExtFun.GetValue(node, Xml_StartPos, ref this._StartPos);
            ExtFun.GetValue(node, Xml_StartTime, ref this._StartTime);
            
            // Existing parts are discarded before loading.
            PartInfos.Clear();

            XmlNodeList lstNode = node.SelectNodes(PartInfo.Xml_PartInfo);
            for (int i = 0; i < lstNode.Count; i++)
            {
                PartInfo info = new PartInfo();
                info.LoadLayOut(lstNode[i]);

                PartInfos.Add(info);
            }

        }

        public SegmentInfo Clone()
        {
            // MemberwiseClone copies index, name, selection, position and time, and the part list
            // is rebuilt from part clones. The copy can then be trimmed, as ChangeSeiralData does,
            // without changing the original.
            SegmentInfo info = this.MemberwiseClone() as SegmentInfo;
            info.PartInfos = new List<PartInfo>();
            foreach (PartInfo partInfo in PartInfos)
            {
                info.PartInfos.Add(partInfo.Clone());
            }
            return info;
        }
    }
}
