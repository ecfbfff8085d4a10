/*
 * Describes a stop or trigger condition for a channel, either as an absolute trigger time or as a
 * relative amount (milliseconds, seconds, points, K or M units), and converts it into sample
 * counts and end positions. The value-type codes 0 to 4 select the unit in every static switch,
 * and the instance wrappers pass in the stored m_nValueType. Save writes each field as a child
 * element of the given node, and Load feeds each child's name and text back through the protected
 * SetValue. End-position methods either delegate absolute times to
 * Algorithm.SampleDataCollect.CalKeepDataPos or add a unit-to-count conversion to a start
 * position.
 */
using System;
using System.Xml;

namespace Channel
{
    public class TimeCondition
    {
        public const string TIMECONDITION = "TimeCondition";
        public const string GROUP_TIMECONDITION = "GroupTimeCondition";

        public const string TIMETYPE = "TimeType";
        public const string TRIGTIME = "TrigTime";
        public const string TRIGTIMELONG = "TrigTimeBinary";
        public const string CYCTRIG = "CycTrig";

        public const string VALUETYPE = "ValueType";
        public const string VALUE = "Value";
        public const string XML_USETIMEVALUE = "UseAbTime";

        /// <summary>
        /// Only these two time-type codes get their own branch in the position methods;
        /// GetStopCount and GetDelayStopCount return 0 for any other code.
        /// </summary>
        public const int ABSOLUTE_TIME = 0;
        public const int RELATIVE_TIME = 1;

        protected int m_nTimeType;
        public DateTime m_TrigTime;
        public bool m_bUseAbTime;
        public bool m_bCycTrig;

        protected int m_nValueType;
        protected float m_fltValue;

        /// <summary>
        /// Defaults to a relative condition of 1024 points (value type 2), with a trigger time ten
        /// seconds after construction in case the type is switched to absolute.
        /// </summary>
        public TimeCondition()
        {
            m_bUseAbTime = true;
            m_nTimeType = RELATIVE_TIME;
            m_nValueType = 2;

            m_bCycTrig = false;
            m_fltValue = 1024;
            m_TrigTime = DateTime.Now.AddSeconds(10);
        }

        public int GetValueType()
        {
            return m_nValueType;
        }

        public void SetValueType(int valueType)
        {
            m_nValueType = valueType;
        }

        public float GetValue()
        {
            return m_fltValue;
        }

        public void SetValue(float value)
        {
            m_fltValue = value;
        }

        public int GetTimeType()
        {
            return m_nTimeType;
        }

        public void SetTimeType(int timeType)
        {
            m_nTimeType = timeType;
        }

        /// <summary>
        /// Store the TimeCondition to the XmlNode. 
        /// <para>
        /// </para>
        /// each data is stored as a XmlElement in the XmlNode
        /// </summary>
        public void Save(XmlElement node)
        {
            XmlElement xmlElement;

            //save TimeType
            xmlElement = node.OwnerDocument.CreateElement(TIMETYPE);
            xmlElement.InnerText = m_nTimeType.ToString();
            node.AppendChild(xmlElement);

            //save trigger time
            xmlElement = node.OwnerDocument.CreateElement(TRIGTIME);
            xmlElement.InnerText = m_TrigTime.ToString();
            node.AppendChild(xmlElement);

            //save trigger time as binary
            xmlElement = node.OwnerDocument.CreateElement(TRIGTIMELONG);
            xmlElement.InnerText = m_TrigTime.ToBinary().ToString();
            node.AppendChild(xmlElement);

            //save trigger condition
            xmlElement = node.OwnerDocument.CreateElement(CYCTRIG);
            xmlElement.InnerText = m_bCycTrig.ToString();
            node.AppendChild(xmlElement);

            //save ValueType
            xmlElement = node.OwnerDocument.CreateElement(VALUETYPE);
            xmlElement.InnerText = m_nValueType.ToString();
            node.AppendChild(xmlElement);
            
            //save value
            xmlElement = node.OwnerDocument.CreateElement(VALUE);
            xmlElement.InnerText = m_fltValue.ToString();
            node.AppendChild(xmlElement);

            //save use ab time value
            xmlElement = node.OwnerDocument.CreateElement(XML_USETIMEVALUE);
            // Written as "1"/"0" rather than bool text, because SetValue reads this element with
            // int.TryParse and compares against 1.
            xmlElement.InnerText = m_bUseAbTime ? 1.ToString() : 0.ToString();
            node.AppendChild(xmlElement);
        }

        /// <summary>
        /// Load TimeCondition from xml node
        /// <para>
        /// </para>
        /// each data is a separated XmlElement in the XmlNode
        /// </summary>
        public void Load(XmlNode node)
        {
            for (int iCount = 0; iCount < node.ChildNodes.Count; iCount++)
            {
                SetValue(node.ChildNodes[iCount].Name, node.ChildNodes[iCount].InnerText);
            }
        }

