/*
 * Keeps one hammer parameter set per group and hands a copy of it to each hammer algorithm the
 * group creates, so the group's params act as the template for new algorithms. Each Set method
 * writes the template first and then pushes the same value into every HammerAlgorithm already held
 * in m_Algorithms, which keeps existing and future algorithms in step. SaveGroup and LoadGroup
 * store the params in a HammerAlgParam child element next to the base group data. Clone and
 * IsSameParamGroup extend the base behaviour so that these params are carried over and compared as
 * well.
 */
namespace Algorithm
{
    public class HammerGroup : Group
    {
        /// <summary>
        /// Template params: the getters read them, the setters change them, and
        /// CreateHammerAlogrithm clones them into each new algorithm.
        /// </summary>
        protected HammerParam m_HammerAlgParam;
        public HammerGroup()
        {
            // Group type 0; CreateDHAlgorithm likewise treats algorithm type 0 as the hammer
            // algorithm.
            this.m_GroupType = 0;
            this.m_GroupName = "Hammer";
            m_HammerAlgParam = new HammerParam();
        }

        public HammerAlgorithm CreateHammerAlogrithm() //create algorithm
        {
            HammerAlgorithm alg = new HammerAlgorithm();
            // The algorithm gets the result of Clone rather than the group's own param object, so
            // later changes reach it only through the loops in the Set methods.
            alg.m_HammerParam = this.m_HammerAlgParam.Clone();

            // Base initialisation runs first; the algorithm is then registered in m_Algorithms,
            // which is what lets the Set methods update it later.
            InitialAlgorithm(alg);
            this.AddAlgorithm(alg);
            return alg;
        }
        public override DHAlgorithm CreateDHAlgorithm(int algType)
        {
            DHAlgorithm dhAlgorithm = null;
            // Only type 0 is handled; any other value returns null, so callers must check the
            // result.
            switch (algType)
            {
                case 0: dhAlgorithm = this.CreateHammerAlogrithm(); break;
                default: break;
            }
            return dhAlgorithm;
        }
        public override void SaveGroup(System.Xml.XmlElement node)
        {
            // The params go into a HammerAlgParam child that is appended before the base group
            // data; LoadGroup looks up this same element name.
            System.Xml.XmlElement hammerNode = node.OwnerDocument.CreateElement("HammerAlgParam");
            this.m_HammerAlgParam.SaveAlgParam(hammerNode);
            node.AppendChild(hammerNode);

            base.SaveGroup(node);
        }

        public override void LoadGroup(System.Xml.XmlNode node, string analysisDir, bool isNew, bool isOnLine)
        {
            System.Xml.XmlNode hammerNode = node.SelectSingleNode("HammerAlgParam");
            // When the element is absent, the group keeps the params it already holds, for example
            // the constructor defaults of a new group.
            if (hammerNode != null)
            {
                this.m_HammerAlgParam.LoadAlgParam(hammerNode);
            }
            base.LoadGroup(node, analysisDir, isNew, isOnLine);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string directory, bool isNew)
        {
            // If base.Clone returns something that is not a HammerGroup, the as-cast yields null
            // and null is returned.
            HammerGroup cloneGroup = base.Clone(cloneParentAnalysis, passparam, directory, isNew) as HammerGroup;
            if (cloneGroup != null)
            {
                // The clone gets the result of Clone on this group's params instead of the field
                // value that base.Clone left in it.
                cloneGroup.m_HammerAlgParam = this.m_HammerAlgParam.Clone();
            }
            return cloneGroup;
        }
        #region  set and get param
        public WIN_TYPE GetWindowType()
        {
            return this.m_HammerAlgParam.m_WinType;
        }
        /// <summary>
        /// Every setter in this region follows the same pattern: update the template, then loop
        /// over m_Algorithms and forward the value to each entry that is a HammerAlgorithm. Other
        /// entries are skipped, and no range checks are made here.
        /// </summary>
        public void SetWindowType(WIN_TYPE winType)
        {
            this.m_HammerAlgParam.m_WinType = winType;
            for (int i = 0; i < this.m_Algorithms.Count; i++)
            {
                HammerAlgorithm alg = this.m_Algorithms[i] as HammerAlgorithm;
                if (alg != null)
                {
                    alg.SetWindowType(winType);
                }
            }
        }

