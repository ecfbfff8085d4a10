/*
 * Carries one named statistic with X, Y and press values as doubles, each paired with its own name
 * string.
 */
namespace CommonReport.StressCompsition
{
    using Algorithm;
    using CommonReport;
    using System.Windows.Controls;

    struct PressComOutputInfo
    {
        public string strStatName;
        public string strXName;
        public double XValue;
        public string strYName;
        public double YValue;
        public string strPressName;
        public double PressValue;
    }
}