        /// <summary>
        /// Set a TimeCondition field by its xml element name
        /// </summary>
        protected void SetValue(string strName, string strValue)
        {
            int nValue;
            long nLongValue;

            switch (strName)
            {
                case XML_USETIMEVALUE:
                    int.TryParse(strValue, out nValue);

                    // Any value other than exactly 1, including unparsable text, turns the
                    // absolute-time flag off.
                    m_bUseAbTime = (1 == nValue);
                    break;

                case TRIGTIMELONG:
                    System.Int64.TryParse(strValue, out nLongValue);
                    m_TrigTime =DateTime.FromBinary(nLongValue);
                    break;

                case TIMETYPE:
                    int.TryParse(strValue, out m_nTimeType);
                    break;

                case TRIGTIME:
                    System.DateTime.TryParse(strValue, out m_TrigTime);
                    break;

                case VALUETYPE:
                    int.TryParse(strValue, out m_nValueType);
                    break;

                case VALUE:
                    float.TryParse(strValue, out m_fltValue);
                    break;

                case CYCTRIG:
                    bool.TryParse(strValue, out m_bCycTrig);
                    break;


                default:
                    return;
            }
        }

        /// <summary>
        /// Every field is a value type, so the memberwise copy shares no state with the original.
        /// </summary>
        public TimeCondition Clone()
        {
            TimeCondition timeCdt = (TimeCondition)this.MemberwiseClone();
            return timeCdt;
        }

        // valueType enum, transfer time length to dot
        public long GetSecondeDot(float sampleFreq, float fltData)
        {
            return GetSecondeDot(m_nValueType, sampleFreq, fltData);
        }

        /// <summary>
        /// Converts an amount in the given unit to a sample or byte count, truncating toward zero;
        /// for example 10 ms at 48000 Hz gives 48000 / 1000 * 10 = 480, and 2 K gives 2048.
        /// </summary>
        public static long GetSecondeDot(int _nValueType, float sampleFreq, float fltData)
        {
            long nSecondDot = 0;

            switch (_nValueType)
            {
                case 0:	// ms
                    nSecondDot = (long)(sampleFreq / 1000 * fltData);
                    break;

                case 1:	// s
                    nSecondDot = (long)(sampleFreq * fltData);
                    break;

                case 2: //count
                    nSecondDot = (long)fltData;
                    break;
                case 3://k
                    nSecondDot = (long)(fltData * 1024);
                    break;
                case 4://M
                    nSecondDot = (long)(fltData * 1024.0 * 1024.0);
                    break;
                // Unknown codes yield 1, not 0, so callers always get at least one point.
                default:	// count
                    nSecondDot = 1;
                    break;
            }

            return nSecondDot;
        }

        public string GetStringBytype()
        {
            return GetStringByType(m_nValueType);
        }

        public static string GetStringByType(int type)
        {
            
            switch (type)
            {
                case 2:
                    return "points";
                case 3:
                    return "K";
                case 1:
                    return "s";
                case 0:
                    return "ms";
                case 4:
                    return "MB";

                default:
                    return "";
            }
        }


        /// <summary>
        /// Absolute conditions ask the collector for the position of the trigger time; relative
        /// ones add the converted amount to startpos, e.g. 2.5 s at 1000 Hz from startpos 100 gives
        /// 2600. Negative results are clamped to 0.
        /// </summary>
        public long GetStopCount(long startpos, float sampleFreq,  Algorithm.SampleDataCollect collect, int nInstantIndex)
        {
            long EndPos = 0;
            if (m_nTimeType == ABSOLUTE_TIME)
            {
                EndPos = collect.CalKeepDataPos(m_bUseAbTime, m_TrigTime, sampleFreq, nInstantIndex);
            }
            else if (m_nTimeType == RELATIVE_TIME)
            {
                EndPos = GetSecondeDot(m_nValueType, sampleFreq, m_fltValue) + startpos;
            }
            else
            {
                EndPos = 0L;
            }

            if (EndPos < 0)
            {
                return 0L;
            }

            return EndPos;
        }

        //存储深度
        public long GetBlockSize(float sampleFreq)
        {
            long nBlockSize = GetSecondeDot(m_nValueType, sampleFreq, m_fltValue);
            return nBlockSize;
        }

