/*
 * Holds every setting of the octave analysis and moves it between memory and XML. A new instance
 * starts from SetDefaultValue. Clone copies every field into a fresh instance and IsSameParam
 * compares the same fields. SaveAlgParam and ReadAlgParam write and read one child element per
 * field under a parent element the caller supplies. Numbers are written as text in the current
 * culture and read back with either decimal separator, so a saved file reloads under another
 * locale. The fields are public and OctaveAlgorithm sets them directly; it also rewrites the start
 * position, band count and frequency range whenever it recomputes the band layout.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Algorithm
{
    //EXP值类型
    public enum EXPVALUE_TYPE
    {
        /// <summary>
        /// Valid members are single bits (1 and 2), so they do not overlap as flags; -1 marks an
        /// invalid value.
        /// </summary>
        EXPVALUEERROR        = -1,            //无效Exp值类型
        ADMINEXPVALUE        =  0x01 << 0,    //设置Exp值类型
        NONEEXPVALUE         =  0x01 << 1,    //无Exp值类型
    };
    //倍频程参数
    public class OctaveAlgParam:ICDHAlgParam
    {
        /// <summary>
        /// FFT length in samples, 8192 by default. The bin step used for band summing is the sample
        /// rate divided by this value. OctaveAlgorithm ignores manual changes to it while its
        /// source delivers ready-made blocks.
        /// </summary>
        public int m_AnalysisBlcokSize;//分析快大小
        public OCTAVE_TYPE m_OctaveType;//倍频程类型
        public WEIGHT_TYPE m_WeightType;//倍频权重类型
        /// <summary>
        /// Passed by ref into the band calculation together with the low index, so that call can
        /// adjust both. SetDefaultValue sets neither index, so both start at 0.
        /// </summary>
        public int m_OctaveHighIndex;  //高截频索引
        public int m_OctaveLowIndex;  //低截频索引 
        /// <summary>
        /// This field and the next three (band count, start frequency, end frequency) are outputs
        /// of Octave.GetOctaveFreqNumAndStartPos. They are rewritten each time OctaveAlgorithm
        /// recomputes the band layout, so values loaded from XML hold only until then.
        /// </summary>
        public int m_StartPos;  //起始位置
        public int m_CenterFreqNum;  //中心频率数目
        public float m_StartFreq;  //起始频率
        public float m_EndFreq;//截止频率
        /// <summary>
        /// Selects the averaged FFT path. When true, m_Overlap and m_AverageCount take effect. When
        /// false, blocks are taken without overlap.
        /// </summary>
        public bool m_IsAverage;//无平均类型		        
        /// <summary>
        /// 0 means every averaged block is saved at its own index. A positive value saves only when
        /// the running average reaches this count, at the block index divided by it: index 7 with a
        /// count of 4 goes to slot 1.
        /// </summary>
        public int m_AverageCount = 0;	//平均次数,手动设置平均次数参数，它表示每m_AverageCount块数据产生一个新的倍频程数据，m_AverageCount必须为1-Max
        /// <summary>
        /// Handed to ComplexAverage.SetExpValue on every PrepareAlgModule call, whether or not
        /// averaging is on.
        /// </summary>
        public float m_ExpValue = 0.125f;
        public AVERAGE_TYPE m_AverageType;//平均类型		        
        public WindowParam m_WindowParam;//成员变量	窗口类型参数	
        /// <summary>
        /// Used only on the averaging path. Without averaging, the block splitter is configured
        /// with zero overlap.
        /// </summary>
        public int m_Overlap;  //重叠比例
        /// <summary>
        /// Passed as the first argument of Spectrum.CalSpectrum for every block.
        /// </summary>
        public int m_nSpectrumType;//频谱类型
        /// <summary>
        /// Together with m_bTenValue, this decides whether DealAndSaveData keeps a per-block
        /// history and writes the statistics file. Each of the two flags also creates or removes
        /// its own statistics signal.
        /// </summary>
        public bool m_bMaxValue = false;//求最大值
        public bool m_bTenValue = false;//求10十统计值
        /// <summary>
        /// When true, the max and L10 statistics are written as 20·log10(value / m_dDB) and their
        /// signals get the unit dB.
        /// </summary>
        public bool m_bDbAmp = false;//DB修正值
        /// <summary>
        /// Stored, compared and persisted as text. It is set independently of m_dDB, and neither
        /// value is derived from the other.
        /// </summary>
        public String m_strDBRefMeterage;//DB参考量
        /// <summary>
        /// Reference for the dB conversion. With the default 0.000002, a value of 0.02 gives
        /// 20·log10(10000) = 80 dB.
        /// </summary>
        public double m_dDB = 0.000002;	//DB真实物理量
        /// <summary>
        /// Passed as the last argument of Octave.GetOctaveDataFromFFT for each block.
        /// </summary>
        public bool m_bFreqValueNotAddWeight = false;//频率值
        /// <summary>
        /// Unlike the other fields, this one and the flag below keep the m_ prefix in their XML
        /// element names.
        /// </summary>
        public int m_ManualAverageCount;//手动设置平均次数
        public bool m_bManualAverageCount;//手动设置平均次数参数
        /// <summary>
        /// Every new instance, including the one Clone starts from, begins with SetDefaultValue's
        /// values.
        /// </summary>
        public OctaveAlgParam()
        {
            SetDefaultValue();
        }
        /// <summary>
        /// 参数是否相同
        /// </summary>
        public bool IsSameParam(OctaveAlgParam param)
        {
            // Compares all 24 fields, and floats and doubles must match exactly. The window
            // settings go through WindowParam.IsSameParam, except when this side's window is null,
            // in which case the other side must be null too. A null argument gives false.
            return param != null
                && m_AnalysisBlcokSize == param.m_AnalysisBlcokSize
                && m_OctaveType == param.m_OctaveType
                && m_WeightType == param.m_WeightType
                && m_OctaveHighIndex == param.m_OctaveHighIndex
                && m_OctaveLowIndex == param.m_OctaveLowIndex
                && m_StartPos == param.m_StartPos
                && m_CenterFreqNum == param.m_CenterFreqNum
                && m_StartFreq == param.m_StartFreq
                && m_EndFreq == param.m_EndFreq
                && m_IsAverage == param.m_IsAverage
                && m_AverageCount == param.m_AverageCount
                && m_ExpValue == param.m_ExpValue
                && m_AverageType == param.m_AverageType
                && (m_WindowParam == null ? param.m_WindowParam == null : m_WindowParam.IsSameParam(param.m_WindowParam))
                && m_Overlap == param.m_Overlap
                && m_nSpectrumType == param.m_nSpectrumType
                && m_bMaxValue == param.m_bMaxValue
                && m_bTenValue == param.m_bTenValue
                && m_bDbAmp == param.m_bDbAmp
                && m_strDBRefMeterage == param.m_strDBRefMeterage
                && m_dDB == param.m_dDB
                && m_bFreqValueNotAddWeight == param.m_bFreqValueNotAddWeight
                && m_ManualAverageCount == param.m_ManualAverageCount
                && m_bManualAverageCount == param.m_bManualAverageCount;
        }

        /// <summary>
        /// Every field is copied into a new instance. m_WindowParam is copied as a reference, so
        /// the clone and the source share one WindowParam object, and a change to its window type
        /// is seen through both.
        /// </summary>
        public OctaveAlgParam Clone()
        {
            // The fresh instance runs SetDefaultValue first, but every field is overwritten below,
            // so no default survives into the clone.
            OctaveAlgParam m_Temp = new OctaveAlgParam();
            m_Temp.m_AnalysisBlcokSize = m_AnalysisBlcokSize;
            m_Temp.m_OctaveType = m_OctaveType;
            m_Temp.m_WeightType = m_WeightType;
            m_Temp.m_OctaveHighIndex = m_OctaveHighIndex;
            m_Temp.m_OctaveLowIndex = m_OctaveLowIndex;
            m_Temp.m_StartPos = m_StartPos;
            m_Temp.m_CenterFreqNum = m_CenterFreqNum;
            m_Temp.m_StartFreq = m_StartFreq;
            m_Temp.m_EndFreq = m_EndFreq;
            m_Temp.m_IsAverage = m_IsAverage;
            m_Temp.m_AverageCount = m_AverageCount;
            m_Temp.m_ExpValue = m_ExpValue;
            m_Temp.m_AverageType = m_AverageType;
            m_Temp.m_WindowParam = m_WindowParam;
            m_Temp.m_Overlap = m_Overlap;
            m_Temp.m_nSpectrumType = m_nSpectrumType;
            m_Temp.m_bMaxValue = m_bMaxValue;
            m_Temp.m_bTenValue = m_bTenValue;
            m_Temp.m_bDbAmp = m_bDbAmp;
            m_Temp.m_dDB = m_dDB;
            m_Temp.m_strDBRefMeterage = m_strDBRefMeterage;
            m_Temp.m_bFreqValueNotAddWeight = m_bFreqValueNotAddWeight;
            m_Temp.m_ManualAverageCount = m_ManualAverageCount;
            m_Temp.m_bManualAverageCount = m_bManualAverageCount;
            return m_Temp;
        }

        /// <summary>
        /// Sets defaults for most fields. The high and low band indices, m_AverageCount and
        /// m_bTenValue are not touched here and keep their initializers or zero. The window is
        /// replaced by a new WindowParam set to Hanning.
        /// </summary>
        void SetDefaultValue()
        {
            m_AnalysisBlcokSize = 8192;//分析快大小
            m_OctaveType = OCTAVE_TYPE.TYPE_ONE_OCTAVE;//倍频程类型
            m_WeightType = WEIGHT_TYPE.WEIGHT_TYPE_NONE;//倍频权重类型
            m_StartPos = 5;  //起始位置
            m_CenterFreqNum = 30;  //中心频率数目
            m_StartFreq = 2.82f;  //起始频率
            m_EndFreq = 16000f;//截止频率
            m_IsAverage = false;//无平均类型		        
            m_ExpValue = 0.125f;
            // This value reaches ComplexAverage.SetAttribute only when averaging is switched on.
            m_AverageType = AVERAGE_TYPE.AVERAGEERROR;//平均类型		        
            m_WindowParam = new WindowParam();//成员变量	窗口类型参数	
            m_WindowParam.m_nWinType = Algorithm.WIN_TYPE.WIN_TYPE_HANNING;
            m_Overlap = 50;  //重叠比例
            m_nSpectrumType = 1;//频谱类型
            m_bMaxValue = false;//求最大值
            m_bDbAmp = false;//DB修正值
            m_dDB = 0.000002;	//DB真实物理量
            m_bFreqValueNotAddWeight = false;//频率值
            // Same number as the m_dDB default, but kept as text and not parsed into m_dDB.
            m_strDBRefMeterage = "0.000002";//DB参考量
            this.m_ManualAverageCount = 0;
            this.m_bManualAverageCount = false;
        }

        #region 记录恢复参数算子内容
        /// <summary>
        /// Reads values by element name, so element order does not matter and unknown elements are
        /// ignored. A bad number makes Convert or ReadNumber throw.
        /// </summary>
        public void ReadAlgParam(System.Xml.XmlNode node)
        {
            // Elements that are absent leave the current value, which for a fresh instance is the
            // constructor default.
            for (int i = 0; i < node.ChildNodes.Count; ++i)
            {
                string strName = node.ChildNodes[i].Name;
                string strValue = node.ChildNodes[i].InnerText;
                switch (strName)
                {
                    case "AnalysisBlcokSize"://分析快大小
                        m_AnalysisBlcokSize = Convert.ToInt32(strValue);
                        break;
                    case "OctaveType"://倍频程类型
                        // The integer is cast to the enum without a range check, so an unknown
                        // number is kept as it is. The same holds for the other enum fields.
                        m_OctaveType = (OCTAVE_TYPE)Convert.ToInt32(strValue);
                        break;
                    case "WeightType"://倍频权重类型
                        m_WeightType = (WEIGHT_TYPE)Convert.ToInt32(strValue);
                        break;
                    case "OctaveHighIndex"://高截频索引
                        m_OctaveHighIndex = Convert.ToInt32(strValue);
                        break;
                    case "OctaveLowIndex"://低截频索引
                        m_OctaveLowIndex = Convert.ToInt32(strValue);
                        break;
                    case "StartPos"://起始位置
                        m_StartPos = Convert.ToInt32(strValue);
                        break;
                    case "CenterFreqNum"://中心频率数目
                        m_CenterFreqNum = Convert.ToInt32(strValue);
                        break;
                    case "StartFreq"://起始频率
                        m_StartFreq = (float)ReadNumber(strValue);
                        break;
                    case "EndFreq"://截止频率
                        m_EndFreq = (float)ReadNumber(strValue);
                        break;
                    case "IsAverage"://无平均类型
                        // Convert.ToBoolean accepts True or False in any letter case, which
                        // matches what Convert.ToString writes for a bool.
                        m_IsAverage = Convert.ToBoolean(strValue);
                        break;
                    case "ExpValue":
                        m_ExpValue = (float)ReadNumber(strValue);
                        break;
                    case "AverageType"://平均类型
                        m_AverageType = (AVERAGE_TYPE)Convert.ToInt32(strValue);
                        break;
                    case "WindowParam"://成员变量
                        // A new WindowParam is created before loading, so a WindowParam shared
                        // with an earlier clone is left unchanged. The child element itself, not
                        // its text, is passed to Load.
                        m_WindowParam = new WindowParam();
                        m_WindowParam.Load(node.ChildNodes[i]);
                        break;
                    case "Overlap"://重叠比例
                        m_Overlap = Convert.ToInt32(strValue);
                        break;
                    case "nSpectrumType"://频谱类型
                        m_nSpectrumType = Convert.ToInt32(strValue);
                        break;
                    case "bMaxValue":
                        m_bMaxValue = Convert.ToBoolean(strValue);
                        break;
                    case "bTenValue":
                        m_bTenValue = Convert.ToBoolean(strValue);
                        break;
                    case "bDbAmp":
                        m_bDbAmp = Convert.ToBoolean(strValue);
                        break;
                    case "strDBRefMeterage":
                        m_strDBRefMeterage = strValue;
                        break;
                    case "dDB":
                        m_dDB = ReadNumber(strValue);
                        break;
                    case "bFreqValueNotAddWeight":
                        m_bFreqValueNotAddWeight = Convert.ToBoolean(strValue);
                        break;
                    // Element names with the m_ prefix match the ones SaveAlgParam writes for
                    // these two fields.
                    case "m_ManualAverageCount":
                        this.m_ManualAverageCount = Convert.ToInt32(strValue);
                        break;
                    case "m_bManualAverageCount":
                        this.m_bManualAverageCount = Convert.ToBoolean(strValue);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// SaveAlgParam writes numbers with the saving machine's culture, so they are read with the
        /// current culture or else with a decimal comma or point: a file moved between such locales
        /// reads the same values.
        /// </summary>
        private static double ReadNumber(string strValue)
        {
            double value;
            if (double.TryParse(strValue, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                return value;
            // Example: under a decimal-comma culture, "0.125" fails the first parse because '.' is
            // a group separator that NumberStyles.Float does not allow; the fallback then reads it
            // as 0.125. A value such as "2E-06" parses on either path because Float allows an
            // exponent.
            return double.Parse(strValue.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
        public void SaveAlgParam(XmlElement node)
        {
            XmlElement xmlNodeChild;
            // Walks the values 1 to 28 of AlgParamSaveSequence, so element order follows that
            // enum's numbering, and a value without a case below writes nothing. The parent must
            // belong to a document, because every child is created through its OwnerDocument.
            for (int i = 1; i <= 28; i++)
            {
                switch ((AlgParamSaveSequence)i)
                {
                    case AlgParamSaveSequence.AnalysisBlcokSize:
                        xmlNodeChild = node.OwnerDocument.CreateElement("AnalysisBlcokSize");
                        xmlNodeChild.InnerText = Convert.ToString(m_AnalysisBlcokSize);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.OctaveType:
                        xmlNodeChild = node.OwnerDocument.CreateElement("OctaveType");
                        // Enums are written as their integer value, which ReadAlgParam casts back.
                        xmlNodeChild.InnerText = Convert.ToString((int)m_OctaveType);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.WeightType:
                        xmlNodeChild = node.OwnerDocument.CreateElement("WeightType");
                        xmlNodeChild.InnerText = Convert.ToString((int)m_WeightType);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.OctaveHighIndex:
                        xmlNodeChild = node.OwnerDocument.CreateElement("OctaveHighIndex");
                        xmlNodeChild.InnerText = Convert.ToString(m_OctaveHighIndex);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.OctaveLowIndex:
                        xmlNodeChild = node.OwnerDocument.CreateElement("OctaveLowIndex");
                        xmlNodeChild.InnerText = Convert.ToString(m_OctaveLowIndex);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.StartPos:
                        xmlNodeChild = node.OwnerDocument.CreateElement("StartPos");
                        xmlNodeChild.InnerText = Convert.ToString(m_StartPos);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.CenterFreqNum:
                        xmlNodeChild = node.OwnerDocument.CreateElement("CenterFreqNum");
                        xmlNodeChild.InnerText = Convert.ToString(m_CenterFreqNum);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.StartFreq:
                        xmlNodeChild = node.OwnerDocument.CreateElement("StartFreq");
                        // Convert.ToString uses the current culture, so a decimal comma can appear
                        // in the saved file. ReadAlgParam reads it with either decimal separator.
                        xmlNodeChild.InnerText = Convert.ToString(m_StartFreq);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.EndFreq:
                        xmlNodeChild = node.OwnerDocument.CreateElement("EndFreq");
                        xmlNodeChild.InnerText = Convert.ToString(m_EndFreq);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.IsAverage:
                        xmlNodeChild = node.OwnerDocument.CreateElement("IsAverage");
                        xmlNodeChild.InnerText = Convert.ToString(m_IsAverage);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.ExpValue:
                        xmlNodeChild = node.OwnerDocument.CreateElement("ExpValue");
                        xmlNodeChild.InnerText = Convert.ToString(m_ExpValue);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.AverageType:
                        xmlNodeChild = node.OwnerDocument.CreateElement("AverageType");
                        xmlNodeChild.InnerText = Convert.ToString((int)m_AverageType);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.WindowParam:
                        xmlNodeChild = node.OwnerDocument.CreateElement("WindowParam");
                        // WindowParam writes its own children into this element. m_WindowParam
                        // must be non-null at this point.
                        m_WindowParam.Save(xmlNodeChild);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.Overlap:
                        xmlNodeChild = node.OwnerDocument.CreateElement("Overlap");
                        xmlNodeChild.InnerText = Convert.ToString(m_Overlap);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.nSpectrumType:
                        xmlNodeChild = node.OwnerDocument.CreateElement("nSpectrumType");
                        xmlNodeChild.InnerText = Convert.ToString(m_nSpectrumType);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.bMaxValue:
                        xmlNodeChild = node.OwnerDocument.CreateElement("bMaxValue");
                        xmlNodeChild.InnerText = Convert.ToString(m_bMaxValue);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.bTenValue:
                        xmlNodeChild = node.OwnerDocument.CreateElement("bTenValue");
                        xmlNodeChild.InnerText = Convert.ToString(m_bTenValue);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.bDbAmp:
                        xmlNodeChild = node.OwnerDocument.CreateElement("bDbAmp");
                        xmlNodeChild.InnerText = Convert.ToString(m_bDbAmp);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.dDB:
                        xmlNodeChild = node.OwnerDocument.CreateElement("dDB");
                        xmlNodeChild.InnerText = Convert.ToString(m_dDB);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.strDBRefMeterage:
                        xmlNodeChild = node.OwnerDocument.CreateElement("strDBRefMeterage");
                        xmlNodeChild.InnerText = Convert.ToString(m_strDBRefMeterage);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case AlgParamSaveSequence.bFreqValueNotAddWeight:
                        xmlNodeChild = node.OwnerDocument.CreateElement("bFreqValueNotAddWeight");
                        xmlNodeChild.InnerText = Convert.ToString(m_bFreqValueNotAddWeight);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case Algorithm.AlgParamSaveSequence.m_ManualAverageCount:
                        xmlNodeChild = node.OwnerDocument.CreateElement("m_ManualAverageCount");
                        xmlNodeChild.InnerText = Convert.ToString(this.m_ManualAverageCount);
                        node.AppendChild(xmlNodeChild);
                        break;
                    case Algorithm.AlgParamSaveSequence.m_bManualAverageCount:
                        xmlNodeChild = node.OwnerDocument.CreateElement("m_bManualAverageCount");
                        xmlNodeChild.InnerText = Convert.ToString(this.m_bManualAverageCount);
                        node.AppendChild(xmlNodeChild);
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
    }
}
