/*
 * Applies a run operation to the loaded project instead of writing a data file. Save repeats the
 * setup of the other savers: it copies the file settings, runs InitParams, estimates the sample
 * count and checks the progress bar threshold. SaveData then runs FileSaveAsCyteTro, which picks
 * delete, combine, resample or intercept from m_ExportParam.m_RunAction. It calls the matching
 * m_Project method with ranges taken from m_UseSelParam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Algorithm;
using ObdeVio;
using ExportDatas.Source.DataExport;
using ExportDatas.Source.PickData;
using ExportDataPlugin;
using ViewControl;

namespace ExportDatas
{
    internal class CyteTroSave:Save
    {
        protected bool m_IsFirst = true;
        protected FindPeakVally m_fpv = new FindPeakVally();

        public CyteTroSave()
        {
        }

        /// <summary>
        /// Returns ER_NoData when no signals are selected, so a run operation happens only when at
        /// least one signal is selected.
        /// </summary>
        public int Save(DataExport dataExport, StrList fns = null)
        {
            m_FileName = dataExport.m_FileName;
            m_FileExt = dataExport.m_FileExt;
            m_FileDT = dataExport.m_FileDT;
            m_Project = dataExport.m_Project;
            InitParams(dataExport.m_ExportParam, dataExport.m_UseSelParam, dataExport.m_BaseControl, dataExport.m_Signals);
            m_PickData = new PickData(dataExport.m_ExportParam);
            if (m_Signals.Count <= 0)
            {
                return (int)ExportResult.ER_NoData;
            }
            long dataCount = 0;
            if (m_Signals[0].IsBlcokSerial())
            {
                dataCount = m_Signals[0].GetMaxScreenSize();
            }
            else
            {
                dataCount = (long)Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            }
            if (m_SignalCount * dataCount > 500000)
            {
                ProgressBarUtil.StartProcessBar();
            }

            m_IsFirst = true;

            return SaveData(dataCount, fns);
        }

        protected void InitParams(ExportParam exportParam, ExportUserSelTmpParam exportUserSelTmpParam, CommonControl baseControl, List<Algorithm.Signal> signals)
        {
            m_ExportParam = exportParam;
            m_UseSelParam = exportUserSelTmpParam;
            m_Signals = signals;
            m_SignalCount = m_Signals.Count;
            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;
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
            return FileSaveAsCyteTro();
        }

        /// <summary>
        /// Returns ER_Cancel when there is no project; every other path returns ER_OK.
        /// </summary>
        private int FileSaveAsCyteTro()
        {
            if (m_Project == null)
            {
                return (int)ExportResult.ER_Cancel;
            }

            // Delete receives the whole start/end range list, and combine receives its own run
            // list.
            if (m_ExportParam.m_RunAction == RunOperator.Del)
            {
                m_Project.DeleteRunData(m_UseSelParam.m_lstStartEnd);
            }
            else if (m_ExportParam.m_RunAction == RunOperator.Combine)
            {
                m_Project.CombineRunData(m_UseSelParam.m_lstCombineRun);
            }
            else
            {
                // Resample and intercept use only the first range, so m_lstStartEnd must hold at
                // least one entry for these actions, or indexing throws.
                double dbStart = m_UseSelParam.m_lstStartEnd[0].m_StartTime;
                double dbEnd = m_UseSelParam.m_lstStartEnd[0].m_EndTime;
                if (m_ExportParam.m_RunAction == RunOperator.ReSample)
                {
                    int instantIndex = 0;
                    // With IsAllBlock set, the instant index is 0 and the flag itself is passed
                    // on; otherwise the current m_InstantIndex is used.
                    if (m_ExportParam.IsAllBlock)
                    {
                        instantIndex = 0;
                    }
                    else
                    {
                       instantIndex = m_InstantIndex;
                    }
                    m_Project.ResampleRun(m_ExportParam.SampleFreq, instantIndex, dbStart, dbEnd, m_ExportParam.IsAllBlock);
                }
                else if (m_ExportParam.m_RunAction == RunOperator.Intercept)
                {
                    m_Project.IntercepteRun ("", m_InstantIndex, dbStart, dbEnd, true);
                }
            }
            return (int)ExportResult.ER_OK;
        }
    }
}
