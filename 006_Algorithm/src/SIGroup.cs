/*
 * Holds the settings of a sound-intensity group and keeps its algorithms in step with them.
 * SIGroupParameters bundles the base sound settings, the octave settings, the microphone spacing
 * and the plus-only flag. It reads, writes, copies and compares them as one unit under an
 * SIGroupParams XML element. SIGroup owns one such set, reads it before the base group state,
 * appends it ahead of what the base group saves, and copies it into its clones. Each property
 * setter except Weight writes into that shared set and then calls FireAllParamSignalFileReset on
 * every SIAlgorithm the group holds.
 */
using System.Windows.Threading;
using System.Globalization;
using CommonInterface;
using System.Xml;
using System.Windows;

namespace Algorithm
{
    public class SIGroupParameters
    {
        /// <summary>
        /// SIGroup uses this same tag both to append the parameter block when saving and to look it
        /// up when loading.
        /// </summary>
        public const string XML_SIGROUPPARAMS = "SIGroupParams";
        private const string XML_SIGROUP_ISPLUSONLY = "IsPlusOnly";
        private const string XML_SIGROUP_MICROPHONEDISTANCE = "MicrophoneDistance";

        public SoundBaseParam m_SoundBaseParam = new SoundBaseParam();
        public OctaveAlgParam m_OctAlgParam = new OctaveAlgParam();
        /// <summary>
        /// This is the spacing used when no MicrophoneDistance element is loaded; the unit is not
        /// stated in code.
        /// </summary>
        public float m_MicrophoneDistance = 12;
        public bool m_IsPlusOnly = false;

        /// <summary>
        /// Compares all four parts, with floats compared exactly, so 12 and 12.0001 count as
        /// different; a null param throws.
        /// </summary>
        public bool IsSameParam(SIGroupParameters param)
        {
            return this.m_IsPlusOnly == param.m_IsPlusOnly &&
                   this.m_MicrophoneDistance == param.m_MicrophoneDistance &&
                   this.m_SoundBaseParam.IsSameParam(param.m_SoundBaseParam) &&
                   this.m_OctAlgParam.IsSameParam(param.m_OctAlgParam);
        }

        /// <summary>
        /// Each child element is optional, and a missing one leaves the current value as it is, so
        /// a fresh instance keeps its defaults. Nested parts are read in place into the existing
        /// objects.
        /// </summary>
        public void LoadParameters(XmlNode node)
        {
            XmlNode xmlNode;
            xmlNode = node.SelectSingleNode("SoundBaseParam");
            if (xmlNode != null)
            {
                m_SoundBaseParam.LoadParam(xmlNode);
            }
            xmlNode = node.SelectSingleNode("OctaveAlgParam");
            if (xmlNode != null)
            {
                m_OctAlgParam.ReadAlgParam(xmlNode);
            }
            xmlNode = node.SelectSingleNode(XML_SIGROUP_ISPLUSONLY);
            if (xmlNode != null)
            {
                // Text that is not True or False in any letter case sets the flag to false,
                // because a failed TryParse writes false to its out field.
                bool.TryParse(xmlNode.InnerText, out m_IsPlusOnly);
            }
            xmlNode = node.SelectSingleNode(XML_SIGROUP_MICROPHONEDISTANCE);
            if (xmlNode != null)
            {
                // The current culture is tried first; on failure commas become points and the text
                // is parsed invariant, so "12,5" and "12.5" both give 12.5. If both attempts fail
                // the spacing ends at 0, since each failed TryParse writes 0 to the field.
                if (!float.TryParse(xmlNode.InnerText, NumberStyles.Float, CultureInfo.CurrentCulture, out m_MicrophoneDistance))
                {
                    float.TryParse(xmlNode.InnerText.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out m_MicrophoneDistance);
                }
            }
        }

