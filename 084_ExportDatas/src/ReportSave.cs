/*
 * Saves the signals of a DataExport as a report. Save copies the export's file name, extension,
 * time and project, sets the parameters through InitParams, creates a PickData and calls the
 * virtual SaveData. In this class SaveData reaches FileSaveAsReport, which returns -1 without
 * writing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObdeVio;
using ExportDatas.Source.DataExport;
using ExportDatas.Source.PickData;

namespace ExportDatas
{
    class ReportSave : Save
    {
        protected bool m_IsFirst = true;
        protected Algorithm.FindPeakVally m_fpv = new Algorithm.FindPeakVally();
        public ReportSave()
        {
        }

        public int Save(Source.DataExport.DataExport dataExport, StrList fns = null)
        {
            m_FileName = dataExport.m_FileName;
            m_FileExt = dataExport.m_FileExt;
            m_FileDT = dataExport.m_FileDT;
            m_Project = dataExport.m_Project;
            InitParams(dataExport.m_ExportParam, dataExport.m_UseSelParam, dataExport.m_BaseControl, dataExport.m_Signals);

            m_PickData = new PickData(dataExport.m_ExportParam);
            // With no signals, 2 is returned before any progress bar starts.
            if (m_Signals.Count <= 0)
            {
                return 2;
            }
            // The progress bar starts only for large exports: 10 signals over 1 s at 100,000 Hz
            // give 10 × 100,001 = 1,000,010 steps, which is above 500,000.
            long StepCount = (long)(Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime))) + 1;
            if (m_SignalCount * StepCount > 500000)
            {
                ProgressBarUtil.StartProcessBar();
            }
            m_IsFirst = true;
            return SaveData(dataExport.m_BaseControl);
        }

        protected void InitParams(Algorithm.ExportParam exportParam, ExportDataPlugin.ExportUserSelTmpParam exportUserSelTmpParam,
            ViewControl.CommonControl baseControl,
            List<Algorithm.Signal> signals)
        {
            m_ExportParam = exportParam;
            m_UseSelParam = exportUserSelTmpParam;
            m_Signals = signals;
            m_SignalCount = m_Signals.Count;
            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;

            // m_DataQuery is set only when the control implements ISignalInfoQuery, and
            // m_ChatShortName only when a control is given; otherwise both keep the values they
            // already had.
            if (baseControl is Algorithm.ISignalInfoQuery)
            {
                m_DataQuery = baseControl as Algorithm.ISignalInfoQuery;
            }
            if (baseControl != null)
            {
                m_ChatShortName = baseControl.ChatShortName;
            }
        }

        protected virtual int SaveData(ViewControl.CommonControl baseControl)
        {
            return FileSaveAsReport(baseControl);
        }

        private int FileSaveAsReport(ViewControl.CommonControl baseControl)
        {
            return -1;
        }
    }
}