        public int GetAnalysisBlockSize()
        {
            return m_HammerAlgParam.m_nAnalysisBlockSize;
        }
        public void SetAnalysisBlockSize(int nBlockSize)
        {
            m_HammerAlgParam.m_nAnalysisBlockSize = nBlockSize;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                HammerAlgorithm alg = m_Algorithms[i] as HammerAlgorithm;
                if (alg != null)
                {
                    alg.SetAnalysisBlockSize(nBlockSize);
                }
            }
        }
        public AVERAGE_TYPE GetAverageType()
        {
            return m_HammerAlgParam.m_AverageType;
        }

        public void SetAverageType(AVERAGE_TYPE averageType)
        {
            m_HammerAlgParam.m_AverageType = averageType;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                HammerAlgorithm alg = m_Algorithms[i] as HammerAlgorithm;
                if (alg != null)
                {
                    alg.SetAverageTyp(averageType);
                }
            }
        }

        public int GetAverageCount()
        {
            return m_HammerAlgParam.m_AverageCount;
        }

        public void SetAverageCount(int averagecount)
        {
            m_HammerAlgParam.m_AverageCount = averagecount;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                HammerAlgorithm alg = m_Algorithms[i] as HammerAlgorithm;
                if (alg != null)
                {
                    alg.SetAverageCount(averagecount);
                }
            }
        }

        public int GetOverlap()
        {
            return m_HammerAlgParam.m_Overlap;
        }

        public void SetOverlap(int overlap)
        {
            m_HammerAlgParam.m_Overlap = overlap;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                HammerAlgorithm alg = m_Algorithms[i] as HammerAlgorithm;
                if (alg != null)
                {
                    alg.SetOverlap(overlap);
                }
            }
        }

        public float GetSeparateCount()
        {
            return m_HammerAlgParam.m_SeparateCount;
        }

        public void SetSeparateCount(float SeparateCount)
        {
            m_HammerAlgParam.m_SeparateCount = SeparateCount;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                HammerAlgorithm alg = m_Algorithms[i] as HammerAlgorithm;
                if (alg != null)
                {
                    alg.SetSeparateCount(SeparateCount);
                }
            }
        }

        public int GetSpectrumType()
        {
            return m_HammerAlgParam.m_SpectrumType;
        }

        public void SetSpectrumType(int spectrumtype)
        {
            m_HammerAlgParam.m_SpectrumType = spectrumtype;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                HammerAlgorithm alg = m_Algorithms[i] as HammerAlgorithm;
                if (alg != null)
                {
                    alg.SetSpectrumType(spectrumtype);
                }
            }
        }

        public float GetExpvalue()
        {
            return m_HammerAlgParam.m_Expvalue;
        }

        public void SetExpvalue(float expvalue)
        {
            m_HammerAlgParam.m_Expvalue = expvalue;
            for (int i = 0; i < m_Algorithms.Count; i++)
            {
                HammerAlgorithm alg = m_Algorithms[i] as HammerAlgorithm;
                if (alg != null)
                {
                    alg.SetExpvalue(expvalue);
                }
            }
        }
        #endregion
        /// <summary>
        /// Two groups match only when the base comparison succeeds, the other group is a
        /// HammerGroup, and its params compare equal through IsSameParam.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (base.IsSameParamGroup(group) == false)
            {
                return false;
            }
            HammerGroup hammerGroup = group as HammerGroup;
            if (hammerGroup == null)
            {
                return false;
            }

            return hammerGroup.m_HammerAlgParam.IsSameParam(this.m_HammerAlgParam);
        }
    }
}