        /// <summary>
        /// For relative conditions with bNativeDelay, the end is max(blockSize, delayCount) +
        /// startpos - delayCount, so it never falls before startpos: block 1000, delay 300, start
        /// 50 gives 750, while block 200, delay 300 gives 50. Without native delay the delay is
        /// added on top of the block.
        /// </summary>
        public long GetDelayStopCount(long startpos, float sampleFreq, int delayCount, bool bNativeDelay, Algorithm.SampleDataCollect dataCollect, int nInstantIndex)
        {
            long EndPos = 0;

            if (m_nTimeType == RELATIVE_TIME)
            {
                long nBlockSize = GetBlockSize(sampleFreq);
                if (bNativeDelay)
                {
                    if (nBlockSize > delayCount)
                    {
                        EndPos = nBlockSize + startpos;
                    }
                    else
                    {
                        EndPos = delayCount + startpos;
                    }

                    EndPos -= delayCount;
                }
                else
                {
                    EndPos = startpos + nBlockSize + delayCount;
                }
            }
            else if (m_nTimeType == ABSOLUTE_TIME)
            {
                EndPos = dataCollect.CalKeepDataPos(m_bUseAbTime, m_TrigTime, sampleFreq, nInstantIndex);
            }
            else
            {
                // Unlike GetStopCount this returns here directly, skipping the negative clamp,
                // which gives the same 0.
                return 0L;
            }

            if (EndPos < 0)
            {
                return 0L;
            }

            return EndPos;
        }


        public float TransDataTypeToValue(float fltSampleFreq, long nCount)
        {
            return TransDataTypeToValue(fltSampleFreq, m_nValueType, nCount);
        }
        public long TransDataTypeToCount(float fltSampleFreq, float fltValue)
        {
            return TransDataTypeToCount(fltSampleFreq, m_nValueType, fltValue);
        }
        public long TransDataTypeToCount(float fltSampleFreq)
        {
            return TransDataTypeToCount(fltSampleFreq, m_nValueType, m_fltValue);
        }

        /// <summary>
        /// Inverse of the count conversion: codes 0 and 1 turn a count back into time using the
        /// sample rate, codes 3 and 4 divide by 1024 or 1024*1024, and any other code leaves 0.
        /// </summary>
        public static float TransDataTypeToValue(float fltSampleFreq, int nDataType, long nCount)
        {
            float fltValue = 0;

            switch (nDataType)
            {
                case 0:	//  ms
                    // nCount * 1000 is computed in long arithmetic before the float division, so
                    // 500 points at 1000 Hz gives 500 ms.
                    fltValue = nCount * 1000 / fltSampleFreq;
                    break;

                case 1: //  s
                    fltValue = (float)(nCount / fltSampleFreq);
                    break;

                case 2: //count
                    fltValue = nCount;
                    break;
                case 3://KB
                    fltValue = nCount / 1024.0f;
                    break;
                case 4://MB
                    fltValue = nCount / (1024.0f*1024.0f);
                    break;
            }

            return fltValue;
        }

        // count = t*fs = value * 1000 / fltSampleFreq * fltSampleFreq, fltData is float, so count results float; transfer count to long
        public static long TransDataTypeToCount(float fltSampleFreq, int nDataType, float fltValue)
        {
            long nValue = 0;

            switch (nDataType)
            {
                case 0:	//  ms
                    nValue = (long)Math.Ceiling((double)fltValue * fltSampleFreq / 1000);
                    break;

                case 1: //  s
                    nValue = (long)(fltValue * fltSampleFreq);
                    break;

                case 2: //count
                    nValue = (long)fltValue;
                    break;

                case 3: //K
                    nValue = (long)(fltValue * 1024);
                    break;
                case 4:
                    nValue = (long)Math.Ceiling(fltValue * 1024 * 1024);
                    break;
            }

            return nValue;
        }

        // bool of whether valuecondition is time type
        public bool IsValueTypeTime()
        {
            bool bValueTpyeTime = IsValueTypeTime(m_nValueType);
            return bValueTpyeTime;
        }

        /// <summary>
        /// Only codes 0 and 1 count as time units; 2, 3, 4 and any other code give false.
        /// </summary>
        public static bool IsValueTypeTime(int nType)
        {
            bool bReturn = false;

            switch (nType)
            {
                case 0:		// ms
                case 1:		// s
                    bReturn = true;
                    break;

                case 2:		// count
                case 3:		// K
                    break;
            }

            return bReturn;
        }

        public string GetValueTypeString()
        {
            string valueType = GetValueTypeString(m_nValueType);
            return valueType;
        }

        /// <summary>
        /// Returns the same unit text as GetStringByType for codes 0 to 4, and an empty string
        /// otherwise.
        /// </summary>
        public static string GetValueTypeString(int nType)
        {
            string valueType = "";

            switch (nType)
            {
                case 0:		// ms
                    valueType = "ms";
                    break;

                case 1:		// s
                    valueType = "s";
                    break;

                case 2:		// count
                    valueType = "points";
                    break;

                case 3:		// K
                    valueType = "K";
                    break;

                case 4:		// MB
                    valueType = "MB";
                    break;
            }

            return valueType;
        }


        /// <summary>
        /// Absolute conditions show the trigger time; every other time-type code shows the value
        /// followed by its unit suffix with no space, e.g. the default gives "1024points".
        /// </summary>
        public string GetTimeStopInfo()
        {
            string str;
            if (m_nTimeType == ABSOLUTE_TIME)
            {
                str = m_TrigTime.ToString();
            }
            else
            {
                str = m_fltValue.ToString() + GetStringBytype();
            }
            return str;
        }
    }
}
