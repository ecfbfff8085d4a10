/*
 * Pairs a source signal with a differential signal; the constructor leaves both null for callers
 * to assign.
 */
using Algorithm;

namespace CommonReport.Pcb
{
    class DifferentialItem
    {
        public Signal m_SourceSignal;
        public Signal m_DifferentialSignal;
        
        public DifferentialItem()
        {
            m_SourceSignal = null;
            m_DifferentialSignal = null;
        }
    }
}
