/*
 * Pairs an integer position with a float value.
 */
namespace CommonReport.TorreVia
{
    using Algorithm;
    using CommonReport;
    using System.Windows.Controls;

    public struct PosAndValue
    {
        public int nPos;
        public float dValue;
    }
}
