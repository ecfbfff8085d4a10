/*
 * Strain group that owns a single StrainAlgParam object, shared by reference with every
 * StrainAlgorithm it creates. Each setter updates that shared object and also forwards the value
 * to every algorithm in the group. Loading and saving wrap the parameters in a ShakeAlgParams
 * element ahead of the base group data. Cloning gives the copy its own parameter object and
 * repoints the copied algorithms at it. LinkSourceSignal works through the first algorithm and
 * creates one when the group has none.
 */
using System.Collections.Generic;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    public class StrainGroup : Group
    {
        /// <summary>
        /// Built by the StrainAlgParam constructor, so every new group starts from the INI values
        /// until LoadGroup or a setter replaces them.
        /// </summary>
        protected StrainAlgParam m_Param = new StrainAlgParam();//应变算法参数
        
        public StrainGroup()
        {
            // Type 0 matches the value AnalysisStrain.CreateGroup accepts to build this group.
            m_GroupType = 0;
            m_GroupName = "Strain";
        }

        #region 应变算法参数设置
        public int GetChnId()
        {
            return m_Param.ChnId;
        }

        /// <summary>
        /// The foreach casts every element of Algorithms to StrainAlgorithm, so any algorithm of
        /// another type in the list raises InvalidCastException. The same holds for all the setters
        /// below and for StopSendThread.
        /// </summary>
        public void SetChnId(int chnId)
        {
            m_Param.ChnId = chnId;
            foreach (StrainAlgorithm alg in Algorithms)
            {
                alg.SetChnId(chnId);
            }
        }

        public float GetMinPPV()
        {
            return m_Param.MinPPV;
        }

        public void SetMinPPV(float minPPV)
        {
            m_Param.MinPPV = minPPV;
            foreach (StrainAlgorithm alg in Algorithms)
            {
                alg.SetMinPPV(minPPV);
            }
        }

        public int GetRealTimePackage()
        {
            return m_Param.RealTimePackage;
        }

        public void SetRealTimePackage(int realTimePackage)
        {
            m_Param.RealTimePackage = realTimePackage;
            foreach (StrainAlgorithm alg in Algorithms)
            {
                alg.SetRealTimePackage(realTimePackage);
            }
        }

        public int GetCyclePackage()
        {
            return m_Param.CyclePackage;
        }

        public void SetCyclePackage(int cyclePackage)
        {
            m_Param.CyclePackage = cyclePackage;
            foreach (StrainAlgorithm alg in Algorithms)
            {
                alg.SetCyclePackage(cyclePackage);
            }
        }

        public string GetTargetHostIP()
        {
            return m_Param.TargetHostIp;
        }

        public void SetTargetHostIp(string targetHostIp)
        {
            m_Param.TargetHostIp = targetHostIp;
            foreach (StrainAlgorithm alg in Algorithms)
            {
                alg.SetTargetHostIp(targetHostIp);
            }
        }

        public int GetRealTimeTargetPort()
        {
            return m_Param.RealTimeTargetPort;
        }

        public void SetRealTimeTargetPort(int realTimeTargetPort)
        {
            m_Param.RealTimeTargetPort = realTimeTargetPort;
            foreach (StrainAlgorithm alg in Algorithms)
            {
                alg.SetRealTimeTargetPort(realTimeTargetPort);
            }
        }

        public int GetCycleTargetPort()
        {
            return m_Param.CycleTargetPort;
        }

        public void SetCycleTargetPort(int cycleTargetPort)
        {
            m_Param.CycleTargetPort = cycleTargetPort;
            foreach (StrainAlgorithm alg in Algorithms)
            {
                alg.SetCycleTargetPort(cycleTargetPort);
            }
        }

        /// <summary>
        /// Forwards to each algorithm. StrainPanel calls this before relinking signals.
        /// </summary>
        public void StopSendThread()
        {
            foreach (StrainAlgorithm alg in Algorithms)
            {
                alg.StopSendThread();
            }
        }


        #endregion

        /// <summary>
        /// Only type 0 yields an algorithm; any other value returns null without creating anything.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            switch (t)
            {
                case 0:
                    return CreateStrainAlgorithm();
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Parameters are read before base.LoadGroup runs, so they are already set while the base
        /// loads the rest of the group. When the ShakeAlgParams node is absent, the INI-based
        /// constructor values stay in effect.
        /// </summary>
        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            XmlNode nodeAlgParams =  node.SelectSingleNode("ShakeAlgParams");
            if (nodeAlgParams != null)
            {
                m_Param.ReadAlgParam(nodeAlgParams);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            // The parameter element is appended before base.SaveGroup adds its own content,
            // keeping it ahead of the base data that LoadGroup's SelectSingleNode later searches.
            XmlElement nodeAlgParams = node.OwnerDocument.CreateElement("ShakeAlgParams");
            m_Param.SaveAlgParam(nodeAlgParams);
            node.AppendChild(nodeAlgParams);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // Assumes base.Clone returns a StrainGroup; the "as" result is used without a null
            // check.
            Group group = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            StrainGroup strainGroup = group as StrainGroup;
            // The clone gets its own copy of the parameters, shared with the clone's algorithms.
            strainGroup.m_Param = m_Param.Clone();
            foreach (var alg in strainGroup.Algorithms)
            {
                // Algorithms of other types in the clone are skipped rather than cast.
                StrainAlgorithm strainAlg = alg as StrainAlgorithm;
                if (strainAlg != null)
                {
                    strainAlg.m_Param = strainGroup.m_Param;
                }
            }
            return strainGroup;
        }

        /// <summary>
        /// With no algorithms, CreateStrainAlgorithm also registers the new one through
        /// AddAlgorithm, so after this call the group always has at least one. With several
        /// algorithms, only the first is linked, and it must be a StrainAlgorithm.
        /// </summary>
        public List<Signal> LinkSourceSignal(List<SignalChannel> lstSignal)
        {
            StrainAlgorithm alg =null;
            if (Algorithms.Count == 0)
            {
                alg = CreateStrainAlgorithm();
            }
            else
            {
                alg = Algorithms[0] as StrainAlgorithm;
            }
            return alg.LinkSourceSignal(lstSignal);
        }

        /// <summary>
        /// The algorithm receives the group's own parameter object rather than a copy. It is
        /// assigned before InitialAlgorithm, so initialisation already sees the group's settings.
        /// </summary>
        public StrainAlgorithm CreateStrainAlgorithm()
        {
            StrainAlgorithm strainAlg = new StrainAlgorithm();
            strainAlg.m_Param = m_Param;
            InitialAlgorithm(strainAlg);
            AddAlgorithm(strainAlg);
            return strainAlg;
        }

        /// <summary>
        /// Returns false if the base comparison fails, if the other group is not a StrainGroup, or
        /// if any of the seven parameters differs.
        /// </summary>
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            StrainGroup strainGroup = group as StrainGroup;
            if (strainGroup == null)
            {
                return false;
            }
            if (!strainGroup.m_Param.IsSameParam(m_Param))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first StrainAlgorithm in the list, or null when there is none, since
        /// List.Find returns the default value on no match.
        /// </summary>
        public StrainAlgorithm GetStrainAlgorithm()
        {
            return (StrainAlgorithm)Algorithms.Find(F => F is StrainAlgorithm);
        }
    }

}
