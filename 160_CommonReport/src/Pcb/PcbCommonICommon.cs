/*
 * Declares IPcbView, a view set up from report parameters and a chart, and the AnalysisRule
 * choice.
 */
namespace CommonReport.Pcb
{
    using PreviewControl;
    using System.Windows.Controls;

    interface IPcbView
    {
        void SetParam(ReportParam reportParam, PcbCommonChart pcbCommonChart);

        UserControl GetUserControl();
        void Dispose();
    }

    enum AnalysisRule
    {
        PcbThickness,
        SelfDefine
    }
}
