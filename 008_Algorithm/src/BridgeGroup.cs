/*
 * A group that owns one parameter object and one sender and shares both with each BridgeAlgorithm
 * it creates. ReadDataFromFile rebuilds the setup: it deletes all algorithms, reloads the
 * parameters and makes a single new algorithm wired to them. Host and port setters write the
 * shared parameters and forward to each algorithm, and InitPackage and CancelUDP likewise fan out
 * to every algorithm. The file also holds the type constants and the plugin entry point that
 * builds the analysis and, when asked, its panel.
 */
using System.Collections.Generic;
using System.Xml;
using ObdeVio;
namespace Algorithm
{
    public class BridgeGroup : Group
    {
        /// <summary>
        /// Created once per group and kept across ReadDataFromFile calls, so each new algorithm
        /// reuses the same sender.
        /// </summary>
        private SendUDPData m_SendUDPData;
        protected BridgeAlgParam m_Param = new BridgeAlgParam();
        public BridgeGroup()
            : base()
        {
            m_GroupType = BridgeDefine.BRIDGE_GROUP;
            m_GroupName = "Bridge";
            m_SendUDPData = new SendUDPData();
        }

        public void ReadDataFromFile(List<Signal> lstSignal)
        {
            DeleteAllAlgorithm();
            m_Param.ReadDataFromFile(lstSignal);
            BridgeAlgorithm alg = CreateBridgeAlgorithm();
            alg.SetParam(m_Param, m_SendUDPData);
        }

        public string GetTargetHostIP()
        {
            return m_Param.TargetHostIp;
        }
        public void SetTargetHostIp(string targetHostIp)
        {
            m_Param.TargetHostIp = targetHostIp;
            // The group value is set first and then each algorithm's, which keeps both in step
            // through the shared parameter object.
            foreach (BridgeAlgorithm bridgeAlg in Algorithms)
            {
                bridgeAlg.SetTargetHostIp(targetHostIp);
            }
        }
        public int GetTargetPort()
        {
            return m_Param.TargetPort;
        }

        public void SetTargetPort(int port)
        {
            m_Param.TargetPort = port;
            foreach (BridgeAlgorithm bridgeAlg in Algorithms)
            {
                bridgeAlg.SetTargetPort(port);
            }
        }

        public void InitPackage()
        {
            foreach (BridgeAlgorithm bridgeAlg in Algorithms)
            {
                bridgeAlg.InitPackage();
            }
        }

        public void CancelUDP()
        {
            foreach (BridgeAlgorithm bridgeAlg in Algorithms)
            {
                bridgeAlg.StopSendThread();
                // Clearing sources makes PrepareAlg and UpdateDataSource skip this algorithm until
                // InitPackage adds one again.
                bridgeAlg.SourceSignals.Clear();
            }
        }
        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            if (t == BridgeDefine.BRIDGE_ALGORITHM)
            {
                return CreateBridgeAlgorithm();
            }
            return null;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // Reads the same element name that SaveGroup writes.
            XmlNode paramNode = node.SelectSingleNode("BridgeAlgorithmParam");
            if (paramNode != null)
            {
                m_Param.ReadAlgParam(paramNode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            XmlElement paramNode = node.OwnerDocument.CreateElement("BridgeAlgorithmParam");
            m_Param.SaveAlgParam(paramNode);
            node.AppendChild(paramNode);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group computegroup = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            BridgeGroup tmpGroup = computegroup as BridgeGroup;
            // The clone points at the same parameter object, not a copy.
            tmpGroup.m_Param = m_Param;
            return computegroup;
        }
        public BridgeAlgorithm CreateBridgeAlgorithm()
        {
            BridgeAlgorithm alg = new BridgeAlgorithm();
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }
        public override bool IsSameParamGroup(Group group)
        {
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }
            // Any BridgeGroup that passes the base check counts as the same; parameters are not
            // compared.
            BridgeGroup tmp = group as BridgeGroup;
            if (tmp == null)
            {
                return false;
            }
            return true;
        }
    }

    public class BridgeDefine
    {
        internal const string ANALYSIS_BRIDGE = "6E494663-1894-4DC9-B090-0051D76DE31E";

        /// <summary>
        /// Group and algorithm types share the value 0; each is checked only by its own factory
        /// method.
        /// </summary>
        internal const int BRIDGE_GROUP = 0;
        internal const int BRIDGE_ALGORITHM = 0;
    }
    public class _AnalysisPlugin : PluginInterface
    {

        public override Analysis GetAnalysis(XmlNode node)
        {
            AnalysisBridge cup = new AnalysisBridge();
            cup.Init(node);
            return cup;
        }

        public override PluginInfo GetPluginInfo(ref AnalysisMainForm mainForm, bool noForm = true, string modulename = "")
        {
            // With noForm the caller gets no panel, only the plugin info.
            if (noForm)
                mainForm = null;
            else
                mainForm = new BridgePanel();
            return new PluginInfo()
            {
                Key = ObdeVio.ExtFun.ToGuid(BridgeDefine.ANALYSIS_BRIDGE),
                Name = ObdeVio.MultiLanguage.GetText(53261),
                Icon = "/AnalysisBridge;Component/Source/Images/AnalysisBridge.png"
            };
        }
    }
}
