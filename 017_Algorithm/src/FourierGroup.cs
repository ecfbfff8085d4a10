/*
 * Keeps one FourierParam set for a group of Fourier algorithms and gives each algorithm it creates
 * its own clone of that set, so later edits to the group's parameters leave existing algorithms
 * unchanged. Clone, SaveGroup and LoadGroup extend the base Group handling by also copying,
 * writing or reading these parameters.
 */
using DHCompute;
using System.Collections.Generic;
using System.Xml;
using FuntionLib;
using System.Windows;
using System.Windows.Controls;

namespace Algorithm
{
    internal class FourierGroup : Group
    {
        public FourierParam m_FourierParam = null;

        public FourierGroup()
        {
            m_FourierParam = new FourierParam();
            m_GroupName = ObdeVio.MultiLanguage.GetText(30002);
            m_GroupType = 23;
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            // If the base clone is not a FourierGroup, the method returns null rather than a clone
            // without its parameters.
            FourierGroup clone = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as FourierGroup;
            if (clone != null)
            {
                clone.m_FourierParam = m_FourierParam.Clone();
                return clone;
            }
            return null;
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            int nType = t;
            // Only type 23, the value the constructor sets as m_GroupType, yields an algorithm;
            // any other type gives null.
            if (nType == 23)
            {
                return CreateFourierAlgorithm();
            }
            return null;
        }

        public FourierAlgorithm CreateFourierAlgorithm()
        {
            FourierAlgorithm alg = new FourierAlgorithm();
            alg.m_FourierParam = m_FourierParam.Clone();
            InitialAlgorithm(alg);
            AddAlgorithm(alg);

            return alg;
        }

        public override void SaveGroup(XmlElement node)
        {
            //保存组信息
            base.SaveGroup(node);

            //保存组参数
            XmlElement elParamsNode = node.OwnerDocument.CreateElement("FourierParam");
            m_FourierParam.SaveParam(elParamsNode);
            node.AppendChild(elParamsNode);
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            //加载组信息
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);

            //加载组参数
            XmlNode nodeParam = node.SelectSingleNode("FourierParam");
            // If the FourierParam element is missing, the current parameters, which are the
            // constructor defaults for a fresh group, stay unchanged.
            if (nodeParam != null)
            {
                m_FourierParam.LoadParam(nodeParam);
            }
        }

        public override bool IsSupportEditMath()
        {
            return true;
        }

        protected override List<int> GetAllDesSignalID()
        {
            List<int> allDesSignalID = new List<int>();
            // AddRange copies the IDs into a new list, so callers can change the result without
            // altering SupportSignalType.
            allDesSignalID.AddRange(FourierAlgorithm.SupportSignalType);
            return allDesSignalID;
        }

        protected override List<Signal> CreateAutoLinkAlgo(List<Signal> notlinkSignals)
        {
            // Passing CreateFourierAlgorithm as the factory means any algorithm made this way gets
            // its own parameter clone and is added to this group.
            return CreateAutoLinkAlgoCommon(notlinkSignals, CreateFourierAlgorithm);
        }
    }
}
