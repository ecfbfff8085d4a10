/*
 * Report exporter that hands every step to a CommonReport.Report: initialisation, choosing the
 * file name and saving. The report receives the progress bar's start, close, reset, display and
 * cancel-query functions as delegates.
 */
using Algorithm;
using CommonReport;
using ObdeVio;
using FenbeVel;
using ExportDataPlugin;
using System;
using ViewControl;

namespace ExportDatas.Source.DataExport
{
    class ReportExport : DataExport
    {
        CommonReport.Report m_Report = null;
        public ReportExport()
        {
            m_Report = new CommonReport.Report();
        }

        protected override bool InitParam()
        {
            bool result = m_Report.InitParam(m_BaseControl, m_Project, m_ExportParam, m_UseSelParam,
                new Action(ProgressBarUtil.StartProcessBar),
                new Action(ProgressBarUtil.CloseProcessBar),
                new Action(ProgressBarUtil.ResetProcessBar),
                new Action<int, string>(ProgressBarUtil.DisplayProcessBar),
                new Func<bool>(ProgressBarUtil.IsExportCanceled));
            return result;
        }

        protected override void SelectFileName()
        {
            // Whatever name the report returns becomes m_FileName; an empty name stops Save.
            m_FileName= m_Report.SelectFileName();
        }

        protected override int SaveData()
        {
            int re = m_Report.SaveData(this.m_BaseControl);
            return re;
        }
    }
}
