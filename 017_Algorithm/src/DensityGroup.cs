/*
 * Holds the settings for a group of density analyses and keeps each density algorithm in the group
 * in step with them. The settings sit in two places: the skewness, kurtosis and block-size fields,
 * and a DensityAlgParam object that holds bins, density type, statistic range and the auto-pick
 * flag. Each setter stores the new value on the group, then walks base.Algorithms and passes the
 * value, or one taken from a source signal, to each member that is a DensityAlgorithm.
 * CreateDensityAlgorithm builds new algorithms from the current settings and serves both
 * CreateDHAlgorithm and the auto-link path. LoadGroup and SaveGroup move the same settings to and
 * from XML child elements, then hand the node to the base Group.
 */
namespace Algorithm
{
    using ObdeVio;
    using System;
    using System.Collections.Generic;
    using System.Xml;

    [Serializable]
    public class DensityGroup : Group
    {
        protected bool m_bSkewness;
        protected bool m_bKurtosis;
        protected int m_nAnalysisBlockSize;
        /// <summary>
        /// Shared template: when it is non-null, each new group takes a clone of it, so later edits
        /// to one group never reach the template or other groups.
        /// </summary>
        public static DensityAlgParam m_StaticParam;
        /// <summary>
        /// Group-level copy of the parameters; each algorithm gets its own clone, so the setters
        /// below must push each change to every algorithm explicitly.
        /// </summary>
        internal DensityAlgParam m_AlgParam;
        public const string SKEWNESS = "Skewness";
        public const string KURTOSIS = "Kurtosis";
        public const string ANALYSISBLOCKSIZE = "AnalysisBlockSize";

        public DensityGroup()
        {
            base.m_GroupName = MultiLanguage.GetText(0x1531);
            // Type 6 is the only value CreateDHAlgorithm accepts.
            base.m_GroupType = 6;
            if (m_StaticParam != null)
            {
                this.m_AlgParam = m_StaticParam.Clone();
            }
            else
            {
                this.m_AlgParam = new DensityAlgParam();
            }
            // Default block size of 1024 samples, which is also the upper limit SetBins applies to
            // the bin count.
            this.m_nAnalysisBlockSize = 0x400;
        }

        /// <summary>
        /// Configures a new algorithm from the current group settings, runs the base initialisation
        /// and registers it in base.Algorithms, so later setter calls reach it too.
        /// </summary>
        protected DensityAlgorithm CreateDensityAlgorithm()
        {
            DensityAlgorithm algorithm = new DensityAlgorithm();
            algorithm.SetAnalysisBlockSize(this.m_nAnalysisBlockSize);
            algorithm.SetSelectKurtosis(this.m_bKurtosis);
            algorithm.SetSelectSkewness(this.m_bSkewness);
            // A clone, so later changes to the group's parameters reach this algorithm only
            // through the setters.
            algorithm.m_AlgParam = this.m_AlgParam.Clone();
            base.InitialAlgorithm(algorithm);
            base.AddAlgorithm(algorithm);
            return algorithm;
        }

        public int GetAnalysisBlockSize()
        {
            return this.m_nAnalysisBlockSize;
        }

        public int GetBins()
        {
            return this.m_AlgParam.m_nBins;
        }

        public int GetDensityType()
        {
            return this.m_AlgParam.m_nDensityType;
        }

        public float GetDensityDown()
        {
            return this.m_AlgParam.m_fltStatLow;
        }

        public float GetDensityUp()
        {
            return this.m_AlgParam.m_fltStatUp;
        }

        public bool IsAutoPickData()
        {
            return this.m_AlgParam.m_bAutoPickData;
        }

        public bool IsSelectSkewness()
        {
            return this.m_bSkewness;
        }

        public bool IsSelectKurtosis()
        {
            return this.m_bKurtosis;
        }

        /// <summary>
        /// Returns null for any type other than 6.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            DHAlgorithm algorithm = null;
            if (t == 6)
            {
                algorithm = this.CreateDensityAlgorithm();
            }
            return algorithm;
        }

