/*
 * Runs a group whose algorithms count cycles, all sharing one parameter value that the group owns.
 * The group keeps that parameter, gives each algorithm it creates its own copy, and writes the
 * parameter to XML ahead of the base group data on save. When the value changes through
 * SetKeyValue, the new value is pushed to every algorithm already created.
 */
using System.Xml;

namespace Algorithm
{
    public class CycleCounterGroup : Group
    {
        private CycleCounterAlgParam m_CycleCounterParam;

        public CycleCounterGroup()
        {
            // The same type code that CreateDHAlgorithm accepts; any other code makes that method
            // return null.
            m_GroupType = 25;
            m_CycleCounterParam = new CycleCounterAlgParam();
        }

        public CycleCounterAlgorithm CreateCycleCounterAlgorithm()
        {
            CycleCounterAlgorithm pCycleCountAlg = null;
            pCycleCountAlg = new CycleCounterAlgorithm();
            // The algorithm gets its own copy, so later edits reach it only through SetKeyValue.
            pCycleCountAlg.m_CycleCountParam = m_CycleCounterParam.Clone();
            base.InitialAlgorithm(pCycleCountAlg);
            AddAlgorithm(pCycleCountAlg);
            return pCycleCountAlg;
        }                 

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            if (t == 25)
                return CreateCycleCounterAlgorithm();
            return null;
        }

        public override void LoadGroup(XmlNode node, string strAnalysisDir, bool isNew, bool isOnLine)
        {
            // The parameter is read before the base group data; if the element is absent the
            // current value is kept, which is 0 for a new group.
            XmlNode xmlnode = node.SelectSingleNode(CycleCounterAlgParam.XML_CYCLECOUNTERALGPARAM);
            if (xmlnode != null)
            {
                m_CycleCounterParam.LoadAlgParam(xmlnode);
            }
            base.LoadGroup(node, strAnalysisDir,  isNew,  isOnLine);
        }

        public override void SaveGroup(XmlElement node)
        {
            XmlElement xmlnode = node.OwnerDocument.CreateElement(CycleCounterAlgParam.XML_CYCLECOUNTERALGPARAM);
            node.AppendChild(xmlnode);
            m_CycleCounterParam.SaveAlgParam(xmlnode);
            base.SaveGroup(node);
        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passParam, string directory, bool isNew)
        {
            // Requires base.Clone to return a CycleCounterGroup, otherwise the cast yields null
            // and the next line throws; the parameter is copied so the clone does not share it.
            CycleCounterGroup cyclecountergroup =  base.Clone(cloneParentAnalysis, passParam, directory, isNew) as CycleCounterGroup;
            cyclecountergroup.m_CycleCounterParam = m_CycleCounterParam.Clone();
            return cyclecountergroup;
        }

        public float GetKeyValue()
        {
            return m_CycleCounterParam.m_fltValveValue;

        }

        public void SetKeyValue(float count)
        {
            // An exactly equal value returns early and no algorithm is touched. The loop casts
            // each entry, so every member of Algorithms must be a CycleCounterAlgorithm.
            if (GetKeyValue() == count)
            {
                return;
            }
            m_CycleCounterParam.m_fltValveValue = count;
            foreach (CycleCounterAlgorithm algorithm in Algorithms)
            {
                algorithm.SetKeyValue(count);
            }
        }

        public override bool IsSupportEditMath()
        {

            return true;
        }


    }



}
