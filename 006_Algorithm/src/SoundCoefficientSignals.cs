using System.Xml;

namespace Algorithm
{
    // The result signals of the sound-absorption (transfer-function method) analysis that SoundCoefficientAlgorithm
    // creates and no file of the first commit holds; written from their callers.

    /// <summary>
    /// 吸声系数结果信号的属性：生成它时的分析参数
    /// </summary>
    public class SoundCoefficientAttri : SignalAttri
    {
        public SoundCoefficientParam m_Param = new SoundCoefficientParam();

        public override SignalAttri Clone()
        {
            SoundCoefficientAttri attri = (SoundCoefficientAttri)base.Clone();
            attri.m_Param = m_Param == null ? null : m_Param.Clone();
            return attri;
        }

        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode paramNode = node.SelectSingleNode(SoundCoefficientParam.XML_SOUNDCOEFFIENTPARAM);
            if (paramNode != null)
            {
                m_Param.LoadParam(paramNode);
            }
            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement paramNode = node.OwnerDocument.CreateElement(SoundCoefficientParam.XML_SOUNDCOEFFIENTPARAM);
            m_Param.SaveParam(paramNode);
            node.AppendChild(paramNode);
            base.SaveSignalAttri(node);
        }
    }

    /// <summary>
    /// 吸声系数结果信号(一块：每条谱线一个值)
    /// </summary>
    public abstract class SoundCoefficientSignal : Signal
    {
        protected SoundCoefficientSignal(int signalType, string unit)
        {
            m_SignalAttri = new SoundCoefficientAttri();
            m_Header = new SignalHeader();
            m_SignalAttri.m_SignalType = signalType;
            m_SignalAttri.m_DataUnit = unit;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public SoundCoefficientAttri GetSoundCoefficientAttri()
        {
            return (SoundCoefficientAttri)m_SignalAttri;
        }
    }

    /// <summary>吸声系数 α</summary>
    public class SoundCoefficientA1Signal : SoundCoefficientSignal
    {
        public SoundCoefficientA1Signal() : base((int)SignalType.ST_PsSAlphaAnaAlg, "") { }
    }

    /// <summary>吸声系数 α(二)</summary>
    public class SoundCoefficientA2Signal : SoundCoefficientSignal
    {
        public SoundCoefficientA2Signal() : base((int)SignalType.ST_PsSAlpha2AnaAlg, "") { }
    }

    /// <summary>校准因子 Hc</summary>
    public class SoundCoefficientHcSignal : SoundCoefficientSignal
    {
        public SoundCoefficientHcSignal() : base((int)SignalType.ST_PsHcAnaAlg, "") { }
    }

    /// <summary>声导纳率 Gs</summary>
    public class SoundCoefficientGsSignal : SoundCoefficientSignal
    {
        public SoundCoefficientGsSignal() : base((int)SignalType.ST_PsGsAnaAlg, "") { }
    }

    /// <summary>声阻抗率 Zs</summary>
    public class SoundCoefficientZsSignal : SoundCoefficientSignal
    {
        public SoundCoefficientZsSignal() : base((int)SignalType.ST_PsZsAnaAlg, "Pa·s/m") { }
    }

    /// <summary>
    /// 语言清晰度信号
    /// </summary>
    public class LanguageDefinitionSignal : Signal
    {
        public LanguageDefinitionSignal()
        {
            m_SignalAttri = new SignalAttri();
            m_Header = new SignalHeader();
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_LANGUAGEDEFINITION;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }
    }
}
