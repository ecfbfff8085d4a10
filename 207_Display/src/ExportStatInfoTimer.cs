/*
 * Periodically writes the statistic values of a list of line controllers to Exports\StatInfo.xlsx.
 * The constructor reads the tick interval from the hardware config and wires up the timer.
 * StartTimer and StopTimer switch it on and off, and each tick calls ExportStatInfo, which callers
 * can also invoke directly. The active line decides which statistic columns appear, and each
 * controller with a Y-axis condition adds one data row. The workbook is first written under a
 * timestamped name, then copied over StatInfo.xlsx, and the temporary file is then deleted.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using OfficeReport.Excel;
using System.IO;
using OfficeReport.Excel.Writers;
using ObdeVio;

namespace Display
{
    internal class ExportStatInfoTimer
    {
        private System.Timers.Timer m_Timer;
        protected System.Collections.Generic.List<BaseLineController> m_lstSingleLineController; 
        private global::Display.BaseChat m_Chat;
        /// <summary>
        /// Reset at init and after each export that finishes while the chat is sampling.
        /// </summary>
        private System.DateTime m_LastDateTime;

        public ExportStatInfoTimer(System.Collections.Generic.List<BaseLineController> _lstSingleLineController, global::Display.BaseChat chat)
        {
            this.m_lstSingleLineController = _lstSingleLineController;
            this.m_Chat = chat;
            InitTimer();
        }

        private void InitTimer()
        {
            ObdeVio.CommonIniFile cfg = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            // The interval is in milliseconds; 1000 is the fallback passed to ReadInt.
            int iInterval = cfg.ReadInt("SystemParameter", "StatInfoInterval", 1000);
            m_LastDateTime = DateTime.Now;
            m_Timer = new System.Timers.Timer();
            // Because no SynchronizingObject is set, Elapsed is raised on a thread-pool thread
            // rather than the caller's thread.
            m_Timer.Elapsed += new ElapsedEventHandler(m_Timer_Elapsed);
            m_Timer.Interval = iInterval;
        }

        public void StartTimer()
        {
            m_Timer.Start();
        }

        public void StopTimer()
        {
            m_Timer.Stop();
        }

        void m_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ExportStatInfo();
        }

        public void Dispose()
        {
            if (m_Timer != null)
            {
                m_Timer.Stop();
                // Unsubscribing with a new delegate instance works because delegates compare equal
                // by target and method.
                m_Timer.Elapsed -= new ElapsedEventHandler(m_Timer_Elapsed);
            }

            this.m_Timer = null;
        }

        /// <summary>
        /// Returns the first controller flagged as the active line, or the first one when none is
        /// flagged. The list must therefore be non-empty, which ExportStatInfo checks first.
        /// </summary>
        protected BaseLineController GetActiveLine()
        {
            BaseLineController ret = null;
            foreach(BaseLineController ctrl in m_lstSingleLineController)
            {
                if (ctrl.GetCondition().m_bActiveLine)
                {
                    ret = ctrl;
                    break;
                }
            }
            if (ret == null)
            {
                return m_lstSingleLineController[0];
            }
            return ret;
        }
        /// <summary>
        /// 导出统计信息接口
        /// </summary>
        public void ExportStatInfo()
        {
            if (m_lstSingleLineController.Count == 0) return;

            BaseLineController curLine = GetActiveLine();

            // If the active line has no statistic item ticked, nothing is exported.
            bool[] isShow = curLine.GetCondition().m_bStatItem;
            bool isSetted = false;
            for (int i = 0; i < isShow.Length; i++)
            {
                bool curShow = isShow[i];
                if (curShow)
                {
                    isSetted = true;
                    break;
                }
            }
            // For example, m_nDigitsY = 2 gives "{0:f2}", which turns 3.14159 into "3.14".
            string format = "{0:f" + curLine.GetCondition().m_nDigitsY + "}";

            if (!isSetted)
            {
                return;
            }
            // The name is built from month, day, hour, minute, second and tenth of a second, so
            // exports started at different moments do not collide.
            string fullFilePath = System.IO.Path.Combine(ObdeVio.Utility.BaseDir, "Exports\\" + DateTime.Now.ToString("MMddHHmmssf") + ".xlsx");
            try
            {
                OpenXmlExcel excel = new OpenXmlExcel();
                excel.CreateExcel(fullFilePath, 3);
                excel.SetSheetIndex(1, null);
                var excelRows = new System.Collections.Generic.List<ExcelRow>();
                var row = new ExcelRow();
                // The header row has a blank top-left cell, followed by each statistic selected on
                // the active line in consecutive columns starting at 2.
                int cellIndex = 2;
                AddExcelCell(1, 1, "", ref row);

                for (int i = 0; i < ViewDefine.StatItemName.Length; i++)
                {
                    if (curLine.GetCondition().m_bStatItem[i])
                    {
                        AddExcelCell(1, cellIndex, ViewDefine.StatItemName[i], ref row);
                        cellIndex++;
                    }
                }

                excelRows.Add(row);
                // Controller j goes to sheet row j + 2. A controller without a Y-axis condition is
                // skipped, which leaves its row number unused.
                for (int j = 0; j < m_lstSingleLineController.Count; j++)
                {
                    AxisDataCondition ydatacondition = m_lstSingleLineController[j].GetOriginDataCondition().m_YAxisDataCondition;
                    if (ydatacondition != null)
                    {
                        row = new OfficeReport.Excel.Writers.ExcelRow();
                        AddExcelCell(j + 2, 1, ydatacondition.m_strName + "[" + ydatacondition.m_strUnit + "]", ref row);
                        cellIndex = 2;
                        for (int i = 0; i < ViewDefine.StatItemName.Length; i++)
                        {
                            // Columns follow the active line's selection. cellIndex still advances
                            // when this controller lacks the item, so its values stay under the
                            // right headers. For example, if the active line selects items 0 and 2
                            // and this controller selects only item 2, column 2 stays empty and
                            // column 3 holds the value.
                            if (curLine.GetCondition().m_bStatItem[i])
                            {
                                if (m_lstSingleLineController[j].GetCondition().m_bStatItem[i])
                                {
                                    string val = string.Format(format, m_lstSingleLineController[j].GetInformation().m_fltStatValue[i]);
                                    AddExcelCell(j + 2, cellIndex, val, ref row);
                                }
                                cellIndex++;
                            }
                        }
                        excelRows.Add(row);
                    }
                }
                bool hasData = false;
                ExcelRowsSet rowsSet = new ExcelRowsSet();
                // Only rows that have cells are written. Every row built above has at least one
                // cell.
                for (int i = 0; i < excelRows.Count; i++)
                {
                    if (excelRows[i].Cells.Count > 0)
                    {
                        hasData = true;
                        rowsSet.Add(excelRows[i]);
                    }
                }
                if (hasData)
                {
                    excel.AddRow(rowsSet);
                    excelRows = new System.Collections.Generic.List<OfficeReport.Excel.Writers.ExcelRow>();
                }
                excel.Close();

                string fssaveFile = System.IO.Path.Combine(ObdeVio.Utility.BaseDir, "Exports\\StatInfo.xlsx");
                // The overwrite flag lets each export replace the previous StatInfo.xlsx.
                System.IO.File.Copy(fullFilePath, fssaveFile,true);
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            finally
            {
                // The timestamped file is removed whether the export succeeded or failed.
                if (System.IO.File.Exists(fullFilePath))
                {
                    System.IO.File.Delete(fullFilePath);
                }
                // The timestamp is refreshed only while the chat is sampling.
                if (m_Chat .m_bSampling )
                {
                    m_LastDateTime = DateTime.Now;
                }
            }

        }
        /// <summary>
        /// 添加单元格接口
        /// </summary>
        private void AddExcelCell(int rowIndex, int columnIndex, object val, ref ExcelRow excelRow)
        {
            var _cell = new OfficeReport.Excel.Writers.ExcelCell();
            excelRow.Cells.Add(_cell);
            // X is the sheet row and Y the column, both 1-based as the callers use them.
            _cell.X = rowIndex;
            _cell.Y = columnIndex;
            _cell.Value = val;
        }
    }
}
