/*
 * Holds the settings for an FFT spectrum calculation and moves them to and from XML. IsSameParam
 * compares two instances value by value, and Clone makes a copy with its own window settings
 * object. SaveAlgParam writes each value as a child element named by the protected constants.
 * ReadAlgParam sends each child back through SetValue by the same names, so a saved node loads
 * into the same values. The window settings sit in their own nested element, which the WindowParam
 * object reads and writes.
 */
using System; 
using System.Xml;

namespace Algorithm
{
    public class FFTAlgParam
    {
        public float m_expValue; //量纲
        public int m_nSpectrumType;//定义频谱类型

        public AVERAGE_TYPE m_nAverageType;//定义平滑方式

        public int m_nAverageCount;//平均次数
        public int m_nOverlap;//重叠度
        public float m_fltGeZhi;//定义谱线分辨力
        /// <summary>
        /// It is created inline, so a new instance already has a window object that Load, Save,
        /// Clone and IsSameParam can call without a null check.
        /// </summary>
        public WindowParam m_WindowParam = new WindowParam();//窗计算相关(新参数为默认窗；Clone、Load、Save都要用它)

        /// <summary>
        /// This flag is kept as an int, not a bool, and is saved and read back as integer text.
        /// </summary>
        public int m_bZoomFFTAve;//ZoomFFT是否平均后插值
        public float m_ZoomFFTStartFreq;//zoomfft起始频率

        public float m_ZoomFFTEndFreq;//zoomfft终止频率 

        public int m_ZoomFFTZoomInNum;//zoomfft放大倍数

        public const string FFTALGPARAM = "FFTAlgParam";
        protected const string XML_EXPVALUE = "expValue";
        protected const string SPECTRUMTYPE = "SpectrumType";
        protected const string AVERAGETYPE = "AverageType";
        protected const string AVERAGECOUNT = "AverageCount";
        protected const string OVERALAP = "Overlap";
        protected const string GEZHI = "GeZhi";
        protected const string ZOOMFFTSTARTFREQ = "ZoomFFTStartFreq";
        protected const string ZOOMFFTENDFREQ = "ZoomFFTEndFreq";
        protected const string ZOOMFFTZOOMINNUM = "ZoomFFTZoomInNum";
        protected const string ISZOOMFFTAVERAGE = "IsZoomFFTAverage";

        //FFT变换加权形式
        public int m_nFFTWeight;
        protected const string FFTWEIGHT = "FFTWeight";

        /// <summary>
        /// Returns false at the first value that differs. Most values, floats included, are
        /// compared exactly with !=. The line resolution goes through SignalAttri.IsValueEqual
        /// instead, and the window settings through WindowParam.IsSameParam. The param argument
        /// must not be null.
        /// </summary>
        public bool IsSameParam(FFTAlgParam param)
        {
            if (m_nAverageType != param.m_nAverageType
                || m_bZoomFFTAve != param.m_bZoomFFTAve
                || m_expValue != param.m_expValue
                || m_ZoomFFTStartFreq != param.m_ZoomFFTStartFreq
                || m_ZoomFFTEndFreq != param.m_ZoomFFTEndFreq
                || m_nSpectrumType != param.m_nSpectrumType
                || m_ZoomFFTZoomInNum != param.m_ZoomFFTZoomInNum
                || m_nFFTWeight!=param.m_nFFTWeight)
                return false;
            if (m_nAverageCount != param.m_nAverageCount
                  || m_nOverlap != param.m_nOverlap)
                return false;
            if (!SignalAttri.IsValueEqual(m_fltGeZhi, param.m_fltGeZhi))
                return false;
            if (!m_WindowParam.IsSameParam(param.m_WindowParam))
                return false;
            return true;
        }

        public FFTAlgParam Clone()
        {
            // MemberwiseClone copies every field, including the m_WindowParam reference. The next
            // line replaces that reference with the result of WindowParam.Clone, so the copy does
            // not hold the original's window object.
            FFTAlgParam param = (FFTAlgParam)MemberwiseClone();
            param.m_WindowParam = m_WindowParam.Clone();
            return param;
        }

        /// <summary>
        /// Only direct children are visited, and each is matched by element name, so their order
        /// does not matter. Values with no matching child keep their current contents, and children
        /// with unknown names are ignored.
        /// </summary>
        public void ReadAlgParam(XmlNode node)
        {
            XmlNodeList nodes = node.ChildNodes;
            for (int i = 0; i < nodes.Count; i++)
            {
                SetValue(nodes[i], nodes[i].Name, nodes[i].InnerText);
            }
        }