        /// <summary>
        /// node must belong to a document, because every child is created through
        /// node.OwnerDocument. LoadParameters finds the four children by name, so their order does
        /// not matter to it.
        /// </summary>
        public void WriteParameters(XmlElement node)
        {
            XmlElement xmlSoundBaseParam = node.OwnerDocument.CreateElement("SoundBaseParam");
            m_SoundBaseParam.SaveParam(xmlSoundBaseParam);
            node.AppendChild(xmlSoundBaseParam);

            XmlElement xmlOctaveAlgParam = node.OwnerDocument.CreateElement("OctaveAlgParam");
            m_OctAlgParam.SaveAlgParam(xmlOctaveAlgParam);
            node.AppendChild(xmlOctaveAlgParam);

            XmlElement xmlIsPlusOnly = node.OwnerDocument.CreateElement(XML_SIGROUP_ISPLUSONLY);
            xmlIsPlusOnly.InnerText = m_IsPlusOnly.ToString();
            node.AppendChild(xmlIsPlusOnly);

            XmlElement xmlMicrophoneDistance = node.OwnerDocument.CreateElement(XML_SIGROUP_MICROPHONEDISTANCE);
            // The number is written with the current culture, as the other parameters are.
            // LoadParameters reads a decimal comma or a decimal point, so a file moved between
            // decimal-comma and decimal-point locales reads the same spacing.
            xmlMicrophoneDistance.InnerText = m_MicrophoneDistance.ToString();
            node.AppendChild(xmlMicrophoneDistance);
        }

        /// <summary>
        /// The two nested objects are replaced by the results of their Clone calls, so this set
        /// does not hold the source's references. A null source throws.
        /// </summary>
        public void CopyFrom(SIGroupParameters source)
        {
            this.m_SoundBaseParam = source.m_SoundBaseParam.Clone();
            this.m_OctAlgParam = source.m_OctAlgParam.Clone();
            this.m_IsPlusOnly = source.m_IsPlusOnly; ;
            this.m_MicrophoneDistance = source.m_MicrophoneDistance;
        }
    }

    /// <summary>
    /// Group type 4, named SoundIntensity. It creates SIAlgorithm instances on request and sends
    /// every settings change to them.
    /// </summary>
    public class SIGroup : Group
    {
        private SIGroupParameters m_Parameters = new SIGroupParameters();
        public SIGroupParameters Parameters
        {
            get { return m_Parameters; }
        }

        public SIGroup()
        {
            m_GroupType = 4;
            m_GroupName = "SoundIntensity";

            // The group starts in one-third octave mode. CalStartPosAndFreqNum runs at once, so
            // the values it derives from the octave settings match that mode before any property
            // is read.
            m_Parameters.m_OctAlgParam.m_OctaveType = OCTAVE_TYPE.ONE_THIRD_OCTAVE;
            AcousticsParams.CalStartPosAndFreqNum(m_Parameters.m_OctAlgParam, false);
        }

        /// <summary>
        /// Every call adds one more algorithm to Algorithms; no call removes an earlier one.
        /// </summary>
        private SIAlgorithm CreateSIAlgorithm()
        {
            SIAlgorithm l_pSIAlg = new SIAlgorithm();
            InitialAlgorithm(l_pSIAlg);
            AddAlgorithm(l_pSIAlg);
            return l_pSIAlg;
        }

        /// <summary>
        /// Only t equal to 1 gives an algorithm. Any other value returns null, so callers must
        /// allow for null.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            SIAlgorithm l_pSIAlg = null;
            if (t == 1)
            {
                l_pSIAlg = CreateSIAlgorithm();
            }
            return l_pSIAlg;
        }

