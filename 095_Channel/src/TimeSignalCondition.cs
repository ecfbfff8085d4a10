/*
 * Holds a stop condition made of a float value and an integer value type, stores it in XML, and
 * turns it into sample positions. Save writes ValueType and Value as child elements of a given
 * element. Load walks every child of a node and sends each name and text pair to the protected
 * SetValue. Every unit conversion passes m_nValueType to a static method on TimeCondition. The
 * stop-count methods add the converted block size to a start position.
 */
using System;
using System.Xml;

namespace Channel
{
    public class TimeSignalCondition
    {
        public const string TIMESIGNALCONDITION = "TimeSignalCondition";
        public const string VALUETYPE = "ValueType";
        public const string VALUE = "Value";
        public int m_nValueType = 0;
        public float m_fltValue = 0;

        public void Save(XmlElement node)
        {
            XmlElement child = node.OwnerDocument.CreateElement(VALUETYPE);
            child.InnerText = m_nValueType.ToString();
            node.AppendChild(child);
            child = node.OwnerDocument.CreateElement(VALUE);
            child.InnerText = m_fltValue.ToString();
            node.AppendChild(child);
        }
        public void Load(XmlNode node)
        {
            // Children whose names match neither constant fall through SetValue's switch and
            // change nothing, so a missing element leaves that field as it was.
            for(int i=0;i< node.ChildNodes.Count;i++)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }
        public Single GetValue()
        {
            return m_fltValue;
        }
        public void SetValue(Single value)
        {
            m_fltValue = value;
        }

        public int GetValueType()
        {
            return m_nValueType;
        }
        public void SetValueType(int valueType)
        {
            m_nValueType = valueType;
        }
        public String GetStringBytype()
        {
            return TimeCondition.GetStringByType(m_nValueType);
        }
        public Int64 GetSecondeDot(Single sampleFreq,float fltData)
        {
            return TimeCondition.GetSecondeDot(m_nValueType,sampleFreq, fltData);
        }
        public String GetTimeStopInfo()
        {
            // The number is followed directly by the type's text with no separator.
            string strInfo = m_fltValue + GetStringBytype();
            return strInfo;
        }
        public bool IsValueTypeTime()
        {
            return TimeCondition.IsValueTypeTime(m_nValueType);
        }
        public String GetValueTypeString()
        {
            return TimeCondition.GetValueTypeString(m_nValueType);
        }
        /// <param name="fltSampleFreq">采样频率</param>
        /// <param name="nCount">采样数</param>
        public float TransDataTypeToValue(Single fltSampleFreq, Int64 nCount)
        {
            return TimeCondition.TransDataTypeToValue(fltSampleFreq, m_nValueType, nCount);
        }
        public long TransDataTypeToCount(Single fltSampleFreq,float fltValue)
        {
            return TimeCondition.TransDataTypeToCount(fltSampleFreq, m_nValueType, fltValue);
        }
        public Int64 TransDataTypeToCount(Single fltSampleFreq)
        {
            return TimeCondition.TransDataTypeToCount(fltSampleFreq, m_nValueType, m_fltValue);
        }
        /// <summary>
        /// The block size is the stored value converted to a count of sample points by
        /// GetSecondeDot.
        /// </summary>
        public Int64 GetBlockSize(Single sampleFreq)
        {
            return GetSecondeDot(sampleFreq, m_fltValue);
        }
        public Int64 GetStopCount(Int64 startpos, Single sampleFreq)
        {
            Int64 stopcount;
            stopcount = GetSecondeDot(sampleFreq, m_fltValue) + startpos;
            // A negative start position can push the sum below zero, so it is clamped. For
            // example, block 100 and start -150 give -50, which becomes 0.
            if (stopcount < 0)
            {
                stopcount = 0;
            }
            return stopcount;
        }
        public Int64 GetDelayStopCount(Int64 startpos, Single sampleFreq,int delayCount,bool bNativeDelay)
        {
            Int64 stopcount;
            int nDelayCount;
            // The Int64 block size is narrowed to int here.
            nDelayCount = (int)GetBlockSize(sampleFreq);
            if (bNativeDelay)
            {
                // In native mode the effective block is the larger of the block and delayCount, so
                // the result is max(block, delay) + start - delay. For example, block 100, delay
                // 30 and start 10 give 80, while delay 150 gives 10.
                if (delayCount > nDelayCount)
                    nDelayCount = delayCount;
                stopcount = nDelayCount + startpos - delayCount;
                if (stopcount < 0)
                {
                    stopcount = 0;
                }
            }
            else
            {
                // In the other mode the delay is added on top of the block and start, and there is
                // no clamp to zero.
                stopcount = nDelayCount + startpos + delayCount;
            }
            return stopcount;
        }
        protected void SetValue(string strName, string strValue)
        {

            switch (strName)
            {
                case TimeSignalCondition.VALUETYPE:
                    // TryParse writes 0 into the field when the text does not parse.
                    Int32.TryParse(strValue, out m_nValueType);
                    break;
                case TimeSignalCondition.VALUE:
                    Single.TryParse(strValue, out m_fltValue);
                    break;
            }
        }
        public TimeSignalCondition Clone()
        {
            // MemberwiseClone copies both value fields, so the clone can be changed on its own.
            TimeSignalCondition timeconition = (TimeSignalCondition)this.MemberwiseClone();
            return timeconition;
        }
    }
}
