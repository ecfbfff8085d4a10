/*
 * Keeps one torque parameter set per group (outside diameter, inside diameter, elasticity and
 * Posion) and builds torque algorithms that each get their own clone of it. CreateTorqueAlgorithm
 * clones the group's current parameters into a new algorithm, then initializes it and registers it
 * through the base class. The setters change the group copy and push the new value into every
 * TorqueAlgorithm already in m_Algorithms, so existing algorithms stay in step. Loading, saving,
 * cloning and comparison each extend the base behaviour with the "TorqueParam" set.
 */
using System.Collections.Generic;

using System.Xml;

namespace Algorithm
{
    public class TorqueGroup : Group
    {
        //定义公式组需要的参数
        public TorqueParam m_TorqueParam = null;
        //参数默认值
        public static TorqueParam m_StaticParam = null;

        #region Create

        public TorqueGroup()
            : base()
        {
            // Type 18 is the same value CreateDHAlgorithm accepts, which ties this group to its
            // torque algorithm.
            m_GroupType = 18;

            //创建公式组需要的参数类
            m_TorqueParam = new TorqueParam();

            //其他默认参数的赋值
            if (m_StaticParam != null)
                m_TorqueParam = m_StaticParam.Clone() as TorqueParam;
        }

        #endregion Create

        #region public创建算法

        /// <summary>
        /// 创建函数处理工具，如HS、VSR等
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            // Only type 18 is handled; any other type returns null and creates nothing.
            if (type == 18)
                return CreateTorqueAlgorithm();

            return null;
        }

        public TorqueAlgorithm CreateTorqueAlgorithm()
        {
            TorqueAlgorithm pAlg = new TorqueAlgorithm();
            // Each algorithm gets its own copy, so later changes to the group's parameters reach
            // it only through the Set methods below.
            pAlg.m_TorqueParam = m_TorqueParam.Clone() as TorqueParam;

            base.InitialAlgorithm(pAlg);
            base.AddAlgorithm(pAlg);

            return pAlg;
        }
        #endregion

        #region public文件读写

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            XmlNode xDefNode = node.SelectSingleNode("TorqueParam");
            // If the node has no TorqueParam child, the current values (defaults or the static
            // copy) are kept.
            if (xDefNode != null)
            {
                m_TorqueParam.LoadParamNode(xDefNode);
            }

            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            XmlElement elementGroup = null;

            // The element is created from the node's owner document so it can be appended there;
            // it is written on every save.
            elementGroup = node.OwnerDocument.CreateElement("TorqueParam");
            m_TorqueParam.SaveParamNode(elementGroup);
            node.AppendChild(elementGroup);

            base.SaveGroup(node);
        }

        #endregion

        #region public逻辑

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group pRet = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            // This relies on base.Clone returning a TorqueGroup, and the parameters are cloned so
            // the copy and the source do not share them.
            TorqueGroup pTorqueGroup = pRet as TorqueGroup;

            //参数组对象
            pTorqueGroup.m_TorqueParam = m_TorqueParam.Clone() as TorqueParam;

            return pTorqueGroup;
        }

        #endregion

        public float GetOutsideDia()
        {
            return m_TorqueParam.fltOutsideDia;
        }

        public void SetOutsideDia(float _OutsideDia)
        {
            m_TorqueParam.fltOutsideDia = _OutsideDia;
            // Algorithms that are not TorqueAlgorithm fail the as-cast and are skipped.
            foreach (DHAlgorithm pAlg in m_Algorithms)
            {
                TorqueAlgorithm pAlgorithm = pAlg as TorqueAlgorithm;
                if (pAlgorithm != null)
                    pAlgorithm.SetOutsideDia(_OutsideDia);
            }
        }

        public float GetInsideDia()
        {
            return m_TorqueParam.fltInsideDia;
        }

        public void SetInsideDia(float _InsideDia)
        {
            m_TorqueParam.fltInsideDia = _InsideDia;
            foreach (DHAlgorithm pAlg in m_Algorithms)
            {
                TorqueAlgorithm pAlgorithm = pAlg as TorqueAlgorithm;
                if (pAlgorithm != null)
                    pAlgorithm.SetInsideDia(_InsideDia);
            }
        }

        public float GetElasticity()
        {
            return m_TorqueParam.fltElasticity;
        }

        public void SetElasticity(float _Elasticity)
        {
            m_TorqueParam.fltElasticity = _Elasticity;
            foreach (DHAlgorithm pAlg in m_Algorithms)
            {
                TorqueAlgorithm pAlgorithm = pAlg as TorqueAlgorithm;
                if (pAlgorithm != null)
                    pAlgorithm.SetElasticity(_Elasticity);
            }
        }

        public float GetPosion()
        {
            return m_TorqueParam.fltPosion;
        }

        public void SetPosion(float _Posion)
        {
            m_TorqueParam.fltPosion = _Posion;
            foreach (DHAlgorithm pAlg in m_Algorithms)
            {
                TorqueAlgorithm pAlgorithm = pAlg as TorqueAlgorithm;
                if (pAlgorithm != null)
                    pAlgorithm.SetPosion(_Posion);
            }
        }

        /// <summary>
        /// 判断其他对象参数组是否相同
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public override bool IsSameParamGroup(Group group)
        {
            // The base check runs first, then the type check, then the torque parameters are
            // compared.
            if (!base.IsSameParamGroup(group))
                return false;

            TorqueGroup pTorqueGroup = group as TorqueGroup;
            if (pTorqueGroup == null)
                return false;

            return (pTorqueGroup.m_TorqueParam.IsSameParam(m_TorqueParam));
        }
        /// <summary>
        /// 分析数学支持主从参数编辑
        /// </summary>
        /// <returns>返回支持</returns>
        public override bool IsSupportEditMath()
        {
            // Always true, with no condition.
            return true;
        }
        /// <summary>
        /// 获取所有可以作为目标(Des)信号的SignalID
        /// </summary>
        /// <returns>返回所有可以作为目标(Des)信号的SignalID</returns>
        protected override List<int> GetAllDesSignalID()
        {
            List<int> supportSignal = new List<int>();
            // A new list is filled, so callers can change it without touching
            // TorqueAlgorithm.SupportSignalType.
            supportSignal.AddRange(TorqueAlgorithm.SupportSignalType);
            return supportSignal;
        }

        /// <summary>
        /// 创建自动链接算法
        /// </summary>
        /// <param name="notlinkSignals">输入未链接的信号列表</param>
        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // CreateTorqueAlgorithm is passed as the factory, so each auto-linked algorithm is
            // created with a clone of the group's parameters and registered.
            return CreateAutoLinkAlgoCommon(notlinkSignals, CreateTorqueAlgorithm);
        }
    }
}
