/*
 * Manages a set of smoothing-filter algorithms that share one parameter set. New algorithms take a
 * clone of the group's parameters. Each setter writes the group's value first and then passes it
 * to every member that is a SmoothFilterAlgorithm. The parameters are saved and loaded as a
 * "SmoothFilterParam" child element, next to whatever the base Group stores.
 */
using System.Xml;
using DHCompute;

namespace Algorithm
{
    public class SmoothFilterGroup : Group
    {
        public SmoothFilterParam m_SmoothParam;

        public SmoothFilterGroup()
        {
            // This is the same type code that CreateDHAlgorithm accepts; a request for any other
            // type code gets null.
            m_GroupType = 39;
            m_SmoothParam = new SmoothFilterParam();
        }

        public SmoothFilterAlgorithm CreateSmoothAlgorithm()
        {
            SmoothFilterAlgorithm info = new SmoothFilterAlgorithm();

            // The algorithm gets its own Clone of the group parameters, so later group changes
            // reach it only through the Set methods below.
            info.m_SmoothParam = m_SmoothParam.Clone();

            this.InitialAlgorithm(info);
            base.AddAlgorithm(info);

            return info;
        }
        public override DHAlgorithm CreateDHAlgorithm(int type)
        {
            if (type == 39)
                return CreateSmoothAlgorithm();
            return null;
        }
        public void DelAlgBySignal(Signal _signal)
        {
            if (_signal == null)
                return;

            // Counting down keeps the indices still to be visited valid if DeleteAlgorithm removes
            // the entry from m_Algorithms.
            for (int j = m_Algorithms.Count - 1; j >= 0; j--)
            {
                bool del = false;
                for (int k = 0; k < this.m_Algorithms[j].SourceSignals.Count; k++)
                {
                    // Signals are matched by serial number, and one matching source is enough to
                    // delete the algorithm. UpdateGroup then runs once, after all deletions.
                    if (this.m_Algorithms[j].SourceSignals[k].GetSerialNumber() == _signal.GetSerialNumber())
                    {
                        del = true;
                        break;
                    }
                }
                if (del)
                {
                    this.DeleteAlgorithm(this.m_Algorithms[j]);
                }
            }
            this.UpdateGroup();
        }

        public override void SaveGroup(XmlElement node)
        {
            // The parameter element is appended before base.SaveGroup adds its own content.
            // LoadGroup looks it up by name directly under the same node.
            XmlElement xmlparam = node.OwnerDocument.CreateElement("SmoothFilterParam");

            m_SmoothParam.SaveParam(xmlparam);

            node.AppendChild(xmlparam);

            base.SaveGroup(node);
        }
        public override void LoadGroup(XmlNode node, string analysisDir, bool isNew, bool isOnLine)
        {
            XmlNode xmlparam = node.SelectSingleNode("SmoothFilterParam");

            // If the element is missing, the current parameters are kept, for example the
            // constructor defaults.
            if (xmlparam != null)
                m_SmoothParam.LoadParam(xmlparam);

            base.LoadGroup(node, analysisDir, isNew, isOnLine);
        }
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string directory, bool bNew)
        {
            Group g = base.Clone(cloneParentAnalysis, passparam, directory, bNew);

            SmoothFilterGroup s = g as SmoothFilterGroup;

            // This relies on base.Clone returning a SmoothFilterGroup; if it does not, s is null
            // and this line throws.
            s.m_SmoothParam = m_SmoothParam.Clone();

            return s;
        }

        public int GetSmoothPoint()
        {
            return m_SmoothParam.m_SmoothPoint;
        }
        public void SetSmoothPoint(int smoothPoint)
        {
            // The group value is written even when the group has no algorithms, so algorithms
            // created later start with it. Members that are not SmoothFilterAlgorithm are skipped.
            m_SmoothParam.m_SmoothPoint = smoothPoint;

            foreach (DHAlgorithm alg in m_Algorithms)
            {
                SmoothFilterAlgorithm s = alg as SmoothFilterAlgorithm;
                if (s != null)
                    s.SetSmoothPoint(smoothPoint);
            }
        }
        public bool GetDelMaxMin()
        {
            return m_SmoothParam.m_bDelMaxMin;
        }
        public void SetDelMaxMin(bool isDel)
        {
            m_SmoothParam.m_bDelMaxMin = isDel;

            foreach (DHAlgorithm alg in m_Algorithms)
            {
                SmoothFilterAlgorithm s = alg as SmoothFilterAlgorithm;
                if (s != null)
                    s.SetDelMaxMin(isDel);
            }
        }
        public bool GetDelMin()
        {
            return m_SmoothParam.m_bDelMin;
        }
        public void SetDelMin(bool isDel)
        {
            m_SmoothParam.m_bDelMin = isDel;

            foreach (DHAlgorithm alg in m_Algorithms)
            {
                SmoothFilterAlgorithm s = alg as SmoothFilterAlgorithm;
                if (s != null)
                    s.SetDelMin(isDel);
            }
        }
        public bool GetDelMax()
        {
            return m_SmoothParam.m_bDelMax;
        }
        public void SetDelMax(bool isDel)
        {
            m_SmoothParam.m_bDelMax = isDel;

            foreach (DHAlgorithm alg in m_Algorithms)
            {
                SmoothFilterAlgorithm s = alg as SmoothFilterAlgorithm;
                if (s != null)
                    s.SetDelMax(isDel);
            }
        }

        public override bool IsSameParamGroup(Group group)
        {
            // The base comparison runs first. The type check and the parameter comparison run only
            // when the base comparison passes.
            if (!base.IsSameParamGroup(group))
            {
                return false;
            }

            SmoothFilterGroup s = group as SmoothFilterGroup;
            if (s == null)
                return false;

            return s.m_SmoothParam.IsSameParam(this.m_SmoothParam);
        }
    }
}