        /// <summary>
        /// Reads this group's own child elements first, so its settings are already set when the
        /// base loading runs on the same node.
        /// </summary>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                this.SetValue(node.ChildNodes[i], node.ChildNodes[i].Name, node.ChildNodes[i].InnerText);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        /// <summary>
        /// A null name, and any name not matched below, is ignored, which lets the base group's
        /// child elements pass through unchanged.
        /// </summary>
        protected void SetValue(XmlNode node, string strName, string strValue)
        {
            string str = strName;
            if (str == null)
            {
                return;
            }
            if (str == "DensityAlgParam")
            {
                this.m_AlgParam.ReadAlgParam(node);
            }
            else if (str == SKEWNESS)
            {
                // Only a value of 1 turns the flag on. Any other value gives false, which matches
                // the 1/0 text that SaveGroup writes.
                this.m_bSkewness = ObdeVio.ExtFun.ToInt(strValue) == 1;
            }
            else if (str == KURTOSIS)
            {
                this.m_bKurtosis = ObdeVio.ExtFun.ToInt(strValue) == 1;
            }
            else if (str == ANALYSISBLOCKSIZE)
            {
                // If parsing fails, TryParse still assigns its out argument, so the block size
                // becomes 0 and the 1024 default is not kept.
                int.TryParse(strValue, out this.m_nAnalysisBlockSize);
            }
        }

        /// <summary>
        /// Writes the parameter block and the three flags as child elements, then lets the base
        /// group add its own content to the same node.
        /// </summary>
        public override void SaveGroup(XmlElement node)
        {
            XmlElement newChild = node.OwnerDocument.CreateElement("DensityAlgParam");
            this.m_AlgParam.SaveAlgParam(newChild);
            node.AppendChild(newChild);
            newChild = node.OwnerDocument.CreateElement(SKEWNESS);
            newChild.InnerText = ((this.m_bSkewness ? 1 : 0)).ToString();
            node.AppendChild(newChild);
            newChild = node.OwnerDocument.CreateElement(KURTOSIS);
            newChild.InnerText = ((this.m_bKurtosis ? 1 : 0)).ToString();
            node.AppendChild(newChild);
            newChild = node.OwnerDocument.CreateElement(ANALYSISBLOCKSIZE);
            newChild.InnerText = this.m_nAnalysisBlockSize.ToString();
            node.AppendChild(newChild);
            base.SaveGroup(node);
        }

