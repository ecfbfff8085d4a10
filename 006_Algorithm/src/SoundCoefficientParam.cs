/*
 * Holds the settings of a sound measurement: base sound pressure, environment, microphone
 * placement, octave and FFT analysis choices, frequency limits, and a complex-valued table in
 * m_HcYdata. Read-only properties give the UI localized option lists and the start and end
 * frequencies of each band, taken from the table for the current octave type. SaveParam writes one
 * child element per setting under a given node. LoadParam walks the children of a node and hands
 * each one to SetValue, which matches it by name. The static signal lists and the Signal fields
 * travel with the object but are never written to or read from XML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace Algorithm
{
    public class SoundCoefficientParam
    {
        public const string XML_SOUNDCOEFFIENTPARAM = "SoundCoefficientParam";

        #region 存储字符串
        /// <summary>
        /// Each name is both the child element that SaveParam writes and the case label SetValue
        /// matches, so renaming one stops existing files from loading that setting.
        /// </summary>
        protected const string XML_BASESOUNDPRESS = "BaseSoundPress";
        protected const string XML_HUMIDITY = "Humidity";
        protected const string XML_ENVIROTEMPERATURE = "EnviroTemperature";
        protected const string XML_ENVIROPRESSURE = "EnviroPressure";
        protected const string XML_MICROPHONEPOSITION = "MicrophonePosition";
        protected const string XML_MICROPHONEDISTANCE = "MicrophoneDistance";
        
        protected const string XML_OCTAVETYPE = "OctaveType";
        protected const string XML_ANALYSISBLOCKSIZE = "AnalysisBlockSize";
        protected const string XML_WINTYPE = "WinType";
        protected const string XML_AVGTYPE = "AvgType";

        protected const string XML_STARTFREQ = "StartFreq";
        protected const string XML_ENDFREQ = "EndFreq";
        protected const string OCTAVELOWINDEX = "OctaveLowIndex";
        protected const string OCTAVEHIGHINDEX = "OctaveHighIndex";

        protected const string XML_TRANSTYPE = "TransType";
        protected const string XML_CHECKTYPE = "CheckType";
        protected const string STARTPOS = "StartPos";
        protected const string CENTERFREQNUM = "CenterFreqNum";
        protected const string WEIGHTTYPE = "WeightType";
        protected const string HCINFO = "HcInfo";
        #endregion 存储字符串

        #region 滤波器参数

        #region 基础参数
        /// <summary>
        /// These initial values stay in place when a loaded node has no child for the field, since
        /// LoadParam only assigns fields whose element it finds.
        /// </summary>
        public float m_fltBaseSoundPress = 20f;
        public float m_fltHumidity = 50f;
        public float m_fltEnviroTemperature = 23.0f;
        public double m_dbEnviroPressure = 1.01325;
        public float m_MicrophonePosition = 50f;
        public float m_MicrophoneDistance = 20f;

        #endregion 基础参数

        #region 分析参数

        public OCTAVE_TYPE m_OctaveType = OCTAVE_TYPE.OCTAVE_ONE;
        public int m_AnalysisBlockSize = 1024;
        /// <summary>
        /// No initializer, so it starts at the enum value 0; the same holds for m_WeightType, and
        /// m_StartFreq and m_EndFreq start at 0.
        /// </summary>
        public WIN_TYPE m_WinType;
        public AVERAGE_TYPE m_AvgType = AVERAGE_TYPE.AVERAGE_EXP;

        public float m_StartFreq;
        public float m_EndFreq;
        public int m_OctaveLowIndex = 0;
        public int m_OctaveHighIndex = 14;

        /// <summary>
        /// Static, so every instance, including clones, shares the same two lists; neither is saved
        /// nor loaded with the XML.
        /// </summary>
        public static List<SoundRunChannel> InputSignals { get; set; }
        public static List<Signal> InputActiveSignals { get; set; }
        public int m_TransType = 0;
        public int m_CheckType = 1;
        public WEIGHT_TYPE m_WeightType;

        public int m_StartPos = 0;
        public int m_CenterFreqNum = 0;
        /// <summary>
        /// The Signal fields and m_HcXdata are not part of SaveParam or SetValue; only m_HcYdata is
        /// stored, under HcInfo.
        /// </summary>
        public Signal m_PreSignal1 = null;
        public Signal m_PreSignal2 = null;
        public Signal m_AfterSignal1 = null;
        public Signal m_AfterSignal2 = null;
        public Signal m_NowSignal1 = null;
        public Signal m_NowSignal2 = null;
        public fcomplex[] m_HcYdata = null;
        public float[] m_HcXdata = null;


        /// <summary>
        /// 倍频程类型
        /// </summary>
        public string[] OctaveTypes
        {
            get
            {
                // A new array is built on every read, so the texts follow the language active at
                // that moment.
                string[] types = new string[] { ObdeVio.MultiLanguage.GetText(8111), //1/1倍频程
                    ObdeVio.MultiLanguage.GetText(8108), //1/2倍
                    ObdeVio.MultiLanguage.GetText(8109) //1/3倍频程
                };
                return types;
            }
        }

        /// <summary>
        /// FFT点数
        /// </summary>
        public int[] AvaliableAnalysisCount
        {
            get
            {
                return AcousticsParams.avaliableAnalysisCount;
            }
        }

        /// <summary>
        /// FFT窗型
        /// </summary>
        public string[] AvaliableFFTWindows
        {
            get
            {
                // Two window choices, built fresh on each read like OctaveTypes.
                string[] types = new string[] { ObdeVio.MultiLanguage.GetText(8095), //汉宁窗
                    ObdeVio.MultiLanguage.GetText(8096) //矩形窗
                };
                return types;
            }
            
        }

        public string[] AverageModes
        {
            get
            {
                // Offers a single choice; m_AvgType defaults to AVERAGE_EXP.
                return new string[] { ObdeVio.MultiLanguage.GetText(8106) }; //指数
            }
        }

        /// <summary>
        /// 倍频程起始频率
        /// </summary>
        public float[] StartFrequencySet
        {
            get
            {
                // Drops the last table entry, while EndFrequencySet drops the first, so start[i]
                // and end[i] are the neighbours array[i] and array[i+1]; a four-entry table gives
                // three starts and three ends.
                float[] array = GetFreqencySet(); ;
                float[] start = new float[array.Length - 1];
                Array.Copy(array, 0, start, 0, start.Length);
                return start;
            }
        }

        /// <summary>
        /// 倍频程终止频率
        /// </summary>
        public float[] EndFrequencySet
        {
            get
            {
                // Calls GetFreqencySet again, so each read works from the table of the octave type
                // current at that moment.
                float[] array = GetFreqencySet(); 
                float[] end = new float[array.Length - 1];
                Array.Copy(array, 1, end, 0, end.Length);
                return end;
            }       
        }

        /// <summary>
        /// Only OCTAVE_ONE_TWO and OCTAVE_ONE_THREE have a table here; any other value of
        /// m_OctaveType, the default OCTAVE_ONE included, returns null.
        /// </summary>
        private float[] GetFreqencySet()
        {
            float[] array = null;
            switch (m_OctaveType)
            {
                case OCTAVE_TYPE.OCTAVE_ONE_TWO:
                    array = AcousticsConst.two;
                    break;
                case OCTAVE_TYPE.OCTAVE_ONE_THREE:
                    array = AcousticsConst.three;
                    break;
            }
            return array;
        }
        public SoundCoefficientParam Clone()
        {
            // MemberwiseClone copies fields one by one, so arrays and Signal objects are shared by
            // the copy and the original; writing into m_HcYdata of one shows in the other, while
            // SetValue replacing the array does not.
            SoundCoefficientParam newParam = (SoundCoefficientParam)this.MemberwiseClone();//MemberwiseClone方法来实现克隆
            return newParam;
        }
        #endregion

        #endregion 滤波器参数
        /// <summary>
        /// Children are applied in document order, so a repeated element ends with its last value;
        /// unknown names, comments and text nodes reach the default case and change nothing. Fields
        /// without a child keep their current values rather than being reset.
        /// </summary>
        public void LoadParam(XmlNode node)
        {
            //读取属性值并赋值
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }

        }

        /// <summary>
        /// A switch over the element name; each case turns strValue into one field, and the default
        /// case leaves every field unchanged.
        /// </summary>
        protected void SetValue(XmlNode node, String strName, string strValue)
        {

            switch (strName)
            {
                case XML_BASESOUNDPRESS:
                    // A malformed value sets the field to 0, not to its declared default. The same
                    // holds for every number below. Fractions are read with the saving locale's
                    // decimal comma or point.
                    m_fltBaseSoundPress = (float)SPWHelper.ReadNumber(strValue);
                    break;
                case XML_HUMIDITY:
                    m_fltHumidity = (float)SPWHelper.ReadNumber(strValue);
                    break;
                case XML_ENVIROTEMPERATURE:
                    m_fltEnviroTemperature = (float)SPWHelper.ReadNumber(strValue);
                    break;
                case XML_ENVIROPRESSURE:
                    m_dbEnviroPressure = SPWHelper.ReadNumber(strValue);
                    break;
                case XML_MICROPHONEPOSITION:
                    m_MicrophonePosition = (float)SPWHelper.ReadNumber(strValue);
                    break;
                case XML_MICROPHONEDISTANCE:
                    m_MicrophoneDistance = (float)SPWHelper.ReadNumber(strValue);
                    break;
                case XML_OCTAVETYPE:
                    // int.Parse throws on a malformed value, unlike the TryParse cases, and the
                    // exception leaves LoadParam with earlier children already applied; no range
                    // check is made, so any integer becomes an enum value.
                    m_OctaveType = (OCTAVE_TYPE)int.Parse(strValue);
                    break;
                case XML_ANALYSISBLOCKSIZE:
                    // A failed TryParse writes 0 into the field rather than keeping 1024; the
                    // other TryParse fields below behave the same way.
                    int.TryParse(strValue, out m_AnalysisBlockSize);
                    break;
                case XML_WINTYPE:
                    m_WinType = (WIN_TYPE)int.Parse(strValue);
                    break;
                case XML_AVGTYPE:
                    m_AvgType = (AVERAGE_TYPE)int.Parse(strValue);
                    break;
                case XML_STARTFREQ:
                    m_StartFreq = (float)SPWHelper.ReadNumber(strValue);
                    break;
                case XML_ENDFREQ:
                    m_EndFreq = (float)SPWHelper.ReadNumber(strValue);
                    break;
                case OCTAVELOWINDEX:
                    // Both octave indexes fall back to 0 on a bad value, so a malformed
                    // OctaveHighIndex gives a high index of 0 instead of 14.
                    int.TryParse(strValue, out m_OctaveLowIndex);
                    break;
                case OCTAVEHIGHINDEX:
                    int.TryParse(strValue, out m_OctaveHighIndex);
                    break;
                case XML_TRANSTYPE:
                    // Like the enum cases, this int.Parse throws on a malformed value.
                    m_TransType = int.Parse(strValue);
                    break;
                case XML_CHECKTYPE:
                    int.TryParse(strValue, out m_CheckType);
                    break;
                case WEIGHTTYPE:
                    // Goes through a local so the enum field can take the parsed number; on
                    // failure n is 0, so the enum becomes its 0 value.
                    int n = 0;
                    int.TryParse(strValue, out n);
                    m_WeightType = (WEIGHT_TYPE)n;
                    break;
                case STARTPOS:
                    int.TryParse(strValue, out m_StartPos);
                    break;
                case CENTERFREQNUM:
                  int.TryParse(strValue, out m_CenterFreqNum);
                    break;
                case HCINFO:
                    {
                        string strHc = strValue;
                        // The expected format is "re,im;" repeated, each number with a decimal
                        // point. Empty pieces are skipped, so a trailing ';' is fine. A piece
                        // without a comma or with a bad number throws.
                        string[] strHcInfos = strHc.Split(';');
                        List<fcomplex> fcomplexList = new List<fcomplex>();
                        foreach (string strinfo in strHcInfos)
                        {
                            if (!string.IsNullOrEmpty(strinfo))
                            {
                                // Parts after the second are ignored, so "1,2,3" reads as re 1 and
                                // im 2.
                                string[] strInfo = strinfo.Split(',');
                                fcomplex f = new fcomplex();
                                f.re = float.Parse(strInfo[0], CultureInfo.InvariantCulture);
                                f.im = float.Parse(strInfo[1], CultureInfo.InvariantCulture);
                                fcomplexList.Add(f);
                            }
                        }
                        // The array is always replaced with one of exactly the parsed count; an
                        // empty HcInfo gives a zero-length array, not null.
                        m_HcYdata = new fcomplex[fcomplexList.Count];
                        for (int i = 0; i < fcomplexList.Count; i++)
                        {
                            m_HcYdata[i] = fcomplexList[i];
                        }
                    }
                    break;
                default:
                    break;
            }


        }

        #region 参数的读取与保存
        /// <summary>
        /// 保存参数到Xml
        /// </summary>
        /// <param name="node">父节点</param>
        public void SaveParam(XmlElement node)
        {
            // Elements are appended without removing any already under node, so saving twice into
            // one node leaves duplicates, and a later load keeps the last of each.
            XmlElement el = null;
            //基础参数
            {

                el = node.OwnerDocument.CreateElement(XML_BASESOUNDPRESS);
                // Written with the current culture; SetValue reads a decimal comma or point, so a
                // file moved between such locales loads the same values.
                el.InnerText = m_fltBaseSoundPress.ToString();
                node.AppendChild(el);


                el = node.OwnerDocument.CreateElement(XML_HUMIDITY);
                el.InnerText = m_fltHumidity.ToString();
                node.AppendChild(el);


                el = node.OwnerDocument.CreateElement(XML_ENVIROTEMPERATURE);
                el.InnerText = m_fltEnviroTemperature.ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(XML_ENVIROPRESSURE);
                el.InnerText = m_dbEnviroPressure.ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(XML_MICROPHONEPOSITION);
                el.InnerText = m_MicrophonePosition.ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(XML_MICROPHONEDISTANCE);
                el.InnerText = m_MicrophoneDistance.ToString();
                node.AppendChild(el);
                
            }
            //滤波器参数
            {
                el = node.OwnerDocument.CreateElement(XML_OCTAVETYPE);
                // Enums are stored as their integer value, which SetValue casts back.
                el.InnerText = ((int)m_OctaveType).ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(XML_ANALYSISBLOCKSIZE);
                el.InnerText = m_AnalysisBlockSize.ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(XML_WINTYPE);
                el.InnerText = ((int)m_WinType).ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(XML_AVGTYPE);
                el.InnerText = ((int)m_AvgType).ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(XML_STARTFREQ);
                el.InnerText = m_StartFreq.ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(XML_ENDFREQ);
                el.InnerText = m_EndFreq.ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(OCTAVELOWINDEX);
                el.InnerText = m_OctaveLowIndex.ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(OCTAVEHIGHINDEX);
                el.InnerText = m_OctaveHighIndex.ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(XML_TRANSTYPE);
                // TransType is written like the rest, but read back with int.Parse, so a
                // hand-edited bad value makes LoadParam throw.
                el.InnerText = m_TransType.ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(XML_CHECKTYPE);
                el.InnerText = m_CheckType.ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(WEIGHTTYPE);
                // WeightType is written as an integer too; SetValue reads it with TryParse, so a
                // bad value loads as 0.
                el.InnerText = ((int)m_WeightType).ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(STARTPOS);
                el.InnerText = m_StartPos.ToString();
                node.AppendChild(el);

                el = node.OwnerDocument.CreateElement(CENTERFREQNUM);
                el.InnerText = m_CenterFreqNum.ToString();
                node.AppendChild(el);

                //HC信息
                if (m_HcYdata != null)
                {
                    el = node.OwnerDocument.CreateElement(HCINFO);
                    string strHc = "";
                    foreach (fcomplex f in m_HcYdata)
                    {
                        // For example, {re=1.5, im=-2} becomes "1.5,-2;". A decimal comma would
                        // split a number in two, so the numbers are written with a decimal point.
                        strHc += f.re.ToString(CultureInfo.InvariantCulture) + "," + f.im.ToString(CultureInfo.InvariantCulture) + ";";
                    }
                    el.InnerText = strHc.ToString();
                    node.AppendChild(el); 
                }
                
            }
        } 
        #endregion
    }
}
