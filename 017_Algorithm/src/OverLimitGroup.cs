/*
 * Holds one shared over-limit parameter set for a group and builds over-limit algorithms that each
 * receive a clone of it. The parameter is read from or written to an OverLimitParam child element
 * before the base group data is handled. The setters change the group's copy first and then push
 * the same value to every algorithm already in Algorithms. This keeps existing algorithms in step
 * with the group.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Xml;

using DHCompute;

namespace Algorithm
{
    class OverLimitGroup : Group
    {
        /// <summary>
        /// Acts as a template for new algorithms, which get a clone of it, so later edits reach
        /// existing algorithms only through the Set methods below.
        /// </summary>
        public OverLimitParam m_OverLimitParam = new OverLimitParam();

        public OverLimitGroup()
        {
            m_GroupType = 28;
        }

        /// <summary>
        /// Only ciCheckOver yields an algorithm; any other type returns null.
        /// </summary>
        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            if (type == _CheckItemEnum.ciCheckOver)
            {
                return CreateOverLimitAlgorithm();
            }
            return null;
        }

        public OverLimitAlgorithm CreateOverLimitAlgorithm()
        {
            OverLimitAlgorithm item = new OverLimitAlgorithm();
            // Gives the algorithm the result of Clone() rather than the group's own parameter
            // object.
            item.m_OverLimitParam = m_OverLimitParam.Clone();
            InitialAlgorithm(item);
            AddAlgorithm(item);
            return item;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // When the element is missing, the parameter keeps its current values.
            XmlNode overLimitNode = node.SelectSingleNode("OverLimitParam");
            if (overLimitNode != null)
            {
                m_OverLimitParam.LoadParam(overLimitNode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            // Uses the same element name that LoadGroup looks for.
            XmlElement overLimitNode = node.OwnerDocument.CreateElement("OverLimitParam");
            m_OverLimitParam.SaveParm(overLimitNode);
            node.AppendChild(overLimitNode);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            Group newClone = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            OverLimitGroup overLimitGroup = newClone as OverLimitGroup;
            // Replaces the parameter on the copy made by base.Clone with a clone of this group's.
            overLimitGroup.m_OverLimitParam = m_OverLimitParam.Clone();
            return overLimitGroup;
        }

        public override bool IsSameParamGroup(Group group)
        {
            // Groups match only when the base check passes, the other group is an OverLimitGroup,
            // and the parameters compare equal.
            if (!base.IsSameParamGroup(group)) return false;
            OverLimitGroup destGroup = group as OverLimitGroup;
            if (destGroup == null) return false;
            return destGroup.m_OverLimitParam.IsSameParam(m_OverLimitParam);
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }

        protected override List<int> GetAllDesSignalID()
        {
            List<int> signalIDs = new List<int>();
            signalIDs.AddRange(OverLimitAlgorithm.SupportSignalType);
            return signalIDs;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            return base.CreateAutoLinkAlgoCommon(notlinkSignals, CreateOverLimitAlgorithm);
        }

        public void SetAdvanceSampleTime(float time)
        {
            // The cast below requires every entry in Algorithms to be an OverLimitAlgorithm.
            m_OverLimitParam.m_AdvanceSampleTime = time;
            foreach (var item in Algorithms)
            {
                ((OverLimitAlgorithm)item).SetAdvanceSampleTime(time);
            }
        }

        public float GetAdvanceSampleTime()
        {
            return m_OverLimitParam.m_AdvanceSampleTime;
        }

        public float GetKeyValue(int level)
        {
            return m_OverLimitParam.GetKeyValue(level);
        }

        public void SetKeyValue(int level, float keyValue)
        {
            // The level is passed unchanged to the group parameter and to each algorithm.
            m_OverLimitParam.SetKeyValue(level, keyValue);
            foreach (var item in Algorithms)
            {
                ((OverLimitAlgorithm)item).SetKeyValue(level, keyValue);
            }
        }

        public int GetColor(int level)
        {
            return m_OverLimitParam.GetColor(level);
        }

        public void SetColor(int level, int color)
        {
            m_OverLimitParam.SetColor(level, color);
            foreach (var item in Algorithms)
            {
                ((OverLimitAlgorithm)item).SetColor(level, color);
            }
        }
    }
}
