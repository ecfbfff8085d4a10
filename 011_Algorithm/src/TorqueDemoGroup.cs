using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// The torque demo group (DemoMathDefine.TORQUE_GROUP): one TorqueDemoParam is the template of
    /// every TorqueDemoAlgorithm it creates, and each setter passes the value on to them.
    /// </summary>
    public class TorqueDemoGroup : Group
    {
        protected TorqueDemoParam m_TorqueParam = new TorqueDemoParam();

        public TorqueDemoGroup()
        {
            m_GroupType = DemoMathDefine.TORQUE_GROUP;
        }

        public TorqueDemoAlgorithm CreateTorqueAlgorithm()
        {
            TorqueDemoAlgorithm alg = new TorqueDemoAlgorithm();
            alg.m_TorqueParam = m_TorqueParam.Clone();
            InitialAlgorithm(alg);
            AddAlgorithm(alg);
            return alg;
        }

        public override DHAlgorithm CreateDHAlgorithm(int algType)
        {
            if (algType == DemoMathDefine.TORQUE_ALGORITHM)
            {
                return CreateTorqueAlgorithm();
            }
            return null;
        }

        public override void SaveGroup(XmlElement node)
        {
            XmlElement paramNode = node.OwnerDocument.CreateElement(TorqueDemoParam.TORQUEPARAM);
            m_TorqueParam.SaveParamNode(paramNode);
            node.AppendChild(paramNode);
            base.SaveGroup(node);
        }

        public override void LoadGroup(XmlNode node, string analysisDir, bool isNew, bool isOnLine)
        {
            XmlNode paramNode = node.SelectSingleNode(TorqueDemoParam.TORQUEPARAM);
            if (paramNode != null)
            {
                m_TorqueParam.LoadParamNode(paramNode);
            }
            base.LoadGroup(node, analysisDir, isNew, isOnLine);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string directory, bool isNew)
        {
            TorqueDemoGroup cloneGroup = base.Clone(cloneParentAnalysis, passparam, directory, isNew) as TorqueDemoGroup;
            if (cloneGroup != null)
            {
                cloneGroup.m_TorqueParam = m_TorqueParam.Clone();
            }
            return cloneGroup;
        }

        public override bool IsSameParamGroup(Group group)
        {
            TorqueDemoGroup torqueGroup = group as TorqueDemoGroup;
            return base.IsSameParamGroup(group) && torqueGroup != null && torqueGroup.m_TorqueParam.IsSampleParam(m_TorqueParam);
        }

        public float GetPosion() { return m_TorqueParam.m_Posion; }
        public float GetElasticity() { return m_TorqueParam.m_Elasticity; }
        public float GetOutsideDia() { return m_TorqueParam.m_OutsideDia; }
        public float GetInsideDia() { return m_TorqueParam.m_InsideDia; }

        public void SetPosion(float posion)
        {
            m_TorqueParam.m_Posion = posion;
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                TorqueDemoAlgorithm torqueAlg = alg as TorqueDemoAlgorithm;
                if (torqueAlg != null)
                    torqueAlg.SetPosion(posion);
            }
        }

        public void SetElasticity(float elasticity)
        {
            m_TorqueParam.m_Elasticity = elasticity;
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                TorqueDemoAlgorithm torqueAlg = alg as TorqueDemoAlgorithm;
                if (torqueAlg != null)
                    torqueAlg.SetElasticity(elasticity);
            }
        }

        public void SetOutsideDia(float outsideDia)
        {
            m_TorqueParam.m_OutsideDia = outsideDia;
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                TorqueDemoAlgorithm torqueAlg = alg as TorqueDemoAlgorithm;
                if (torqueAlg != null)
                    torqueAlg.SetOutsideDia(outsideDia);
            }
        }

        public void SetInsideDia(float insideDia)
        {
            m_TorqueParam.m_InsideDia = insideDia;
            foreach (DHAlgorithm alg in m_Algorithms)
            {
                TorqueDemoAlgorithm torqueAlg = alg as TorqueDemoAlgorithm;
                if (torqueAlg != null)
                    torqueAlg.SetInsideDia(insideDia);
            }
        }
    }
}
