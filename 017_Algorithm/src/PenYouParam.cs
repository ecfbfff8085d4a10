/*
 * Holds the settings for a sampling curve (start angle, cycle count, teeth count) plus a low and a
 * high input signal, and moves them to and from XML. Each signal is kept twice: as a live Signal
 * reference and as a type code with a serial string, and only the code and serial are written out.
 * The usual order is to construct, fill codes and serials with ReadAlgParam, and then resolve them
 * into Signal objects with LoadSignal. SaveAlgParam refreshes the codes from the live signals
 * before writing, taking the associated signal's identity whenever one is set.
 */
using System.Xml;

namespace Algorithm
{
    public class PenYouParam
    {
        /// <summary>
        /// ReadAlgParam matches only child element names, so it must be handed this wrapper element
        /// itself rather than its parent.
        /// </summary>
        public const string XML_PENYOU_PARAM                = "PenYouParam";
        private const string XML_START_ANGLE                = "StartAngle";
        private const string XML_CYCLE_TIMES                = "CycleTimes";
        private const string XML_TEETH_COUNT                = "TeethCount";
        private const string XML_INPUTLOWSIGNALSERIAL       = "InputLowSignal";
        private const string XML_INPUTLOWSIGNALTYPE         = "InputLowSignalType";
        private const string XML_INPUTHIGHSIGNALSERIAL      = "InputHighSignal";
        private const string XML_INPUTHIGHSIGNALTYPE        = "InputHighSignalType";
        //运行前设置(由运行前时间区间程序赋值)
        public string   m_StrLowSingalSerial;
        public int      m_LowSignalType;
        public string   m_StrHighSingalSerial;
        public int      m_HighSignalType;
        /// <summary>
        /// These stay null until LoadSignal runs; while null, SaveAlgParam writes type 0 and an
        /// empty serial.
        /// </summary>
        public Signal   m_InputSignalLow;
        public Signal   m_InputSignalHigh;

        public float    m_StartAngle;  // 采样曲线起始角度(cad)
        public int      m_CycleTimes;  // 采样曲线持续周期(r/10)

        //根据齿数可以计算精密分度(cad),精密分度=36°*10/ 齿数

        public int      m_TeethCount;   // 齿数

        /// <summary>
        /// Only the stored identity changes here; m_InputSignalLow keeps its old reference until
        /// LoadSignal is called again.
        /// </summary>
        public void SetLowSignalInfo(int signalType, string singalSerial)
        {
            m_LowSignalType = signalType;
            m_StrLowSingalSerial = singalSerial;
        }

        public void SetHighSignalInfo(int signalType, string singalSerial)
        {
            m_HighSignalType = signalType;
            m_StrHighSingalSerial = singalSerial;
        }

        /// <summary>
        /// These defaults survive ReadAlgParam for any element absent from the XML: start angle 60,
        /// one cycle, 3600 teeth.
        /// </summary>
        public PenYouParam()
        {            
            m_StrLowSingalSerial = "";            
            m_StrHighSingalSerial = "";
            m_StartAngle = 60;           
            m_CycleTimes = 1;           
            m_TeethCount = 3600;            
        }
        
        /// <summary>
        /// Only the three numeric curve settings are compared, so two instances with different
        /// input signals still count as the same; param must be non-null.
        /// </summary>
        public bool IsSameParam(PenYouParam param)
        {
            if  (   m_TeethCount != param.m_TeethCount
                    || m_StartAngle != param.m_StartAngle
                    || m_CycleTimes != param.m_CycleTimes )
            {
                return false;
            }

            return true;
        }

        public PenYouParam Clone()
        {
            PenYouParam p = new PenYouParam();
            // MemberwiseClone makes a shallow copy, so the original and the copy share the same
            // Signal objects.
            p = (PenYouParam)this.MemberwiseClone();

            //同步input信号的serial number和信号类型
            if (m_InputSignalLow != null)
            {
                if(m_InputSignalLow.AssicateSignal != null)
                    m_StrLowSingalSerial = m_InputSignalLow.AssicateSignal.GetSerialNumber();
                else
                    m_StrLowSingalSerial = m_InputSignalLow.GetSerialNumber();
                
                if(m_InputSignalLow.AssicateSignal != null)
                    m_LowSignalType = m_InputSignalLow.AssicateSignal.GetSignalType();                
                else
                    m_LowSignalType = m_InputSignalLow.GetSignalType();
            }

            if(m_InputSignalHigh != null)
            {
                if(m_InputSignalHigh.AssicateSignal != null)
                    m_HighSignalType = m_InputSignalHigh.AssicateSignal.GetSignalType();
                else
                    m_HighSignalType = m_InputSignalHigh.GetSignalType();

                if(m_InputSignalHigh.AssicateSignal != null)
                    m_StrHighSingalSerial = m_InputSignalHigh.AssicateSignal.GetSerialNumber();
                else
                    m_StrHighSingalSerial = m_InputSignalHigh.GetSerialNumber();
            }

            return p;
        }

        /// <summary>
        /// Builds a PenYouParam element with seven children in a fixed order and appends it to
        /// node, so node must belong to a document for OwnerDocument to create elements.
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            XmlElement penyouRoot  = node.OwnerDocument.CreateElement(XML_PENYOU_PARAM);
            XmlElement penyouChild = node.OwnerDocument.CreateElement(XML_START_ANGLE);            

