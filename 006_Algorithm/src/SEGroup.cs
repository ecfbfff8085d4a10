using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 声品质评价组的参数(输出哪些评价量、平均方式、参考声压和测量环境)，随工程保存；
    /// 写自 SEAlgorithm、SEGroupEdit 的用法
    /// </summary>
    public class SEGroupParameters
    {
        public const string XML_SEGROUPPARAMS = "SEGroupParams";

        // 评价量
        public bool Loudness = true;
        public bool Sharpness;
        public bool Leqt = true;
        public bool LE;
        public bool PSIL;
        public bool NR;
        public bool LT;
        // 统计声级
        public bool L5;
        public bool L10;
        public bool L50;
        public bool L90;
        public bool L95;
        public bool LNP;
        public bool TNI;

        public AVERAGE_TYPE AverageType = AVERAGE_TYPE.AVERAGE_MODE_NONE;
        public float m_fltBaseSoundPress = (float)AcousticsParams.BASE_SOUND_PREFUNIT;
        public int NoiseType;
        public int SoundFieldType;
        public double EnviroPressure = 101.325;
        public float EnviroTemperature = 20;
        public float Humidity = 50;

        private static readonly string[] flagNames = { "Loudness", "Sharpness", "Leqt", "LE", "PSIL", "NR", "LT", "L5", "L10", "L50", "L90", "L95", "LNP", "TNI" };

        private bool[] Flags
        {
            get { return new bool[] { Loudness, Sharpness, Leqt, LE, PSIL, NR, LT, L5, L10, L50, L90, L95, LNP, TNI }; }
            set
            {
                Loudness = value[0]; Sharpness = value[1]; Leqt = value[2]; LE = value[3]; PSIL = value[4]; NR = value[5]; LT = value[6];
                L5 = value[7]; L10 = value[8]; L50 = value[9]; L90 = value[10]; L95 = value[11]; LNP = value[12]; TNI = value[13];
            }
        }

        public void LoadParameters(XmlNode node)
        {
            bool[] flags = Flags;
            for (int i = 0; i < flagNames.Length; i++)
            {
                XmlNode n = node.SelectSingleNode(flagNames[i]);
                if (n != null)
                {
                    bool.TryParse(n.InnerText, out flags[i]);
                }
            }
            Flags = flags;
            XmlNode x = node.SelectSingleNode("AverageType");
            int value;
            if (x != null && int.TryParse(x.InnerText, out value)) AverageType = (AVERAGE_TYPE)value;
            x = node.SelectSingleNode("BaseSoundPress");
            if (x != null) float.TryParse(x.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out m_fltBaseSoundPress);
            x = node.SelectSingleNode("NoiseType");
            if (x != null) int.TryParse(x.InnerText, out NoiseType);
            x = node.SelectSingleNode("SoundFieldType");
            if (x != null) int.TryParse(x.InnerText, out SoundFieldType);
            x = node.SelectSingleNode("EnviroPressure");
            if (x != null) double.TryParse(x.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out EnviroPressure);
            x = node.SelectSingleNode("EnviroTemperature");
            if (x != null) float.TryParse(x.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out EnviroTemperature);
            x = node.SelectSingleNode("Humidity");
            if (x != null) float.TryParse(x.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out Humidity);
        }

        public void WriteParameters(XmlElement node)
        {
            bool[] flags = Flags;
            for (int i = 0; i < flagNames.Length; i++)
            {
                node.AddChild(flagNames[i], flags[i].ToString());
            }
            node.AddChild("AverageType", ((int)AverageType).ToString());
            node.AddChild("BaseSoundPress", m_fltBaseSoundPress.ToString(CultureInfo.InvariantCulture));
            node.AddChild("NoiseType", NoiseType.ToString());
            node.AddChild("SoundFieldType", SoundFieldType.ToString());
            node.AddChild("EnviroPressure", EnviroPressure.ToString(CultureInfo.InvariantCulture));
            node.AddChild("EnviroTemperature", EnviroTemperature.ToString(CultureInfo.InvariantCulture));
            node.AddChild("Humidity", Humidity.ToString(CultureInfo.InvariantCulture));
        }

        public SEGroupParameters Clone()
        {
            return (SEGroupParameters)MemberwiseClone();
        }

        public bool IsSameParam(SEGroupParameters other)
        {
            bool[] a = Flags, b = other.Flags;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i]) return false;
            }
            return AverageType == other.AverageType && m_fltBaseSoundPress == other.m_fltBaseSoundPress
                && NoiseType == other.NoiseType && SoundFieldType == other.SoundFieldType
                && EnviroPressure == other.EnviroPressure && EnviroTemperature == other.EnviroTemperature && Humidity == other.Humidity;
        }
    }

    /// <summary>
    /// 声品质评价组：每个输入信号一个 SEAlgorithm(类型 3)
    /// </summary>
    public class SEGroup : Group
    {
        private SEGroupParameters m_Parameters = new SEGroupParameters();
        public SEGroupParameters Parameters
        {
            get { return m_Parameters; }
        }

        public SEGroup()
        {
            m_GroupType = (int)AcousticsGroupType.Sound_E;
            m_GroupName = "SoundEvaluate";
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            SEAlgorithm algo = null;
            if (t == 3)
            {
                algo = new SEAlgorithm();
                InitialAlgorithm(algo);
                AddAlgorithm(algo);
            }
            return algo;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            XmlNode xmlNode = node.SelectSingleNode(SEGroupParameters.XML_SEGROUPPARAMS);
            if (xmlNode != null)
            {
                m_Parameters.LoadParameters(xmlNode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            XmlElement xel = node.OwnerDocument.CreateElement(SEGroupParameters.XML_SEGROUPPARAMS);
            m_Parameters.WriteParameters(xel);
            node.AppendChild(xel);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            SEGroup l_Ret = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as SEGroup;
            if (l_Ret != null)
            {
                l_Ret.m_Parameters = m_Parameters.Clone();
            }
            return l_Ret;
        }

        public override bool IsSameParamGroup(Group group)
        {
            SEGroup other = group as SEGroup;
            return base.IsSameParamGroup(group) && other != null && other.Parameters.IsSameParam(Parameters);
        }

        #region 参数属性(设置改变计算时重算各算法)

        public bool Loudness { get { return m_Parameters.Loudness; } set { m_Parameters.Loudness = value; FireAllParamSignalFileReset(); } }
        public bool Sharpness { get { return m_Parameters.Sharpness; } set { m_Parameters.Sharpness = value; FireAllParamSignalFileReset(); } }
        public bool Leqt { get { return m_Parameters.Leqt; } set { m_Parameters.Leqt = value; FireAllParamSignalFileReset(); } }
        public bool LE { get { return m_Parameters.LE; } set { m_Parameters.LE = value; FireAllParamSignalFileReset(); } }
        public bool PSIL { get { return m_Parameters.PSIL; } set { m_Parameters.PSIL = value; FireAllParamSignalFileReset(); } }
        public bool NR { get { return m_Parameters.NR; } set { m_Parameters.NR = value; FireAllParamSignalFileReset(); } }
        public bool LT { get { return m_Parameters.LT; } set { m_Parameters.LT = value; FireAllParamSignalFileReset(); } }
        public bool L5 { get { return m_Parameters.L5; } set { m_Parameters.L5 = value; FireAllParamSignalFileReset(); } }
        public bool L10 { get { return m_Parameters.L10; } set { m_Parameters.L10 = value; FireAllParamSignalFileReset(); } }
        public bool L50 { get { return m_Parameters.L50; } set { m_Parameters.L50 = value; FireAllParamSignalFileReset(); } }
        public bool L90 { get { return m_Parameters.L90; } set { m_Parameters.L90 = value; FireAllParamSignalFileReset(); } }
        public bool L95 { get { return m_Parameters.L95; } set { m_Parameters.L95 = value; FireAllParamSignalFileReset(); } }
        public bool LNP { get { return m_Parameters.LNP; } set { m_Parameters.LNP = value; FireAllParamSignalFileReset(); } }
        public bool TNI { get { return m_Parameters.TNI; } set { m_Parameters.TNI = value; FireAllParamSignalFileReset(); } }
        public AVERAGE_TYPE AverageType { get { return m_Parameters.AverageType; } set { m_Parameters.AverageType = value; FireAllParamSignalFileReset(); } }
        public float BaseSoundPress { get { return m_Parameters.m_fltBaseSoundPress; } set { m_Parameters.m_fltBaseSoundPress = value; FireAllParamSignalFileReset(); } }
        public int NoiseType { get { return m_Parameters.NoiseType; } set { m_Parameters.NoiseType = value; FireAllParamSignalFileReset(); } }
        public int SoundFieldType { get { return m_Parameters.SoundFieldType; } set { m_Parameters.SoundFieldType = value; } }
        public double EnviroPressure { get { return m_Parameters.EnviroPressure; } set { m_Parameters.EnviroPressure = value; } }
        public float EnviroTemperature { get { return m_Parameters.EnviroTemperature; } set { m_Parameters.EnviroTemperature = value; } }
        public float Humidity { get { return m_Parameters.Humidity; } set { m_Parameters.Humidity = value; } }

        #endregion

        private void FireAllParamSignalFileReset()
        {
            for (int i = 0; i < Algorithms.Count; i++)
            {
                SEAlgorithm algo = Algorithms[i] as SEAlgorithm;
                if (algo != null)
                {
                    algo.FireAllParamSignalFileReset();
                }
            }
        }
    }
}
