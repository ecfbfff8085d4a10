/*
 * Prepares one export run from a DataExport and then hands off to SaveData. Save first copies the
 * file-naming fields and parameters into the inherited Save state and builds the PickData reader.
 * It then estimates how many points the first signal spans over the selected range. When signals ×
 * points exceeds 500000 it opens a progress bar, and it returns whatever SaveData gives back.
 * SaveData is virtual and returns -1 here, so the real writing happens in an override that relies
 * on every field Save has just filled.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using ObdeVio;
using Algorithm;
using ZaldeRia;
using ViewControl;
using ExportDatas.Source.DataExport;
using ExportDatas.Source.ReadData;
using Language = ObdeVio.MultiLanguage;
using ExportDataPlugin;
namespace ExportDatas
{
    class MatLabSave : Save
    {
        /// <summary>
        /// Reset to true by Save just before SaveData runs, so each run starts with it set.
        /// </summary>
        protected bool m_IsFirst = true;
        public MatLabSave()
        {

        }
        /// <summary>
        /// Returns INTERNALERROR when the signal list is empty; otherwise the result of SaveData.
        /// </summary>
        public int Save(DataExport dataExport, StrList fns = null)
        {
            m_FileName = dataExport.m_FileName;
            m_FileExt = dataExport.m_FileExt;
            m_FileDT = dataExport.m_FileDT;
            m_Project = dataExport.m_Project;
            InitParams(dataExport.m_ExportParam, dataExport.m_UseSelParam, dataExport.m_BaseControl, dataExport.m_Signals);
            // Built after InitParams and from the same ExportParam, so the inherited PickData
            // helper has a reader to configure for each pick.
            m_PickData = new Source.PickData.PickData(dataExport.m_ExportParam);
            if (m_Signals.Count <= 0)
            {
                return (int)EXPORTRESUTL.INTERNALERROR;
            }

            // The point count comes from the first signal alone and is passed to SaveData as the
            // count for the whole export.
            long dataCount = 0;
            if (m_Signals[0].IsBlcokSerial())
            {
                dataCount = m_Signals[0].GetMaxScreenSize();
            }
            else if (m_Signals[0].IsStatSerial())
            {
                CalCanDataCount(m_Signals[0], out dataCount, m_InstantIndex);
            }
            else
            {
                // Both ends of the range are included: for example, 1000 Hz over 0 to 2 s gives
                // ceil(2000) + 1 = 2001 points.
                dataCount = (long)Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            }
            // Example: 10 signals × 50,001 points = 500,010 exceeds 500000, so the progress bar is
            // shown.
            if (m_SignalCount * dataCount > 500000)//百万点
            {
                ProgressBarUtil.StartProcessBar();//通知UI线程弹出进度条界面
            }
            m_IsFirst = true;
            return SaveData(dataCount, fns);
        }
        /// <summary>
        /// A null baseControl is allowed: m_DataQuery is set only when it implements
        /// ISignalInfoQuery, and m_ChatShortName only when it is non-null; m_BaseControl itself is
        /// not assigned here.
        /// </summary>
        protected void InitParams(ExportParam exportParam, ExportUserSelTmpParam exportUserSelTmpParam, CommonControl baseControl, List<Signal> signals)
        {
            m_ExportParam = exportParam;
            m_UseSelParam = exportUserSelTmpParam;
            m_Signals = signals;

            m_SignalCount = m_Signals.Count;
            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;
            m_InstantIndex = m_UseSelParam.m_nInstantIndex;

            if (baseControl is ISignalInfoQuery)
            {
                m_DataQuery = baseControl as ISignalInfoQuery;
            }
            if (baseControl != null)
            {
                m_ChatShortName = baseControl.ChatShortName;
            }
        }
        protected virtual int SaveData(long dataCount, StrList fns = null)
        {
            return -1;
        }
    }
}
