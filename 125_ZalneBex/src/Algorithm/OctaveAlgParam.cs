/*
 * Holds the settings of an octave-band analysis and moves them to and from XML. SaveAlgParam
 * writes nineteen child elements under a given element. ReadAlgParam walks the children of a node
 * and hands each name and text to SetValue, which parses them back into the same nineteen fields,
 * so element order does not matter on reading. Clone gives a copy with its own window settings,
 * and IsSameParam compares those same nineteen values, so adding or removing a setting means
 * changing all four methods together. The three dB fields are set by the constructor and copied by
 * Clone, but they take no part in saving, loading or comparing.
 */
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class OctaveAlgParam
    {
        /// <summary>
        /// Defaults apply until ReadAlgParam overwrites them. m_StartPos and m_CenterFreqNum are
        /// not assigned here and stay at the field default of 0.
        /// </summary>
        public OctaveAlgParam()
        {
            // The exponent defaults to 2, but a stored expValue that fails to parse becomes 0, not
            // 2, because float.TryParse always writes 0 to its output on failure.
            m_ExpValue = 2;
            m_AverageType = AVERAGE_TYPE.AVERAGE_MODE_NONE;
            m_Overlap = 0;
            m_IsAverage = false;
            // Each instance creates its own window settings object, and Clone replaces it so that
            // a copy does not share it.
            m_WindowParam = new WindowParam();
            m_OctaveType = OCTAVE_TYPE.TYPE_ONE_OCTAVE;
            m_WeightType = WEIGHT_TYPE.WEIGHT_TYPE_NONE;

            //频率范围
            m_StartFreq = 0;
            m_EndFreq = 0;
            m_OctaveLowIndex = 0;
            m_OctaveHighIndex = 0;

            m_AverageCount = 0; 

            m_nSpectrumType = 1;//FFT
            m_bMaxValue = false;
            m_bTenValue = false;

            m_bDbAmp = false;
            m_dDB = 0;
            // Display text for the dB reference (as in the octave module's default).
            m_strDBRefMeterage = "0.000002";
            m_bFreqValueNotAddWeight = false;

            // Default block size of 1024, persisted under the AnalysisBlockSize element even
            // though the field name is spelled differently.
            m_AnalysisBlcokSize = 1024;
        }

        /// <summary>
        /// 读取节点
        /// </summary>
        /// <param name="node"></param>
        public void ReadAlgParam(XmlNode node)
        {
            // Visits every direct child in document order. A repeated element name is applied
            // twice and the later value wins. Text and comment nodes also pass through SetValue
            // but match no case.
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                // The child node itself is passed along so that SetValue can hand the whole
                // WindowParam element to the window settings, which need more than its InnerText.
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
        }

        /// <summary>
        /// 相应属性的设置
        /// </summary>
        /// <param name="node"></param>
        /// <param name="strName"></param>
        /// <param name="strValue"></param>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            // Dispatches on the element name, and unknown names fall to default and leave fields
            // untouched. Every TryParse writes its out value even when parsing fails, so malformed
            // text resets the field to 0 or false instead of keeping the earlier value; for
            // example, an Overlap text of "50%" leaves m_Overlap at 0.
            switch (strName)
            {
                case XML_AVERAGECOUNT:
                    int.TryParse(strValue, out m_AverageCount);
                    break;
                case XML_EXPVALUE:
                    float.TryParse(strValue, out m_ExpValue);
                    break;
                // Stored as an integer flag. Any non-zero value, such as 2, reads as true, and
                // text that does not parse reads as false.
                case ISAVERAGE:
                    int temp;
                    int.TryParse(strValue, out temp);
                    m_IsAverage = temp != 0;
                    break;
                // The parsed integer is cast to the enum with no range check, so an out-of-range
                // number is kept as an undefined enum value; the weight and average types below
                // work the same way.
                case OCTAVETYPE:
                    int type;
                    int.TryParse(strValue, out type);
                    m_OctaveType = (OCTAVE_TYPE)type;
                    break;
                case WEIGHTTYPE:
                    int weight;
                    int.TryParse(strValue, out weight);
                    m_WeightType = (WEIGHT_TYPE)weight;
                    break;
                case STARTFREQ:
                    float.TryParse(strValue, out m_StartFreq);
                    break;
                case OCTAVELOWINDEX:
                    int.TryParse(strValue, out m_OctaveLowIndex);
                    break;
                case ENDFREQ:
                    float.TryParse(strValue, out m_EndFreq);
                    break;
                case OCTAVEHIGHINDEX:
                    int.TryParse(strValue, out m_OctaveHighIndex);
                    break;
                case STARTPOS:
                    int.TryParse(strValue, out m_StartPos);
                    break;
                case CENTERFREQNUM:
                    int.TryParse(strValue, out m_CenterFreqNum);
                    break;
                case AVERAGETYPE:
                    int atype;
                    int.TryParse(strValue, out atype);
                    m_AverageType = (AVERAGE_TYPE)atype;
                    break;
                case OVERLAP:
                    int.TryParse(strValue, out m_Overlap);
                    break;
                // This literal element name must match the one SaveAlgParam creates for the window
                // settings.
                case "WindowParam":
                    m_WindowParam.Load(node);
                    break;
                case SPECTRUMTYPE:
                    int.TryParse(strValue, out m_nSpectrumType);
                    break;
                // Boolean flags use bool.TryParse, which accepts the "True"/"False" text that
                // SaveAlgParam writes, in any letter case, but not 1 or 0.
                case MAXVALUE:
                    bool.TryParse(strValue, out m_bMaxValue);
                    break;
                case TENVALUE:
                    bool.TryParse(strValue, out m_bTenValue);
                    break;
                case FREQVALUENOTADDWEIGHT:
                    bool.TryParse(strValue, out m_bFreqValueNotAddWeight);
                    break;
                case XML_ANALYSISBLOCKSIZE:
                    int.TryParse(strValue, out m_AnalysisBlcokSize);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 增加节点
        /// </summary>
        /// <param name="node"></param>
        public void SaveAlgParam(XmlElement node)
        {
            // The node must already belong to a document, since every child is created through its
            // OwnerDocument. Children are appended after any existing ones, so calling this twice
            // on one node writes every element twice.
            XmlElement element = node.OwnerDocument.CreateElement(OCTAVETYPE);
            element.InnerText = ((int)m_OctaveType).ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(WEIGHTTYPE);
            element.InnerText = ((int)m_WeightType).ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_EXPVALUE);
            // Float values are formatted here and parsed in SetValue with the current culture on
            // both sides.
            element.InnerText = m_ExpValue.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(ISAVERAGE);
            // Written as 1 or 0 to match the integer parse in SetValue, unlike the other flags,
            // which are written as True/False text.
            element.InnerText = (m_IsAverage ? 1 : 0).ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(STARTFREQ);
            element.InnerText = m_StartFreq.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(OCTAVELOWINDEX);
            element.InnerText = m_OctaveLowIndex.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(ENDFREQ);
            element.InnerText = m_EndFreq.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(OCTAVEHIGHINDEX);
            element.InnerText = m_OctaveHighIndex.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(STARTPOS);
            element.InnerText = m_StartPos.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(CENTERFREQNUM);
            element.InnerText = m_CenterFreqNum.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(AVERAGETYPE);
            element.InnerText = ((int)m_AverageType).ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(OVERLAP);
            element.InnerText = m_Overlap.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_AVERAGECOUNT);
            element.InnerText = m_AverageCount.ToString();
            node.AppendChild(element);


            // The window element is filled by WindowParam.Save before being appended, so its
            // settings sit one level below this node.
            element = node.OwnerDocument.CreateElement("WindowParam");
            m_WindowParam.Save(element);
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(SPECTRUMTYPE);
            element.InnerText = m_nSpectrumType.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(MAXVALUE);
            element.InnerText = m_bMaxValue.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(TENVALUE);
            element.InnerText = m_bTenValue.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(FREQVALUENOTADDWEIGHT);
            element.InnerText = m_bFreqValueNotAddWeight.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_ANALYSISBLOCKSIZE);
            element.InnerText = m_AnalysisBlcokSize.ToString();
            node.AppendChild(element);
        }

        #region 方法区

        /// <summary>
        /// 复制算法参数
        /// </summary>
        /// <returns>克隆后的参数</returns>
        public OctaveAlgParam Clone()
        {
            // MemberwiseClone copies every value field and the string reference; the window
            // settings are the one member replaced with a separate copy.
            OctaveAlgParam param = (OctaveAlgParam)MemberwiseClone();

            // Without this line, the clone and the original would hold the same WindowParam
            // instance, and a change made through either one would show in both.
            param.m_WindowParam = m_WindowParam.Clone();

            return param;
        }

        /// <summary>
        /// 判断两个算法参数是否一致
        /// </summary>
        /// <param name="param">要比较的算法参数</param>
        /// <returns>是否一致</returns>
        public bool IsSameParam(OctaveAlgParam param)
        {
            // Float settings are compared through SignalAttri.IsValueEqual, the window settings
            // through WindowParam.IsSameParam, and the rest with direct equality. A null param
            // throws NullReferenceException on the first field access.
            if (!SignalAttri.IsValueEqual(param.m_ExpValue, m_ExpValue)
                || param.m_IsAverage != m_IsAverage
                || param.m_OctaveType != m_OctaveType
                || param.m_WeightType != m_WeightType
                || !SignalAttri.IsValueEqual(param.m_StartFreq, m_StartFreq)
                || param.m_OctaveLowIndex != m_OctaveLowIndex
                || !SignalAttri.IsValueEqual(param.m_EndFreq, m_EndFreq)
                || param.m_OctaveHighIndex != m_OctaveHighIndex
                || param.m_StartPos != m_StartPos
                || param.m_CenterFreqNum != m_CenterFreqNum
                || param.m_AverageType != m_AverageType
                || param.m_Overlap != m_Overlap
                || param.m_AverageCount != m_AverageCount
                || !param.m_WindowParam.IsSameParam(m_WindowParam)
                || m_nSpectrumType != param.m_nSpectrumType
                || m_bMaxValue != param.m_bMaxValue
                || m_bTenValue != param.m_bTenValue
                || m_bFreqValueNotAddWeight != param.m_bFreqValueNotAddWeight
                || m_AnalysisBlcokSize != param.m_AnalysisBlcokSize)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region 成员变量
        public float m_ExpValue;    //力度指数
        public bool m_IsAverage;    //是否进行平均
        /// <summary>
        /// Saved as the enum's integer text, for example "1" for a member whose value is 1, and
        /// read back through the unchecked cast in SetValue.
        /// </summary>
        public OCTAVE_TYPE m_OctaveType;
        public WEIGHT_TYPE m_WeightType;

        public float m_StartFreq; //起始频率
        public int m_OctaveLowIndex; //计算开始的低频段
        public float m_EndFreq; //截止频率   
        public int m_OctaveHighIndex; //计算结束的高频段

        public int m_StartPos;  //总频率段中，计算开始的位置
        public int m_CenterFreqNum; //中心频率段的数目
        public AVERAGE_TYPE m_AverageType; //平均类型
        public int m_Overlap;  //重叠率
        public WindowParam m_WindowParam;//窗函数参数
        public int m_AverageCount;  //平均次数

        public int m_nSpectrumType; //自功率谱算法类型
        public bool m_bMaxValue;    //保持最大值
        public bool m_bTenValue;    //10振级

        public bool m_bDbAmp;       //dB幅值
        public double m_dDB;    //dB参考值
        public string m_strDBRefMeterage; //dB参考标准
        public bool m_bFreqValueNotAddWeight; //频率值不加权

        public int m_AnalysisBlcokSize; //分析块大小

        #endregion

        public const string OCTAVEALGPARAM = "OctaveAlgParam";

        /// <summary>
        /// 力度指数
        /// </summary>
        protected const string XML_EXPVALUE = "expValue";
        /// <summary>
        /// 每倍频程
        /// </summary>
        protected const string OCTAVETYPE = "OctaveType";
        /// <summary>
        /// 频率计权类型
        /// </summary>
        protected const string WEIGHTTYPE = "WeightType";
        /// <summary>
        /// 频率起始
        /// </summary>
        protected const string STARTFREQ = "StartFreq";
        /// <summary>
        /// 频域计算低段点
        /// </summary>
        protected const string OCTAVELOWINDEX = "OctaveLowIndex";
        /// <summary>
        /// 频率截止
        /// </summary>
        protected const string ENDFREQ = "EndFreq";
        /// <summary>
        /// 频率计算高段点
        /// </summary>
        protected const string OCTAVEHIGHINDEX = "OctaveHighIndex";

        /// <summary>
        /// 中心频率开始的位置
        /// </summary>
        protected const string STARTPOS = "StartPos";
        /// <summary>
        /// 中心频率的数目
        /// </summary>
        protected const string CENTERFREQNUM = "CenterFreqNum";
        /// <summary>
        /// 平均类型
        /// </summary>
        protected const string AVERAGETYPE = "AverageType";
        /// <summary>
        /// 加权重叠率
        /// </summary>
        protected const string OVERLAP = "Overlap";
        /// <summary>
        /// 是否进行平均
        /// </summary>
        protected const string ISAVERAGE = "bAverage";
        /// <summary>
        /// 平均次数
        /// </summary>
        protected const string XML_AVERAGECOUNT = "AverageCount";
        /// <summary>
        /// 频谱算法类型
        /// </summary>
        protected const string SPECTRUMTYPE = "SpectrumType";
        /// <summary>
        /// 保持最大值
        /// </summary>
        protected const string MAXVALUE = "MaxValue";
        /// <summary>
        /// 10振级
        /// </summary>
        protected const string TENVALUE = "TenValue";
        /// <summary>
        /// 频率值不加权
        /// </summary>
        protected const string FREQVALUENOTADDWEIGHT = "FreqValueNotAddWeight";

        /// <summary>
        /// 定义XML配置文件节点：分析块大小
        /// </summary>
        protected const string XML_ANALYSISBLOCKSIZE = "AnalysisBlockSize";

    }
}
