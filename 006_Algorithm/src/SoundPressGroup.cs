/*
 * Sound-pressure analysis settings live in two parts. SoundPressAlgParam holds the time-weighting
 * mode, the integration time in milliseconds and a SoundBaseParam, while SoundPressGroup also owns
 * an OctaveAlgParam. The group writes both parameter sets as XML child elements and reads them
 * back before handing the rest of the node to Group. It gives each algorithm it creates, and each
 * group clone, its own cloned copies. Every property setter updates the group's copy first and
 * then pushes the same value to each SoundPressAlgorithm in Algorithms, so the group and its
 * algorithms stay in step.
 */
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 声压算法输入参数
    /// </summary>
    public class SoundPressAlgParam
    {
        public const int TIME_MODE_F = 0;
        public const int TIME_MODE_S = 1;
        public const int TIME_MODE_I = 2;
        public const int TIME_MODE_CUSTOM = 3;

        /// <summary>
        /// The default of 125 ms matches the F preset, and m_nTimeMode starts at its implicit 0,
        /// which is TIME_MODE_F, so a fresh object is already consistent.
        /// </summary>
        public int m_nTimeWeight = 125;                         //积分时间常数 毫秒
        public SoundBaseParam m_SoundBaseParam = new SoundBaseParam();//基本参数

        /// <summary>
        /// These element names are shared by SaveAlgParam, SetValue and
        /// SoundPressGroup.LoadGroup/SaveGroup, so renaming one breaks the reading of existing
        /// files.
        /// </summary>
        public const string XML_SOUNDPRESSALG = "SoundPressAlgParam"; //xml节点名
        protected const string XML_TIMEMODE = "TimeMode";
        protected const string XML_TIMEWEIGHT = "TimeWeight";
        /// <summary>
        /// This is only changed through ChangeTimeMode or XML loading. SetValue writes it directly
        /// without applying the preset times, so a saved custom weight survives a reload.
        /// </summary>
        protected int m_nTimeMode;                              //时间计权模式

        /// <summary>
        /// Returns true only when the mode, the weight and the nested base parameters all match. A
        /// null argument throws on the first field access.
        /// </summary>
        public bool IsSameParam(SoundPressAlgParam param)
        {
            if (m_nTimeMode != param.m_nTimeMode ||
                m_nTimeWeight != param.m_nTimeWeight ||
                !m_SoundBaseParam.IsSameParam(param.m_SoundBaseParam))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Example: passing TIME_MODE_S stores mode 1 and a weight of 1000 ms. Passing
        /// TIME_MODE_CUSTOM stores mode 3 and keeps the previous weight, for example 125 after F,
        /// so a custom time has to be written afterwards. Values outside 0 to 3 are stored
        /// unchecked and also keep the weight.
        /// </summary>
        public void ChangeTimeMode(int nTimeMode)
        {
            m_nTimeMode = nTimeMode;
            switch (nTimeMode)
            {
                case TIME_MODE_F:
                    m_nTimeWeight = 125;
                    break;
                case TIME_MODE_S:
                    m_nTimeWeight = 1000;
                    break;
                case TIME_MODE_I:
                    m_nTimeWeight = 35;
                    break;
                default:
                    break;
            }
        }

        public int GetTimeMode()
        {
            return m_nTimeMode;
        }

        /// <summary>
        /// MemberwiseClone copies the two ints. The SoundBaseParam reference is then replaced with
        /// its own Clone, so changing the copy's base parameters does not reach this instance.
        /// </summary>
        public SoundPressAlgParam Clone()
        {
            SoundPressAlgParam cloneparam = (SoundPressAlgParam)this.MemberwiseClone();
            cloneparam.m_SoundBaseParam = this.m_SoundBaseParam.Clone();
            return cloneparam;
        }

        /// <summary>
        /// Every child element is passed to SetValue in document order. Unknown names are ignored,
        /// absent elements keep their current values, and a repeated element ends with its last
        /// occurrence.
        /// </summary>
        public void LoadAlgParam(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);   //设置属性
            }
        }

        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            switch (strName)
            {
                case "SoundBaseParam":
                    m_SoundBaseParam.LoadParam(node);
                    break;
                case XML_TIMEMODE:
                    // int.TryParse sets the out field to 0 when the text is not a valid integer.
                    // Bad text therefore becomes mode 0 (F), or a weight of 0 ms below, rather
                    // than keeping the old value.
                    int.TryParse(strValue, out m_nTimeMode);
                    break;
                case XML_TIMEWEIGHT:
                    int.TryParse(strValue, out m_nTimeWeight);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Appends three children in the order SoundBaseParam, TimeMode, TimeWeight to an element
        /// the caller has already created. The names match the cases in SetValue, so LoadAlgParam
        /// can read the output back.
        /// </summary>
        public void SaveAlgParam(XmlElement node)
        {
            XmlElement element = node.OwnerDocument.CreateElement("SoundBaseParam");
            m_SoundBaseParam.SaveParam(element);
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_TIMEMODE);
            element.InnerText = m_nTimeMode.ToString();
            node.AppendChild(element);

            element = node.OwnerDocument.CreateElement(XML_TIMEWEIGHT);
            element.InnerText = m_nTimeWeight.ToString();
            node.AppendChild(element);
        }
    }

    /// <summary>
    /// 声压组父类
    /// </summary>
    public class SoundPressGroup : Group
    {
        /// <summary>
        /// These are the group-level settings. Algorithms get clones of them at creation, and later
        /// changes reach those algorithms only through the property setters below.
        /// </summary>
        protected OctaveAlgParam m_OctAlgParam = new OctaveAlgParam();          //倍频程算法参数
        protected SoundPressAlgParam m_PressAlgParam = new SoundPressAlgParam();//声压算法参数

        /// <summary>
        /// Starts as one-third octave without averaging, and the start position and frequency
        /// count are computed right away so the octave params are consistent before any setter runs.
        /// </summary>
        public SoundPressGroup()
        { 
            m_GroupType = 3;      //组类型
            m_GroupName = "SoundPressure";

            m_OctAlgParam.m_OctaveType = OCTAVE_TYPE.ONE_THREE;
            m_OctAlgParam.m_AverageType = AVERAGE_TYPE.F_NONE;
            // The start position and frequency count are derived from the octave type and must be
            // recomputed whenever that type changes, as the OctaveType and WeightType setters do.
            AcousticsParams.CalStartPosAndFreqNum(m_OctAlgParam, false);
        }

        /// <summary>
        /// The parameters are cloned so that the new algorithm does not share objects with the
        /// group. Adding it to Algorithms is what makes the property setters below update it later.
        /// </summary>
        public SoundPressAlgorithm CreateSoundPressAlgorithm()
        {
            SoundPressAlgorithm pressAlg = new SoundPressAlgorithm();
            pressAlg.m_OctAlgParam = this.m_OctAlgParam.Clone();
            pressAlg.m_PressAlgParam = this.m_PressAlgParam.Clone();
            base.InitialAlgorithm(pressAlg);
            base.AddAlgorithm(pressAlg);
            return pressAlg;
        }

        /// <summary>
        /// Only type code 0 produces an algorithm. Any other value returns null, so callers must
        /// check the result.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm alg = null;
            if (t == 0)
            {
                alg = CreateSoundPressAlgorithm();
            }
            return alg;
        }

        /// <summary>
        /// The group's own parameters are read first, then the rest goes to base.LoadGroup. If a
        /// parameter node is missing, the values set by the constructor or by an earlier load stay
        /// in place.
        /// </summary>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            XmlNode oNode = node.SelectSingleNode(SoundPressAlgParam.XML_SOUNDPRESSALG);
            if (null != oNode)
            {
                m_PressAlgParam.LoadAlgParam(oNode);
            }

            // SelectSingleNode with a bare name matches only a direct child, the same element that
            // SaveGroup appends.
            oNode = node.SelectSingleNode("OctaveAlgParam");
            if (null != oNode)
            {
                m_OctAlgParam.ReadAlgParam(oNode);
            }

            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        /// <summary>
        /// Writes the two element names that LoadGroup looks up, then lets the base class add its
        /// own content to the same node.
        /// </summary>
        public override void SaveGroup(XmlElement node)
        {
            XmlElement oNode = node.OwnerDocument.CreateElement(SoundPressAlgParam.XML_SOUNDPRESSALG);
            m_PressAlgParam.SaveAlgParam(oNode);
            node.AppendChild(oNode);

            oNode = node.OwnerDocument.CreateElement("OctaveAlgParam");
            m_OctAlgParam.SaveAlgParam(oNode);
            node.AppendChild(oNode);

            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // The cast depends on base.Clone returning a SoundPressGroup. If it returned another
            // type, newGroup would be null and the next line would throw.
            SoundPressGroup newGroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as SoundPressGroup;
            // Replaces the parameter references with fresh clones so that editing one group's
            // settings cannot change the other's.
            newGroup.m_PressAlgParam = this.m_PressAlgParam.Clone();
            newGroup.m_OctAlgParam = this.m_OctAlgParam.Clone();
            return newGroup;
        }

        /// <summary>
        /// Checks the cheaper base comparison first, then the runtime type, then the octave and
        /// sound-pressure parameters. Any mismatch returns false.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            SoundPressGroup pressGroup = group as SoundPressGroup;
            if (pressGroup == null)
            {
                return false;
            }
            if (!pressGroup.m_OctAlgParam.IsSameParam(this.m_OctAlgParam))
            {
                return false;
            }
            if (!pressGroup.m_PressAlgParam.IsSameParam(this.m_PressAlgParam))
            {
                return false;
            }
            return true;
        }

        #region 参数设置、获取函数
        /// <summary>
        /// All setters in this region follow the same pattern: store the value in the group's
        /// parameters, then forward it to each SoundPressAlgorithm in Algorithms and skip entries
        /// of other types. Getters read only the group's copy, never the algorithms.
        /// </summary>
        public int AnalysisBlockSize
        {
            set
            {
                m_PressAlgParam.m_SoundBaseParam.m_AnalysisBlockSize = value;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.AnalysisBlockSize = value;
                    }
                }
            }

            get
            {
                return m_PressAlgParam.m_SoundBaseParam.m_AnalysisBlockSize;
            }
        }

        public float BaseSoundPress
        {
            set
            {
                m_PressAlgParam.m_SoundBaseParam.m_fltBaseSoundPress = value;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.BaseSoundPress = value;
                    }
                }
            }

            get
            {
                return m_PressAlgParam.m_SoundBaseParam.m_fltBaseSoundPress;
            }
        }

        public float EnviroTemperature
        {
            set
            {
                m_PressAlgParam.m_SoundBaseParam.m_fltEnviroTemperature = value;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.EnviroTemperature = value;
                    }
                }
            }

            get
            {
                return m_PressAlgParam.m_SoundBaseParam.m_fltEnviroTemperature;
            }
        }

        public double EnviroPressure
        {
            set
            {
                m_PressAlgParam.m_SoundBaseParam.m_dbEnviroPressure = value;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.EnviroPressure = value;
                    }
                }
            }

            get
            {
                return m_PressAlgParam.m_SoundBaseParam.m_dbEnviroPressure;
            }
        }

        public float Humidity
        {
            set
            {
                m_PressAlgParam.m_SoundBaseParam.m_fltHumidity = value;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.Humidity = value;
                    }
                }
            }

            get
            {
                return m_PressAlgParam.m_SoundBaseParam.m_fltHumidity;
            }
        }

        /// <summary>
        /// Changing the octave type changes how start position and frequency count are derived, so
        /// they are recomputed here before the algorithms are updated.
        /// </summary>
        public OCTAVE_TYPE OctaveType
        {
            set
            {
                m_OctAlgParam.m_OctaveType = value;
                AcousticsParams.CalStartPosAndFreqNum(m_OctAlgParam, false);
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.OctaveType = value;
                    }
                }
            }

            get
            {
                return m_OctAlgParam.m_OctaveType;
            }
        }

        /// <summary>
        /// Weighting also feeds into CalStartPosAndFreqNum, so it triggers the same recomputation
        /// as OctaveType.
        /// </summary>
        public WEIGHT_TYPE WeightType
        {
            set
            {
                m_OctAlgParam.m_WeightType = value;
                AcousticsParams.CalStartPosAndFreqNum(m_OctAlgParam, false);
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.WeightType = value;
                    }
                }
            }

            get
            {
                return m_OctAlgParam.m_WeightType;
            }
        }

        /// <summary>
        /// The window type, averaging and overlap do not feed the derived octave values, so these
        /// three setters only store and forward the value.
        /// </summary>
        public WIN_TYPE WinType
        {
            set
            {
                m_OctAlgParam.m_WindowParam.m_nWinType = value;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.WinType = value;
                    }
                }
            }

            get
            {
                return m_OctAlgParam.m_WindowParam.m_nWinType;
            }
        }

        public AVERAGE_TYPE AverageType
        {
            set
            {
                m_OctAlgParam.m_AverageType = value;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.AverageType = value;
                    }
                }
            }

            get
            {
                return m_OctAlgParam.m_AverageType;
            }
        }

        public int Overlap
        {
            set
            {
                m_OctAlgParam.m_Overlap = value;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.Overlap = value;
                    }
                }
            }

            get
            {
                return m_OctAlgParam.m_Overlap;
            }
        }

        /// <summary>
        /// The frequency is turned into a band index under the current octave type, so OctaveType
        /// should be set before StartFreq and EndFreq. Otherwise the index is computed for the old
        /// band layout. This setter passes true to CalStartPosAndFreqNum, while every other caller
        /// shown passes false.
        /// </summary>
        public float StartFreq
        {
            set
            {
                m_OctAlgParam.m_StartFreq = value;
                m_OctAlgParam.m_OctaveLowIndex = AcousticsConst.GetOctaveIndex((int)m_OctAlgParam.m_OctaveType, value);
                AcousticsParams.CalStartPosAndFreqNum(m_OctAlgParam, true);
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.StartFreq = value;
                    }
                }
            }

            get
            {
                return m_OctAlgParam.m_StartFreq;
            }
        }

        /// <summary>
        /// Mirrors StartFreq for the upper band limit by setting m_OctaveHighIndex and recomputing
        /// with the false flag.
        /// </summary>
        public float EndFreq
        {
            set
            {
                m_OctAlgParam.m_EndFreq = value;
                m_OctAlgParam.m_OctaveHighIndex = AcousticsConst.GetOctaveIndex((int)m_OctAlgParam.m_OctaveType, value);
                AcousticsParams.CalStartPosAndFreqNum(m_OctAlgParam, false);
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.EndFreq = value;
                    }
                }
            }

            get
            {
                return m_OctAlgParam.m_EndFreq;
            }
        }

        public int TimeMode
        {
            set
            {
                m_PressAlgParam.ChangeTimeMode(value);
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.TimeMode = value;
                    }
                }
            }

            get
            {
                return m_PressAlgParam.GetTimeMode();
            }
        }

        /// <summary>
        /// Writes the weight directly without touching the mode. Setting, say, 500 ms while the
        /// mode is F leaves the stored mode at F with a non-preset time.
        /// </summary>
        public int TimeWeight
        {
            set
            {
                m_PressAlgParam.m_nTimeWeight = value;
                for (int i = 0; i < Algorithms.Count; i++)
                {
                    SoundPressAlgorithm soundPress = Algorithms[i] as SoundPressAlgorithm;
                    if (soundPress != null)
                    {
                        soundPress.TimeWeight = value;
                    }
                }
            }

            get
            {
                return m_PressAlgParam.m_nTimeWeight;
            }
        }

        #endregion
    }
}
