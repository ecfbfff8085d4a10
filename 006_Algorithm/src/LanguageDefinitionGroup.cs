/*
 * Holds a group-level LanguageDefinitionParam template, gives each LanguageDefinitionAlgorithm it
 * creates its own clone, and saves the template as a "LanguageDefinitionParam" XML child ahead of
 * the base group data. Its setters write the template and then push the same value to every
 * algorithm in the group, and each algorithm applies it and resets its signals and files.
 */
using System;
using ObdeVio;
using System.Xml;

namespace Algorithm
{
    public class LanguageDefinitionGroup : Group
    {
        private LanguageDefinitionParam m_AlgParam;

        public LanguageDefinitionGroup()
        {
            //1、算法编辑器界面关联算法索引定义
            m_GroupType = 7;
            m_AlgParam = new LanguageDefinitionParam();
        }

        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            // Only type 5, the m_AlgorithmType of LanguageDefinitionAlgorithm, is built; any other
            // type returns null.
            if (type == 5)
                return CreateLanguageDefinitionAlgorithm();
            return null;
        }

        public LanguageDefinitionAlgorithm CreateLanguageDefinitionAlgorithm()
        {
            LanguageDefinitionAlgorithm psAlg = new LanguageDefinitionAlgorithm();
            // A clone, so editing one algorithm's parameters changes neither the template nor the
            // other algorithms; the group setters still override every member.
            psAlg.m_AlgParam = m_AlgParam.Clone();
            InitialAlgorithm(psAlg);
            AddAlgorithm(psAlg);
            return psAlg;
        }

        public override void LoadGroup(XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            // The element is optional; without it the template keeps its values.
            XmlNode eleCNode = node.SelectSingleNode("LanguageDefinitionParam");
            if (eleCNode != null)
            {
                m_AlgParam.LoadParam(eleCNode);
            }
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            XmlElement eleCNode = node.OwnerDocument.CreateElement("LanguageDefinitionParam");
            m_AlgParam.SaveParam(eleCNode);
            node.AppendChild(eleCNode);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, String strDirectory, bool bNew)
        {
            Group result = base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew);
            LanguageDefinitionGroup psGroup = result as LanguageDefinitionGroup;
            // The cloned group gets its own copy of the template rather than sharing this one.
            psGroup.m_AlgParam = m_AlgParam.Clone();
            return psGroup;
        }

        public void SetSoundFieldType(int soundFieldType)
        {
            m_AlgParam.m_SoundFieldType = soundFieldType;
            // The foreach casts each member to LanguageDefinitionAlgorithm, so every algorithm in
            // the group has to be of that type or the cast throws.
            foreach (LanguageDefinitionAlgorithm alg in Algorithms)
            {
                alg.SetSoundFieldType(soundFieldType);
            }
        }

        public int GetSoundFieldType()
        {
            return m_AlgParam.m_SoundFieldType;
        }

        public void SetStartFreq(float startFreq)
        {
            m_AlgParam.m_StartFreq = startFreq;
            foreach (LanguageDefinitionAlgorithm alg in Algorithms)
            {
                alg.SetStartFreq(startFreq);
            }
        }

        public float GetStartFreq()
        {
            return m_AlgParam.m_StartFreq;
        }

        public void SetEndFreq(float endFreq)
        {
            m_AlgParam.m_EndFreq = endFreq;
            foreach (LanguageDefinitionAlgorithm alg in Algorithms)
            {
                alg.SetEndFreq(endFreq);
            }
        }

        public float GetEndFreq()
        {
            return m_AlgParam.m_EndFreq;
        }
    }
}
