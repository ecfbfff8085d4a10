using System.Xml;

namespace Algorithm
{
    // The acoustics signals that the algorithms of this part create and no file of the first commit holds;
    // written from what their callers do with them. Numbers no file records are marked "chosen".

    /// <summary>
    /// 声学倍频程信号(声压、声强的频谱)
    /// </summary>
    public class SoundOctaveSignal : OctaveSignal
    {
        public SoundOctaveSignal()
        {
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_OCTAVE_SOUND;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }
    }

    /// <summary>
    /// 总声统计信号的文件头
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public class SoundTotalStatHeader : SignalHeader
    {
    }

    /// <summary>
    /// 声功率倍频程与F判定信号的属性：数据类型(m_nDataType)随属性一起保存
    /// </summary>
    public class SoundDataTypeAttri : OctaveAttri
    {
        public const string XML_DATATYPE = "DataType";
        public int m_nDataType;

        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode tempNode = node.SelectSingleNode(XML_DATATYPE);
            if (tempNode != null)
            {
                int.TryParse(tempNode.InnerText, out m_nDataType);
            }
            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement tempNode = node.OwnerDocument.CreateElement(XML_DATATYPE);
            tempNode.InnerText = m_nDataType.ToString();
            node.AppendChild(tempNode);
            base.SaveSignalAttri(node);
        }
    }

    /// <summary>
    /// 声功率倍频程信号的数据类型(SPPrecisionAlgoImpl: 0 声功率, 1 气象修正声功率, 2 表面平均声压级, 6 分面)；
    /// AverageSp 和 BackgroundNoise 的编号无处记载，为选定值
    /// </summary>
    public enum SoundPowerOctDataType
    {
        RadiationSp = 0,
        Lw = RadiationSp,
        SurfaceSp = 2,
        AverageSp = 3,
        BackgroundNoise = 4,
    }

    /// <summary>
    /// 声强法声功率的现场指示量(ISO 9614-1 的 F1..F4 为 0..3: Fpi 即 F2, F+/- 即 F3)；Lwi 起为各面的分扫描，编号为选定值
    /// </summary>
    public enum SoundPowerJudgeDataType
    {
        Fpi = 1,
        Ff = 2,
        Lwi = 4,
    }

    /// <summary>
    /// 声功率倍频程信号
    /// </summary>
    public class SoundPowerOctSignal : OctaveSignal
    {
        public SoundPowerOctSignal()
        {
            SoundDataTypeAttri attri = new SoundDataTypeAttri();
            attri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_SOUNDPOWER_OCT;
            attri.m_IsInside = false;
            attri.m_IsStoreData = true;
            m_SignalAttri = attri;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }

        public void SetSoundPowerOctaveDataType(int dataType)
        {
            ((SoundDataTypeAttri)m_SignalAttri).m_nDataType = dataType;
        }

        public void SetSoundPowerOctaveDataType(SoundPowerOctDataType dataType)
        {
            SetSoundPowerOctaveDataType((int)dataType);
        }

        public int GetSoundPowerOctaveDataType()
        {
            return ((SoundDataTypeAttri)m_SignalAttri).m_nDataType;
        }
    }

    /// <summary>
    /// 背景噪声修正值K1信号
    /// </summary>
    public class SoundPowerBayawpSignal : OctaveSignal
    {
        public SoundPowerBayawpSignal()
        {
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_BACKGROUND_BAYAWP;
            m_SignalAttri.m_DataUnit = "dB";
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }
    }

    /// <summary>
    /// 声功率F判定指示量信号
    /// </summary>
    public class SoundPowerFJudgeSignal : OctaveSignal
    {
        public SoundPowerFJudgeSignal()
        {
            SoundDataTypeAttri attri = new SoundDataTypeAttri();
            attri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_SOUNDPOWER_F;
            attri.m_IsInside = false;
            attri.m_IsStoreData = true;
            m_SignalAttri = attri;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
        }

        public void SetSoundPowerJudgeDataType(int dataType)
        {
            ((SoundDataTypeAttri)m_SignalAttri).m_nDataType = dataType;
        }

        public void SetSoundPowerJudgeDataType(SoundPowerJudgeDataType dataType)
        {
            SetSoundPowerJudgeDataType((int)dataType);
        }

        public int GetSoundPowerJudgeDataType()
        {
            return ((SoundDataTypeAttri)m_SignalAttri).m_nDataType;
        }
    }

    /// <summary>
    /// 声品质评价统计量的属性：m_nDataType 为它在 SEAlgorithm 统计量数组中的位置(AIFunctionType)
    /// </summary>
    public class SEStatAttri : SignalAttri
    {
        public const string XML_DATATYPE = "DataType";
        public int m_nDataType;

        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode tempNode = node.SelectSingleNode(XML_DATATYPE);
            if (tempNode != null)
            {
                int.TryParse(tempNode.InnerText, out m_nDataType);
            }
            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement tempNode = node.OwnerDocument.CreateElement(XML_DATATYPE);
            tempNode.InnerText = m_nDataType.ToString();
            node.AppendChild(tempNode);
            base.SaveSignalAttri(node);
        }
    }

    /// <summary>
    /// 统计声级的属性：m_nDataType 为它在 SEAlgorithm 统计量数组中的位置(AISQFunction)，m_offset 为它在共用文件一条记录中的位置
    /// </summary>
    public class SQAttri : SEStatAttri
    {
        public const string XML_OFFSET = "Offset";
        public int m_offset;

        public override void LoadSignalAttri(XmlNode node)
        {
            XmlNode tempNode = node.SelectSingleNode(XML_OFFSET);
            if (tempNode != null)
            {
                int.TryParse(tempNode.InnerText, out m_offset);
            }
            base.LoadSignalAttri(node);
        }

        public override void SaveSignalAttri(XmlElement node)
        {
            XmlElement tempNode = node.OwnerDocument.CreateElement(XML_OFFSET);
            tempNode.InnerText = m_offset.ToString();
            node.AppendChild(tempNode);
            base.SaveSignalAttri(node);
        }
    }

    /// <summary>
    /// 声品质评价统计量信号(响度、尖锐度、LAeq ...)
    /// </summary>
    public class SEStatSignal : Signal
    {
        public SEStatSignal()
        {
            m_SignalAttri = new SEStatAttri();
            m_Header = new SignalHeader();
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_ACUITY_STAT;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public SEStatAttri GetSEAttri()
        {
            return (SEStatAttri)m_SignalAttri;
        }
    }

    /// <summary>
    /// 统计声级信号(L5 ... L95, LNP, TNI)
    /// </summary>
    public class SQSignal : Signal
    {
        public SQSignal()
        {
            m_SignalAttri = new SQAttri();
            m_Header = new SignalHeader();
            m_SignalAttri.m_SignalType = SIGNAL_TYPE.SIGNAL_TYPE_MEASURE_STAT;
            m_Header.m_SignalType = m_SignalAttri.m_SignalType;
            m_DataBuffer = new DataBuffer(1);
            m_SignalAttri.m_IsInside = false;
            m_SignalAttri.m_IsStoreData = true;
        }

        public SQAttri GetSQAttri()
        {
            return (SQAttri)m_SignalAttri;
        }
    }

    /// <summary>
    /// 声强算法输出的频谱(三个)与统计量在 DesSignals 中的位置
    /// </summary>
    public enum MAP_TYPE
    {
        SPECTRUM_PHIPREOPT = 0,
        SPECTRUM_PRESSLEVEL = 1,
        SPECTRUM_STRENGTHLEVEL = 2,
        MAX_SPECTRUM_TYPE = 3,
        SPECTRUM_STRENDTH_STAT = MAX_SPECTRUM_TYPE,
    }
}