        /// <summary>
        /// The base clone is expected to be a DensityGroup. The parameters are cloned so the two
        /// groups never share one DensityAlgParam.
        /// </summary>
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            DensityGroup group2 = group as DensityGroup;
            group2.m_AlgParam = this.m_AlgParam.Clone();
            group2.m_bSkewness = this.m_bSkewness;
            group2.m_bKurtosis = this.m_bKurtosis;
            group2.m_nAnalysisBlockSize = this.m_nAnalysisBlockSize;
            return group2;
        }

        /// <summary>
        /// Returns false when the other group is not a DensityGroup, or when the flags, block size
        /// or parameter contents differ.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            DensityGroup group2 = group as DensityGroup;
            if (((null == group2) || (this.m_bKurtosis != group2.m_bKurtosis)) || (this.m_bSkewness != group2.m_bSkewness))
            {
                return false;
            }
            if ((this.m_nAnalysisBlockSize != group2.m_nAnalysisBlockSize) || !this.m_AlgParam.IsSameParam(group2.m_AlgParam))
            {
                return false;
            }
            return true;
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }

        /// <summary>
        /// Only the block size is changed here. The bin count already stored is left as it is.
        /// </summary>
        public void SetAnalysisBlockSize(int nBlockSize)
        {
            this.m_nAnalysisBlockSize = nBlockSize;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                DensityAlgorithm algorithm = base.Algorithms[i] as DensityAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetAnalysisBlockSize(nBlockSize);
                }
            }
        }

        /// <summary>
        /// Clamps the bin count to the block size. For example, 2048 bins with a block size of 1024
        /// are stored and pushed as 1024.
        /// </summary>
        public void SetBins(int nBins)
        {
            if (nBins > this.m_nAnalysisBlockSize)
            {
                nBins = this.m_nAnalysisBlockSize;
            }
            this.m_AlgParam.m_nBins = nBins;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                DensityAlgorithm algorithm = base.Algorithms[i] as DensityAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetBins(nBins);
                }
            }
        }

        public void SetDensityType(int nType)
        {
            this.m_AlgParam.m_nDensityType = nType;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                DensityAlgorithm algorithm = base.Algorithms[i] as DensityAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetDensityType(nType);
                }
            }
        }

        /// <summary>
        /// The group always stores fltDown. In auto-pick mode, each algorithm with at least one
        /// source signal instead gets the minimum coordinate value of its first signal, and one
        /// without signals is left unchanged.
        /// </summary>
        public void SetDensityDown(float fltDown)
        {
            this.m_AlgParam.m_fltStatLow = fltDown;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                DensityAlgorithm algorithm = base.Algorithms[i] as DensityAlgorithm;
                if (algorithm == null)
                {
                    continue;
                }
                if (!this.m_AlgParam.m_bAutoPickData)
                {
                    algorithm.SetDensityDown(fltDown);
                }
                else if (algorithm.SourceSignals.Count > 0)
                {
                    algorithm.SetDensityDown((float) algorithm.SourceSignals[0].GetMinCoordValue());
                }
            }
        }

        /// <summary>
        /// The group always stores fltUp. Each algorithm first receives fltUp. In auto-pick mode,
        /// an algorithm that has a source signal then has it replaced by the maximum coordinate
        /// value of its first signal.
        /// </summary>
        public void SetDensityUp(float fltUp)
        {
            this.m_AlgParam.m_fltStatUp = fltUp;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                DensityAlgorithm algorithm = base.Algorithms[i] as DensityAlgorithm;
                if (algorithm == null)
                {
                    continue;
                }
                algorithm.SetDensityUp(fltUp);
                if (!this.m_AlgParam.m_bAutoPickData)
                {
                    algorithm.SetDensityUp(fltUp);
                }
                else if (algorithm.SourceSignals.Count > 0)
                {
                    algorithm.SetDensityUp((float) algorithm.SourceSignals[0].GetMaxCoordValue());
                }
            }
        }

        /// <summary>
        /// Pushes the flag to every density algorithm. Nothing else is pushed when auto-pick is
        /// turned on.
        /// </summary>
        public void SetAutoPickData(bool bAutoPick)
        {
            this.m_AlgParam.m_bAutoPickData = bAutoPick;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                DensityAlgorithm algorithm = base.Algorithms[i] as DensityAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetAutoPickData(bAutoPick);
                }
            }
            // When auto-pick is turned off, the stored manual range is sent back to the algorithms
            // so they stop using limits taken from their signals.
            if (!bAutoPick)
            {
                this.SetDownAndUpValue(this.m_AlgParam.m_fltStatLow, this.m_AlgParam.m_fltStatUp);
            }
        }

        /// <summary>
        /// Sets both limits together and pushes them to every density algorithm, whatever the
        /// auto-pick flag says.
        /// </summary>
        public void SetDownAndUpValue(float fltDown, float fltUp)
        {
            this.m_AlgParam.m_fltStatLow = fltDown;
            this.m_AlgParam.m_fltStatUp = fltUp;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                DensityAlgorithm algorithm = base.Algorithms[i] as DensityAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetDownAndUpValue(fltDown, fltUp);
                }
            }
        }

        public void SetSelectKurtosis(bool bSelect)
        {
            this.m_bKurtosis = bSelect;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                DensityAlgorithm algorithm = base.Algorithms[i] as DensityAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetSelectKurtosis(bSelect);
                }
            }
        }

        public void SetSelectSkewness(bool bSelect)
        {
            this.m_bSkewness = bSelect;
            for (int i = 0; i < base.Algorithms.Count; i++)
            {
                DensityAlgorithm algorithm = base.Algorithms[i] as DensityAlgorithm;
                if (algorithm != null)
                {
                    algorithm.SetSelectSkewness(bSelect);
                }
            }
        }

        /// <summary>
        /// Returns a new list, so a caller that changes it leaves
        /// DensityAlgorithm.SupportSignalType untouched.
        /// </summary>
        protected override List<int> GetAllDesSignalID()
        {
            return new List<int>(DensityAlgorithm.SupportSignalType);
        }

        /// <summary>
        /// Passes CreateDensityAlgorithm as the factory, so algorithms created for unlinked signals
        /// get the same group settings as ones made through CreateDHAlgorithm.
        /// </summary>
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            return base.CreateAutoLinkAlgoCommon(notlinkSignals, new AutoCreateAlg(this.CreateDensityAlgorithm));
        }
    }
}
