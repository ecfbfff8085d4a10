/*
 * Report page that, on export, collects the project's active running signals of type 1 into the
 * export parameters' different-sample-frequency signal list. SetParam only stores the project, so
 * it must run before FillData.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Algorithm;
using Display;
using PreviewControl;
using System.Windows.Threading;
using ObdeVio;
using ExportDataPlugin;
using FenbeVel;

namespace CommonReport.DifferentSamplefreq
{
    /// <summary>
    /// DifferentSamplefreq.xaml 的交互逻辑
    /// </summary>
    public partial class DifferentSamplefreqView : UserControl, IReport
    {
        private IProject _project = null;
        public DifferentSamplefreqView()
        {
            InitializeComponent();
        }

        public void SetParam(IProject _IProject, CommonChart commonChart, DataPreview dataPreview)
        {
            _project = _IProject;
        }

        public bool FillData(ExportUserSelTmpParam param)
        {
            // The list is cleared first so that repeated exports do not accumulate signals from
            // earlier calls.
            param.m_DifferentSamplefreqSignallst.Clear();
            List<int> _signalType = new List<int>() { 1 };
            // The lookup fills the cleared list by reference, and FillData reports true whatever
            // it finds.
            _project.FindActiveRunSignal(_signalType, ref param.m_DifferentSamplefreqSignallst);
            return true;
        }
        public void Dispose()
        {
        }
        public UserControl GetUserControl()
        {
            return this;
        }
    }
}
