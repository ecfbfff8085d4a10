/*
 * Adds the FFT signal type code to the base view's m_DesSignalId list on construction.
 */
using Algorithm;
using ZalneBex;

namespace CommonReport.Stat
{
    class FFTStatView : BaseStatView
    {
        private const int FFTSignalType = 12;

        public FFTStatView()
        {
            m_DesSignalId.Add(FFTSignalType);
        }
    }
}