            penyouChild.InnerText = m_StartAngle.ToString();
            penyouRoot.AppendChild(penyouChild);
            penyouChild = node.OwnerDocument.CreateElement(XML_CYCLE_TIMES);
            penyouChild.InnerText = m_CycleTimes.ToString();
            penyouRoot.AppendChild(penyouChild);
            penyouChild = node.OwnerDocument.CreateElement(XML_TEETH_COUNT);
            penyouChild.InnerText = m_TeethCount.ToString();
            penyouRoot.AppendChild(penyouChild);            
                        
            //如果有输入信号首先保存输入信号的信号类型和serial number信息
            if (m_InputSignalLow != null)
            {
                // The associated signal takes priority, so the saved identity is that of the
                // linked signal rather than the wrapper.
                if (m_InputSignalLow.AssicateSignal != null)
                {
                    m_StrLowSingalSerial = m_InputSignalLow.AssicateSignal.GetSerialNumber();
                    m_LowSignalType = m_InputSignalLow.AssicateSignal.GetSignalType();
                }
                else
                {
                    m_StrLowSingalSerial = m_InputSignalLow.GetSerialNumber();
                    m_LowSignalType = m_InputSignalLow.GetSignalType();
                }
            }
            else
            {
                // With no live signal the stored identity is reset, so a stale serial from an
                // earlier load is not written.
                m_LowSignalType = 0;
                m_StrLowSingalSerial = "";
            }

            penyouChild = node.OwnerDocument.CreateElement(XML_INPUTLOWSIGNALSERIAL);
            penyouChild.InnerText = m_StrLowSingalSerial;
            penyouRoot.AppendChild(penyouChild);

            penyouChild = node.OwnerDocument.CreateElement(XML_INPUTLOWSIGNALTYPE);
            penyouChild.InnerText = m_LowSignalType.ToString();
            penyouRoot.AppendChild(penyouChild);

            // The high input follows the same rules as the low one, and its two elements come
            // after the low pair.
            if (m_InputSignalHigh != null)
            {
                if (m_InputSignalHigh.AssicateSignal != null)
                {
                    m_StrHighSingalSerial = m_InputSignalHigh.AssicateSignal.GetSerialNumber();
                    m_HighSignalType = m_InputSignalHigh.AssicateSignal.GetSignalType();
                }
                else
                {
                    m_StrHighSingalSerial = m_InputSignalHigh.GetSerialNumber();
                    m_HighSignalType = m_InputSignalHigh.GetSignalType();
                }
            }
            else
            {
                m_HighSignalType = 0;
                m_StrHighSingalSerial = "";
            }
            penyouChild = node.OwnerDocument.CreateElement(XML_INPUTHIGHSIGNALSERIAL);
            penyouChild.InnerText = m_StrHighSingalSerial;
            penyouRoot.AppendChild(penyouChild);

            penyouChild = node.OwnerDocument.CreateElement(XML_INPUTHIGHSIGNALTYPE);
            penyouChild.InnerText = m_HighSignalType.ToString();
            penyouRoot.AppendChild(penyouChild);

            node.AppendChild(penyouRoot);
        }
        
        /// <summary>
        /// Each child is passed by name to SetValue; unknown names are ignored and missing ones
        /// leave the current values untouched.
        /// </summary>
        public void ReadAlgParam(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }
        private void SetValue(string strName, string strValue)
        {            
            switch (strName)
            {
                case XML_START_ANGLE:
                    // On a parse failure TryParse still writes 0 into the field, so text such as
                    // "abc" for TeethCount gives 0 rather than keeping the default of 3600.
                    float.TryParse(strValue,out m_StartAngle);
                    break;
                case XML_CYCLE_TIMES:
                    int.TryParse(strValue,out m_CycleTimes);
                    break;
                case XML_TEETH_COUNT:
                    int.TryParse(strValue,out m_TeethCount);
                    break;
                case XML_INPUTLOWSIGNALSERIAL:
                    m_StrLowSingalSerial = strValue;
                    break;
                case XML_INPUTLOWSIGNALTYPE:
                    int.TryParse(strValue,out m_LowSignalType);
                    break;
                case XML_INPUTHIGHSIGNALSERIAL:
                    m_StrHighSingalSerial = strValue;
                    break;
                case XML_INPUTHIGHSIGNALTYPE:
                    int.TryParse(strValue,out m_HighSignalType);
                    break;
            }
        }

        /// <summary>
        /// The type and serial must already be set, by ReadAlgParam or the Set methods, before this
        /// lookup runs.
        /// </summary>
        public void LoadSignal(ILookupSignal iLookUpSignal)
        {            
            m_InputSignalLow    = iLookUpSignal.FindSignal(m_LowSignalType, m_StrLowSingalSerial);
            m_InputSignalHigh   = iLookUpSignal.FindSignal(m_HighSignalType, m_StrHighSingalSerial);
        }

        /// <summary>
        /// Lookup also receives the source and destination time analyses; the as casts give null
        /// when the low result is not an InjectionSignal or the high result is not an
        /// InjAveValueSignal.
        /// </summary>
        public void LoadSignal(ILookupSignal iLookUpSignal, ITimeAnalysisQuery sourceTimeAnalysis, ITimeAnalysisQuery desTimeAnalysis)
        {
            m_InputSignalLow    = Signal.FindSignal(m_LowSignalType, m_StrLowSingalSerial, iLookUpSignal, sourceTimeAnalysis, desTimeAnalysis) as InjectionSignal;
            m_InputSignalHigh   = Signal.FindSignal(m_HighSignalType, m_StrHighSingalSerial, iLookUpSignal, sourceTimeAnalysis, desTimeAnalysis) as InjAveValueSignal;
        }
    }
}
