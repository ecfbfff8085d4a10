/*
 * Implements the DataExport steps by handing each one to a single Report instance. InitParam
 * passes the base class's control, project and export settings, the progress-bar callbacks and the
 * cancel check. SelectFileName stores the chosen name in m_FileName.
 */
using ViewControl;
using System.Windows;
using CommonReport;
using System.Runtime.CompilerServices;

namespace ExportData
{
    internal class ReportWrapper : DataExport
    {
        /// <summary>
        /// The same instance serves all three overrides, so any state Report keeps from InitParam
        /// is still there when the later calls run.
        /// </summary>
        private Report m_Report = new Report();
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override bool InitParam()
        {
            bool flag;
            flag = m_Report.InitParam(m_BaseControl,
                m_Project,
                m_ExportParam,
                m_UseSelParam,
                StartProcessBar,
                CloseProcessBar,
                ResetProcessBar,
                DisplayProcessBar,
                IsExportCanceled);
            return flag;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SelectFileName()
        {
            m_FileName = m_Report.SelectFileName();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override int SaveData(CommonControl baseControl)
        {
            int res;
            res = m_Report.SaveData(baseControl);
            return res;
        }
    }
}
