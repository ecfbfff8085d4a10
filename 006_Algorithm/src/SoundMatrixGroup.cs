/*
 * Defines group type 6, which runs a single SoundMatrixAlgorithm created on first use. The
 * MatrixAlgorithm property builds, initialises, registers and links that algorithm when the group
 * holds none, then returns the first entry. CreateDHAlgorithm and Calature both go through it, so
 * either call creates the algorithm if needed, and the t argument is ignored. LoadGroup and Clone
 * add nothing beyond the base behaviour.
 */
using System.Windows.Threading;
using CommonInterface;
using System.Xml;
using System.Windows;

namespace Algorithm
{
    public class SoundMatrixGroup : Group
    {
        private SoundMatrixAlgParam m_AlgParam = new SoundMatrixAlgParam();
        private OctaveAlgParam m_OctParam = new OctaveAlgParam();

        public SoundMatrixGroup()
        {
            m_GroupType = 6;
            m_GroupName = "SoundMatrixGroup";
        }

        public override DHAlgorithm CreateDHAlgorithm(int t)
        {
            return MatrixAlgorithm;
        }

        public override void LoadGroup(System.Xml.XmlNode node, string m_strAnalysisDir, bool bNew, bool bOnLine)
        {
            base.LoadGroup(node, m_strAnalysisDir, bNew, bOnLine);

        }

        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam, string strDirectory, bool bNew)
        {
            return base.Clone(cloneParentAnalysis, passparam, strDirectory, bNew) as SoundMatrixGroup;
        }

        /// <summary>
        /// 对话框中是否使用编辑公式页
        /// </summary>
        /// <returns>yes or no</returns>
        public override bool IsSupportEditMath()
        {
            return true;
        }

        /// <summary>
        /// Creation happens only when Algorithms is null or empty. If the first entry is not a
        /// SoundMatrixAlgorithm, the cast returns null instead of throwing.
        /// </summary>
        public SoundMatrixAlgorithm MatrixAlgorithm
        {
            get
            {
                if (Algorithms == null || Algorithms.Count == 0)
                {
                    SoundMatrixAlgorithm l_pMatrixAlg = new SoundMatrixAlgorithm();
                    InitialAlgorithm(l_pMatrixAlg);
                    AddAlgorithm(l_pMatrixAlg);
                    l_pMatrixAlg.LinkSignal(null);
                }
                return Algorithms[0] as SoundMatrixAlgorithm;
            }
        }

        /// <summary>
        /// MatrixAlgorithm is read twice here; only the first read can create the algorithm.
        /// </summary>
        public void Calature()
        {
            if (MatrixAlgorithm != null)
            {
                MatrixAlgorithm.Calature();
            }
        }
    }
}