        /// <summary>
        /// A missing SIGroupParams element keeps the current settings. The parameters are read
        /// before base.LoadGroup runs.
        /// </summary>
        public override void LoadGroup(System.Xml.XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            XmlNode xmlNode;
            xmlNode = node.SelectSingleNode(SIGroupParameters.XML_SIGROUPPARAMS);
            if (xmlNode != null)
            {
                m_Parameters.LoadParameters(xmlNode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        /// <summary>
        /// The parameter block is appended to node before base.SaveGroup adds its own content, so
        /// it comes first among the children this call appends.
        /// </summary>
        public override void SaveGroup(System.Xml.XmlElement node)
        {
            XmlElement xel = node.OwnerDocument.CreateElement(SIGroupParameters.XML_SIGROUPPARAMS);
            if (xel != null)
            {
                m_Parameters.WriteParameters(xel);
                node.AppendChild(xel);
            }
            base.SaveGroup(node);
        }

        /// <summary>
        /// If base.Clone yields null or some other type, the cast gives null and that null is
        /// returned without copying the parameters.
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            SIGroup l_Ret = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as SIGroup;
            if (l_Ret != null)
            {
                l_Ret.Parameters.CopyFrom(Parameters);
            }
            return l_Ret;
        }

        /// <summary>
        /// Returns true only when the base check passes, group is an SIGroup, and its four
        /// parameter parts match this group's.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            SIGroup myGroup = group as SIGroup;
            if(myGroup==null)
            {
                return false;
            }
            return myGroup.Parameters.IsSameParam(Parameters);
        }
        #region Propertyies

        /// <summary>
        /// The setters in this region write straight into m_Parameters and then reset every
        /// SIAlgorithm. Only Distance and IsPlusOnly skip the reset when the new value equals the
        /// stored one.
        /// </summary>
        public int AnalysisBlockSize
        {
            get
            {
                return m_Parameters.m_SoundBaseParam.m_AnalysisBlockSize;
            }
            set
            {
                m_Parameters.m_SoundBaseParam.m_AnalysisBlockSize = value;
                FireAllParamSignalFileReset();
            }
        }

        public float BaseSoundPress
        {
            get
            {
                return m_Parameters.m_SoundBaseParam.m_fltBaseSoundPress;
            }
            set
            {
                m_Parameters.m_SoundBaseParam.m_fltBaseSoundPress = value;
                FireAllParamSignalFileReset();
            }
        }

        public float BaseSoundStreng
        {
            get
            {
                return m_Parameters.m_SoundBaseParam.m_fltBaseSoundStreng;
            }
            set
            {
                m_Parameters.m_SoundBaseParam.m_fltBaseSoundStreng = value;
                FireAllParamSignalFileReset();
            }
        }

        public float EnviroTemperature
        {
            get
            {
                return m_Parameters.m_SoundBaseParam.m_fltEnviroTemperature;
            }
            set
            {
                m_Parameters.m_SoundBaseParam.m_fltEnviroTemperature = value;
                FireAllParamSignalFileReset();
            }
        }

        public double EnviroPressure
        {
            get
            {
                return m_Parameters.m_SoundBaseParam.m_dbEnviroPressure;
            }
            set
            {
                m_Parameters.m_SoundBaseParam.m_dbEnviroPressure = value;
                FireAllParamSignalFileReset();
            }
        }

        public float Humidity
        {
            get
            {
                return m_Parameters.m_SoundBaseParam.m_fltHumidity;
            }
            set
            {
                m_Parameters.m_SoundBaseParam.m_fltHumidity = value;
                FireAllParamSignalFileReset();
            }
        }

        public float Distance
        {
            get
            {
                return m_Parameters.m_MicrophoneDistance;
            }
            set
            {
                // The comparison is exact, so any difference at all triggers the reset.
                if (value != m_Parameters.m_MicrophoneDistance)
                {
                    m_Parameters.m_MicrophoneDistance = value;
                    FireAllParamSignalFileReset();
                }
            }
        }

        public bool IsPlusOnly
        {
            get
            {
                return m_Parameters.m_IsPlusOnly;
            }
            set
            {
                if (value != m_Parameters.m_IsPlusOnly)
                {
                    m_Parameters.m_IsPlusOnly = value;
                    FireAllParamSignalFileReset();
                }
            }
        }

        /// <summary>
        /// CalStartPosAndFreqNum runs before the reset, so its recomputed octave values are in
        /// place when the algorithms are told to reset.
        /// </summary>
        public OCTAVE_TYPE OctaveType
        {
            get
            {
                return m_Parameters.m_OctAlgParam.m_OctaveType;
            }
            set
            {
                m_Parameters.m_OctAlgParam.m_OctaveType = value;
                AcousticsParams.CalStartPosAndFreqNum(m_Parameters.m_OctAlgParam,false);
                FireAllParamSignalFileReset();
            }
        }

        /// <summary>
        /// A change of weighting also reruns CalStartPosAndFreqNum with false before the reset.
        /// </summary>
        public WEIGHT_TYPE WeightType
        {
            get
            {
                return m_Parameters.m_OctAlgParam.m_WeightType;
            }
            set
            {
                m_Parameters.m_OctAlgParam.m_WeightType = value;
                AcousticsParams.CalStartPosAndFreqNum(m_Parameters.m_OctAlgParam, false);
                FireAllParamSignalFileReset();
            }
        }

        public WIN_TYPE WinType
        {
            get
            {
                return m_Parameters.m_OctAlgParam.m_WindowParam.m_nWinType;
            }
            set
            {
                m_Parameters.m_OctAlgParam.m_WindowParam.m_nWinType = value;
                FireAllParamSignalFileReset();
            }
        }

        public AVERAGE_TYPE AverageType
        {
            get
            {
                return m_Parameters.m_OctAlgParam.m_AverageType;
            }
            set
            {
                m_Parameters.m_OctAlgParam.m_AverageType = value;
                FireAllParamSignalFileReset();
            }
        }

        public int Overlap
        {
            get
            {
                return m_Parameters.m_OctAlgParam.m_Overlap;
            }
            set
            {
                m_Parameters.m_OctAlgParam.m_Overlap = value;
                FireAllParamSignalFileReset();
            }
        }

        /// <summary>
        /// This value is kept outside m_Parameters. It is not saved, loaded, compared or copied by
        /// CopyFrom, and setting it triggers no reset.
        /// </summary>
        public double Weight
        {
            get;
            set;
        }

        /// <summary>
        /// The low band index is taken from the octave type held when this setter runs. Setting
        /// OctaveType before or after StartFreq can therefore give different indices. This is the
        /// only setter that passes true to CalStartPosAndFreqNum.
        /// </summary>
        public float StartFreq
        {
            get
            {
                return m_Parameters.m_OctAlgParam.m_StartFreq;
            }
            set
            {
                m_Parameters.m_OctAlgParam.m_StartFreq = value;
                m_Parameters.m_OctAlgParam.m_OctaveLowIndex = AcousticsConst.GetOctaveIndex((int)m_Parameters.m_OctAlgParam.m_OctaveType, value);
                AcousticsParams.CalStartPosAndFreqNum(m_Parameters.m_OctAlgParam,true);
                FireAllParamSignalFileReset();
            }
        }

        /// <summary>
        /// Works like StartFreq but sets the high band index and passes false.
        /// </summary>
        public float EndFreq
        {
            get
            {
                return m_Parameters.m_OctAlgParam.m_EndFreq;
            }
            set
            {
                m_Parameters.m_OctAlgParam.m_EndFreq = value;
                m_Parameters.m_OctAlgParam.m_OctaveHighIndex = AcousticsConst.GetOctaveIndex((int)m_Parameters.m_OctAlgParam.m_OctaveType, value);
                AcousticsParams.CalStartPosAndFreqNum(m_Parameters.m_OctAlgParam,false);
                FireAllParamSignalFileReset();
            }
        }
        #endregion

        /// <summary>
        /// Algorithms are visited by index; entries that are not SIAlgorithm are skipped.
        /// </summary>
        private void FireAllParamSignalFileReset()
        {
            for(int i=0;i<Algorithms.Count;i++)
            {
                SIAlgorithm siAlgorithm = Algorithms[i] as SIAlgorithm;
                if(siAlgorithm!=null)
                {
                    siAlgorithm.FireAllParamSignalFileReset();
                }
            }
        }
    }
}
