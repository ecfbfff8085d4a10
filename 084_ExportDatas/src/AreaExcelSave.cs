/*
 * Exports the user's selected areas to an Excel sheet. Save copies the file and parameter fields
 * from a DataExport, estimates the point count from the first signal, and starts the progress bar
 * for large exports. It then calls the virtual SaveData. In this class, SaveData writes a
 * three-column table with one row per name: the name, the selected time span and the rounded area.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExportDatas
{
    /// <summary>
    /// 保存为Excel格式的类
    /// </summary>
    internal class AreaExcelSave : Save
    {
        /// <summary>
        /// Save sets this back to true just before it calls SaveData.
        /// </summary>
        protected bool m_IsFirst = true;
        protected Algorithm.FindPeakVally m_fpv = new Algorithm.FindPeakVally();

        public AreaExcelSave()
        {

        }
        /// <summary>
        /// Returns 2 when there are no signals. Otherwise it returns SaveData's result, which is
        /// always 0 in this class.
        /// </summary>
        public int Save(Source.DataExport.DataExport dataExport, ObdeVio.StrList fns = null)
        {
            m_FileName = dataExport.m_FileName;
            m_FileExt = dataExport.m_FileExt;
            m_FileDT = dataExport.m_FileDT;
            m_Project = dataExport.m_Project;


            InitParams(dataExport.m_ExportParam
                , dataExport.m_UseSelParam
                , dataExport.m_BaseControl
                , dataExport.m_Signals
                );
            m_PickData = new Source.PickData.PickData(dataExport.m_ExportParam);
            // m_Signals is only assigned by InitParams, so this check must come after it. The
            // lines below index signal 0, which needs at least one signal.
            if (m_Signals.Count <= 0)
            {
                return 2;
            }

            long dataCount = 0;
            if (m_Signals[0].IsBlcokSerial())
            {
                dataCount = m_Signals[0].GetMaxScreenSize();
            }
            else
            {
                // Points across the selected span, with both ends included. For example, 1000 Hz
                // over 0 to 2.5 s gives ceil(2500) + 1 = 2501.
                dataCount = (long)Math.Ceiling(m_Signals[0].GetSampleFreq() * (m_EndTime - m_StartTime)) + 1;
            }

            // For example, 3 signals of 200000 points each is 600000, which is above the limit and
            // shows the bar.
            if (m_SignalCount * dataCount > 500000)
            {
                ProgressBarUtil.StartProcessBar();
            }

            m_IsFirst = true;
            return SaveData(dataCount, fns);

        }

        /// <summary>
        /// m_DataQuery is assigned only when the control implements ISignalInfoQuery. ChatShortName
        /// is read only for a non-null control. The time range always comes from the user
        /// selection.
        /// </summary>
        protected void InitParams(Algorithm.ExportParam exportParam
            , ExportDataPlugin.ExportUserSelTmpParam exportUserSelTmpParam
            , ViewControl.CommonControl baseControl
            , List<Algorithm.Signal> signals)
        {
            m_ExportParam = exportParam;
            m_UseSelParam = exportUserSelTmpParam;
            m_Signals = signals;
            m_SignalCount = m_Signals.Count;
            m_StartTime = m_UseSelParam.m_dbBeginTime;
            m_EndTime = m_UseSelParam.m_dbEndTime;
            if (baseControl is Algorithm.ISignalInfoQuery)
            {
                m_DataQuery = baseControl as Algorithm.ISignalInfoQuery;
            }
            if (baseControl != null)
                m_ChatShortName = baseControl.ChatShortName;
        }
        /// <summary>
        /// This version ignores dataCount and fns and writes the area table directly.
        /// </summary>
        protected virtual int SaveData(long dataCount, ObdeVio.StrList fns = null)
        {
            return FileSaveAsAreaExcel();
        }

        /// <summary>
        /// 保存成 Excel
        /// </summary>
        /// <returns></returns>
        private int FileSaveAsAreaExcel()
        {
            double sepTime = m_EndTime - m_StartTime;
            List<double> Area = m_UseSelParam.Area;
            List<string> strName = m_UseSelParam.StrName;
            int i;

            // One header row plus one row per name. Area is read with the same index, so it must
            // hold at least as many entries as StrName.
            int rowCount = strName.Count + 1;
            int colCount = 3;
            int[] CellTypes = new int[] { };
            object[,] objs = new object[rowCount, colCount];
            objs[0, 0] = ObdeVio.MultiLanguage.GetText(419);
            objs[0, 1] = ObdeVio.MultiLanguage.GetText(529);
            objs[0, 2] = ObdeVio.MultiLanguage.GetText(10415);
            for (i = 0; i < strName.Count; i++)
            {
                objs[i + 1, 0] = strName[i];
                // Every row gets the same span; a selection from 1.0 to 3.5 s gives 2.5.
                objs[i + 1, 1] = sepTime;
                // Rounded to m_ExportParam.DigitalCount digits.
                objs[i + 1, 2] = ObdeVio.ExtFun.Round(Area[i], m_ExportParam.DigitalCount);                

            }
            MSOffice.MSExcel.DataGridExport(m_FileName, rowCount, colCount, objs, CellTypes);
            // Reached only if the export call returns without throwing.
            return 0;
        }
    }
}
