/*
 * Holds one FFTAlgorithm per signal and passes each parameter change and each sample preparation
 * on to all of them. SetParam rebuilds the list, so earlier parameters are replaced rather than
 * merged. Cursor queries look for the algorithm whose source signal is the same object as the one
 * asked for.
 */
using System.Collections.Generic;

namespace ViewControl
{
    class FFTGroup
    {
        List<FFTAlgorithm> m_lstFTT;
        public FFTGroup()
        {
            m_lstFTT = new List<FFTAlgorithm>();
        }
        /// <summary>
        /// Any existing algorithms are disposed and cleared first, so null or an empty list leaves
        /// the group empty instead of keeping the old set. Otherwise the list follows the input
        /// order, one algorithm per signal, all with the same settings.
        /// </summary>
        public void SetParam(List<Algorithm.Signal> lstSignal, bool isAverage, int analysisBlockSize, int windowType, int overLap,float geZhi)
        {
            Dispose();

            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }

            FFTAlgorithm fttAlg;
            foreach (Algorithm.Signal signal in lstSignal)
            {
                fttAlg = new FFTAlgorithm(signal, isAverage, analysisBlockSize, windowType, overLap, geZhi);
                m_lstFTT.Add(fttAlg);
            }
        }
        public void SetIsAverage(bool isAverage)
        {
            foreach (FFTAlgorithm fttAlg in m_lstFTT)
            {
                fttAlg.SetIsAverage(isAverage);
            }
        }

        public void SetAnalysisBlockSize(int analysisBlockSize)
        {
            foreach (FFTAlgorithm fttAlg in m_lstFTT)
            {
                fttAlg.SetAnalysisBlockSize(analysisBlockSize);
            }
        }

        public void SetOverLap(int overLap)
        {
            foreach (FFTAlgorithm fttAlg in m_lstFTT)
            {
                fttAlg.SetOverLap(overLap);
            }
        }

        public void SetGeZhi(float getZhi)
        {
            foreach (FFTAlgorithm fttAlg in m_lstFTT)
            {
                fttAlg.SetGeZhi(getZhi);
            }
        }

        public void SetWindowType(int windowType)
        {
            foreach (FFTAlgorithm fttAlg in m_lstFTT)
            {
                fttAlg.SetWindowType(windowType);
            }
        }

        public void PrepareSample()
        {
            foreach (FFTAlgorithm fttAlg in m_lstFTT)
            {
                fttAlg.PrepareSample();
            }
        }

        /// <summary>
        /// Matches by reference and stops at the first hit; with no match both outputs stay 0 and
        /// it returns false. The return value comes only from the amplitude lookup; the phase
        /// call's result is not used.
        /// </summary>
        public bool GetCursorValue(Algorithm.Signal signal, int dataIndex, out float ampValue, out float PhaseValue)
        {
            ampValue = 0;
            PhaseValue = 0;
            bool ret = false;

            foreach (FFTAlgorithm fttAlg in m_lstFTT)
            {
                if (fttAlg.m_SourceSignal == signal)
                {
                    ret = fttAlg.GetAmpData(dataIndex, out ampValue);
                    fttAlg.GetPhaseData(dataIndex, out PhaseValue);
                    break;
                }
            }
            return ret;
        }
        /// <summary>
        /// Each algorithm is disposed before the list is cleared, and the list object itself is
        /// kept, so SetParam can refill the same group afterwards.
        /// </summary>
        public void Dispose()
        {
            if (m_lstFTT != null)
            {
                foreach (FFTAlgorithm fttAlg in m_lstFTT)
                {
                    fttAlg.Dispose();
                }
                m_lstFTT.Clear();
            }
        }
    }
}
