/*
 * Holds a fixed list of four frequency-range entries, each with a start and end frequency and
 * magnitude and phase error limits, and saves them to and loads them from XML. The constructor
 * builds the list, and nothing in this class adds or removes entries afterwards. Saving writes one
 * FreqInfo child per entry, tagged with its position. Loading uses that tag to route each child
 * back into the existing entry, so saved and loaded data line up by index. Clone gives an
 * independent deep copy, while CopyData overwrites values in place so references to the entries
 * stay valid.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace CalibrateSystem
{
    public class DirectionInfo
    {
        public const string XML_DIRECTIONINFO = "DirectionInfo";
        private const string XML_FREQINDEX = "FreqIndex";

        /// <summary>
        /// Four entries after construction: index 0 starts at 5 to 20000 with limits 10 and 10, and
        /// indices 1 to 3 start at zero.
        /// </summary>
        private List<FreqInfo> m_lstFreqInfo;
        public DirectionInfo()
        {
            m_lstFreqInfo = new List<FreqInfo>();
            FreqInfo tmp = new FreqInfo(5, 20000, 10, 10);//初始化方向X
            m_lstFreqInfo.Add(tmp);
            tmp = new FreqInfo(0, 0, 0, 0);//初始化方向Y
            m_lstFreqInfo.Add(tmp);
            tmp = new FreqInfo(0, 0, 0, 0);//初始化方向Z
            m_lstFreqInfo.Add(tmp);

            tmp = new FreqInfo(0, 0, 0, 0);//初始化--U2-

            m_lstFreqInfo.Add(tmp);
        }

        public FreqInfo GetFreq(int freqIndex)
        {
            // Returns null rather than throwing when freqIndex is at or past the end, for example
            // 4 with the default list.
            if (m_lstFreqInfo.Count > freqIndex)
            {
                return m_lstFreqInfo[freqIndex];
            }
            return null;
        }

        public List<FreqInfo> GetFreqInfo()
        {
            // The returned list is new, so adding or removing entries doesn't affect this object,
            // but it holds the same FreqInfo objects and edits to them do.
            return new List<FreqInfo>(this.m_lstFreqInfo);
        }

        public void SaveLayOut(XmlElement root)
        {
            for (int i = 0; i < m_lstFreqInfo.Count; i++)
            {
                XmlElement element = root.OwnerDocument.CreateElement(FreqInfo.XML_FREQINFO);
                m_lstFreqInfo[i].SaveLayOut(element);
                // LoadLayOut matches the element back to its entry by this attribute, so the order
                // of elements in the file doesn't matter.
                element.SetAttribute(XML_FREQINDEX, i.ToString());
                root.AppendChild(element);
            }
        }

        public void LoadLayOut(XmlNode root)
        {
            XmlNodeList lstFreqXml = root.SelectNodes(FreqInfo.XML_FREQINFO);
            if (lstFreqXml == null || lstFreqXml.Count <= 0)
            {
                return;
            }
            for (int i = 0; i < lstFreqXml.Count; i++)
            {
                XmlNode node = lstFreqXml[i];
                string freqIndex = node.Attributes[XML_FREQINDEX].InnerText;
                int tmpI = 0;
                // Children whose index isn't a number or falls outside 0 to Count-1 are skipped,
                // and entries with no matching child keep their current values.
                if (!string.IsNullOrEmpty(freqIndex) && int.TryParse(freqIndex, out tmpI))
                {
                    if (tmpI >= 0 && tmpI < m_lstFreqInfo.Count)
                    {
                        m_lstFreqInfo[tmpI].LoadLayOut(node);
                    }
                }
            }
        }

        public DirectionInfo Clone()
        {
            DirectionInfo dInfo = MemberwiseClone() as DirectionInfo;
            // A fresh list is needed because MemberwiseClone would leave the copy sharing the
            // source's list; each entry is then replaced with its own clone.
            dInfo.m_lstFreqInfo = new List<FreqInfo>(m_lstFreqInfo);
            for (int i = 0; i < dInfo.m_lstFreqInfo.Count; i++)
            {
                dInfo.m_lstFreqInfo[i] = m_lstFreqInfo[i].Clone();
            }
            return dInfo;
        }

        public void CopyData(DirectionInfo info)
        {
            // Copies entry by entry over this object's count, so info must have at least as many
            // entries; this object's entry objects are kept and only their values change.
            for (int i = 0; i < m_lstFreqInfo.Count; i++)
            {
                m_lstFreqInfo[i].CopyData(info.m_lstFreqInfo[i]);
            }
        }
    }

    public class FreqInfo
    {
        public const string XML_FREQINFO = "FreqInfo";
        private const string XML_STARTFREQ = "StartFreq";
        private const string XML_ENDFREQ = "EndFreq";
        private const string XML_MAGERROR = "MagError";
        private const string XML_PHASEERROR = "PhaseError";

        private float m_StartFreq;
        private float m_EndFreq;
        private float m_MagError;
        private float m_PhaseError;
        public FreqInfo(float startFreq, float endFreq, float magError, float phaseError)
        {
            m_StartFreq = startFreq;
            m_EndFreq = endFreq;
            m_MagError = magError;
            m_PhaseError = phaseError;
        }

        public float GetStartFreq()
        {
            return m_StartFreq;
        }
        public void SetStartFreq(float startFreq)
        {
            // Negative values are ignored without notice, leaving the old start frequency; zero is
            // accepted.
            if (startFreq < 0)
            {
                return;
            }
            m_StartFreq = startFreq;
        }

        public float GetEndFreq()
        {
            return m_EndFreq;
        }

        public void SetEndFreq(float endFreq)
        {
            // Same rule as the start frequency: negatives are dropped and the old value stays.
            if (endFreq < 0)
            {
                return;
            }
            m_EndFreq = endFreq;
        }

        public float GetMagError()
        {
            return m_MagError;
        }

        public void SetMagError(float magError)
        {
            // Accepts 0 up to but not including 100; the negated comparisons also reject NaN,
            // which fails both tests. For example, 99.9 is stored, while 100 and -1 are ignored.
            if (!(magError >= 0) || !(magError < 100))
            {
                return;
            }
            m_MagError = magError;
        }

        public float GetPhaseError()
        {
            return m_PhaseError;
        }

        public void SetPhaseError(float phaseError)
        {
            if (!(phaseError >= 0) || !(phaseError < 100))
            {
                return;
            }
            m_PhaseError = phaseError;
        }

        public void SaveLayOut(XmlElement element)
        {
            ObdeVio.ExtFun.AddChild(element, XML_STARTFREQ, m_StartFreq);
            ObdeVio.ExtFun.AddChild(element, XML_ENDFREQ, m_EndFreq);
            ObdeVio.ExtFun.AddChild(element, XML_MAGERROR, m_MagError);
            ObdeVio.ExtFun.AddChild(element, XML_PHASEERROR, m_PhaseError);
        }

        public void LoadLayOut(XmlNode node)
        {
            // Values are written straight into the fields by reference, so the setter range checks
            // don't apply to loaded data.
            ObdeVio.ExtFun.GetValue(node, XML_STARTFREQ, ref m_StartFreq);
            ObdeVio.ExtFun.GetValue(node, XML_ENDFREQ, ref m_EndFreq);
            ObdeVio.ExtFun.GetValue(node, XML_MAGERROR, ref m_MagError);
            ObdeVio.ExtFun.GetValue(node, XML_PHASEERROR, ref m_PhaseError);
        }

        public FreqInfo Clone()
        {
            // A memberwise copy is a full copy here because every field is a float.
            return MemberwiseClone() as FreqInfo;
        }

        public void CopyData(FreqInfo freqInfo)
        {
            m_StartFreq = freqInfo.m_StartFreq;
            m_EndFreq = freqInfo.m_EndFreq;
            m_MagError = freqInfo.m_MagError;
            m_PhaseError = freqInfo.m_PhaseError;
        }
    }
}
