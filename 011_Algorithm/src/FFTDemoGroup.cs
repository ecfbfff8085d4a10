/*
 * Manages a group of FFT demo algorithms that share one FFTParam template. CreateFFTAlogrithm
 * gives each new algorithm its own copy of the template and registers it with the group. The
 * window-type and block-size setters change the template first, then push the same value to every
 * FFTDemoAlgorithm already in m_Algorithms, so old and new algorithms stay consistent. SaveGroup
 * and LoadGroup store the template as an FFTAlgParam child before handing the rest to the base
 * class. Clone and IsSameParamGroup extend the base behaviour with the template.
 */
using System.Xml;
using AnalysisInterface;

namespace Algorithm
{
    public class FFTDemoGroup : Group
    {
        /// <summary>
        /// Template for every algorithm this group creates; algorithms receive clones of it, not
        /// this object.
        /// </summary>
        protected FFTParam m_FFTAlgParam = new FFTParam();
        //---------------------------------------------------------------
        public FFTDemoAlgorithm CreateFFTAlogrithm()
        {
            // The new algorithm gets a separate FFTParam object from Clone, so later changes to
            // the template reach it only through the setters below.
            FFTDemoAlgorithm fftAlgorithm = new FFTDemoAlgorithm
            {
                m_FFTParam = m_FFTAlgParam.Clone()
            };
            InitialAlgorithm(fftAlgorithm);
            AddAlgorithm(fftAlgorithm);

            return fftAlgorithm;
        }

        //------------------------------------------------------------------------
        public override DHAlgorithm CreateDHAlgorithm(int algType)
        {
            DHAlgorithm dhAlg = null;
            // Only algType 0 is mapped; any other value falls through and returns null.
            switch (algType)
            {
                case 0:
                    dhAlg = CreateFFTAlogrithm();
                    break;
            }

            return dhAlg;
        }
        //--------------------------------------------------------------------------------
        public override void SaveGroup(XmlElement node)
        {
            // The element is created from the node's own document so it can be appended to node;
            // the parameter child is written before the base class adds its content.
            XmlElement FFTParamNode = node.OwnerDocument.CreateElement(FFTParam.FFTALGPARAM);
            m_FFTAlgParam.SaveAlgParam(FFTParamNode);
            node.AppendChild(FFTParamNode);
            base.SaveGroup(node);
        }

        //---------------------------------------------------------------------------------
        public override void LoadGroup(XmlNode node, string analysisDir, bool isNew, bool isOnLine)
        {
            // Finds a direct child named FFTAlgParam; if it is absent, the template keeps its
            // current values, such as the constructor default block size of 1024.
            XmlNode paramNode = node.SelectSingleNode(FFTParam.FFTALGPARAM);
            if (paramNode != null)
            {
                m_FFTAlgParam.LoadAlgParam(paramNode);
            }
            base.LoadGroup(node, analysisDir, isNew, isOnLine);
        }
        //-----------------------------------------------------------------------------------------
        public override Group Clone(Analysis cloneParentAnalysis, PassParam passparam,  string directory, bool isNew)
        {
            // If base.Clone returns something other than an FFTDemoGroup, the cast yields null and
            // null is returned.
            FFTDemoGroup cloneGroup = base.Clone(cloneParentAnalysis, passparam, directory, isNew) as FFTDemoGroup;
            if(cloneGroup != null)
            {
                // Gives the clone its own FFTParam object instead of whatever it holds after
                // base.Clone.
                cloneGroup.m_FFTAlgParam = m_FFTAlgParam.Clone();
            }
            
            return cloneGroup;
        }
        //-----------------------------------------------------------------------------------
        public WIN_TYPE GetWindowType()
        {
            return m_FFTAlgParam.m_WindowParam.m_nWinType;
        }
        //----------------------------------------------------------------------------------
        public void SetWindowType(WIN_TYPE winType)
        {
            m_FFTAlgParam.m_WindowParam.m_nWinType = winType;
            // Non-FFT algorithms in the group are skipped by the as-cast.
            for(int i = 0; i < m_Algorithms.Count; i++)
            {
                FFTDemoAlgorithm fftAlg = m_Algorithms[i] as FFTDemoAlgorithm;
                if(fftAlg != null)
                {
                    fftAlg.SetWindowType(winType);
                }
            }
        }
        //--------------------------------------------------------------------------------
        public int GetAnalysisBlockSize()
        {
            return m_FFTAlgParam.m_nAnalysisBlockSize;
        }
        //------------------------------------------------------------------------------
        public void SetAnalysisBlockSize(int nBlockSize)
        {
            m_FFTAlgParam.m_nAnalysisBlockSize = nBlockSize;
            for(int i = 0; i< m_Algorithms.Count; i ++)
            {
                FFTDemoAlgorithm fftAlg = m_Algorithms[i] as FFTDemoAlgorithm;
                if(fftAlg != null)
                {
                    fftAlg.SetAnalysisBlockSize(nBlockSize);
                }
            }
        }
        //------------------------------------------------------------------------------
        public override bool IsSameParamGroup(Group group)
        {
            // Both the base check and the FFT parameter comparison must pass; a group that is not
            // an FFTDemoGroup gives false.
            if (base.IsSameParamGroup(group))
            {
                FFTDemoGroup fftGroup = group as FFTDemoGroup;
                if (fftGroup != null)
                {
                    return fftGroup.m_FFTAlgParam.IsSameParam(m_FFTAlgParam);
                }
            }
            return false;
        }
        //-------------------------------------------------------------------------------
    }
}