        /// <summary>
        /// 填充algParam
        /// </summary>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            // A local is needed because the enum field cannot be the out target of int.TryParse.
            // Any parsed integer is cast, whether or not AVERAGE_TYPE defines it.
            int AveType = 0;
            switch (strName)
            {
                case XML_EXPVALUE:
                    // On failure, TryParse writes 0 to its out target, so text that does not parse
                    // resets the field instead of keeping the old value. For example,
                    // <AverageCount>abc</AverageCount> sets m_nAverageCount to 0.
                    float.TryParse(strValue, out m_expValue);
                    break;
                case SPECTRUMTYPE:
                    int.TryParse(strValue, out m_nSpectrumType);
                    break;
                case AVERAGETYPE:
                    int.TryParse(strValue, out AveType);
                    m_nAverageType = (AVERAGE_TYPE)AveType;
                    break;
                case AVERAGECOUNT:
                    int.TryParse(strValue, out m_nAverageCount);
                    break;
                case OVERALAP:
                    int.TryParse(strValue, out m_nOverlap);
                    break;
                case GEZHI:
                    float.TryParse(strValue, out m_fltGeZhi);
                    break;
                case "WindowParam":
                    // The element itself is passed, not its text, so WindowParam.Load can read
                    // whatever WindowParam.Save wrote into it.
                    m_WindowParam.Load(node);
                    break;
                case ZOOMFFTSTARTFREQ:
                    float.TryParse(strValue, out m_ZoomFFTStartFreq);
                    break;
                case ZOOMFFTENDFREQ:
                    float.TryParse(strValue, out m_ZoomFFTEndFreq);
                    break;
                case ZOOMFFTZOOMINNUM:
                    int.TryParse(strValue, out m_ZoomFFTZoomInNum);
                    break;
                case ISZOOMFFTAVERAGE:
                    int.TryParse(strValue, out m_bZoomFFTAve);
                    break;
                case FFTWEIGHT:
                    int.TryParse(strValue, out m_nFFTWeight);
                    break;
                default:
                    break;

            }
        }
        /// <summary>
        /// The node must belong to a document, because every child is created through
        /// OwnerDocument. Elements are appended without clearing existing children. If the same
        /// node is saved twice, each name appears twice, and on reading the later one wins because
        /// SetValue overwrites.
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            XmlElement Type = node.OwnerDocument.CreateElement(SPECTRUMTYPE);
            Type.InnerText = m_nSpectrumType.ToString();
            node.AppendChild(Type);

            Type = node.OwnerDocument.CreateElement(XML_EXPVALUE);
            Type.InnerText = m_expValue.ToString();
            node.AppendChild(Type);

            Type = node.OwnerDocument.CreateElement(AVERAGETYPE);
            // The enum is written as its integer value, matching the int parse and cast in
            // SetValue.
            Type.InnerText = ((int)m_nAverageType).ToString();
            node.AppendChild(Type);

            Type = node.OwnerDocument.CreateElement(AVERAGECOUNT);
            Type.InnerText = m_nAverageCount.ToString();
            node.AppendChild(Type);

            Type = node.OwnerDocument.CreateElement(OVERALAP);
            Type.InnerText = m_nOverlap.ToString();
            node.AppendChild(Type);

            Type = node.OwnerDocument.CreateElement(GEZHI);
            Type.InnerText = m_fltGeZhi.ToString();
            node.AppendChild(Type);

            // The name "WindowParam" is a literal both here and in SetValue, and the two must
            // match for a saved node to load back.
            XmlElement WindowParamNode = node.OwnerDocument.CreateElement("WindowParam");
            m_WindowParam.Save(WindowParamNode);
            node.AppendChild(WindowParamNode);

            Type = node.OwnerDocument.CreateElement(ZOOMFFTSTARTFREQ);
            Type.InnerText = m_ZoomFFTStartFreq.ToString();
            node.AppendChild(Type);

            Type = node.OwnerDocument.CreateElement(ZOOMFFTENDFREQ);
            Type.InnerText = m_ZoomFFTEndFreq.ToString();
            node.AppendChild(Type);

            Type = node.OwnerDocument.CreateElement(ZOOMFFTZOOMINNUM);
            Type.InnerText = m_ZoomFFTZoomInNum.ToString();
            node.AppendChild(Type);

            Type = node.OwnerDocument.CreateElement(ISZOOMFFTAVERAGE);
            Type.InnerText = m_bZoomFFTAve.ToString();
            node.AppendChild(Type);

            Type = node.OwnerDocument.CreateElement(FFTWEIGHT);
            Type.InnerText = m_nFFTWeight.ToString();
            node.AppendChild(Type);
        }
    }
}
