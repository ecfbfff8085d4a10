/*
 * Runs one calibration and exports its results grid to an Excel report, with the item name, the
 * measuring event handler and the parameter control supplied by derived classes. DoDemarcate
 * registers the helper as a chat, wires the pause and completion handlers, starts the handler and
 * feeds it signals for the selected hardware channels. OnDemarcated removes that registration and
 * resets the handler. The shared RowMergedGrid holds the results, and Save walks it in a fixed
 * order: title, report header, parameter block, column headers, data, vertical merges, sizing,
 * borders and fonts. For some strain items the saved workbook is then rebuilt from a fixed
 * template.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Channel;
using DORVAREN.Demarcate.Sensor.Model;
using MSOffice;
using OfficeReport.Excel;
using OfficeReport.Excel.Writers;
using PreviewControl;
using Algorithm;
using DH.Windows.Forms;

namespace DORVAREN.Demarcate
{
    /* ----------------------------------------------------------------*/
    /// <summary>
    /// ADemarcateHelper类，标定辅助类
    /// </summary>
    /*----------------------------------------------------------------- */
    public abstract class ADemarcateHelper : IChat
    {
        /// <summary>
        /// Minimum width, in Excel columns, of the title and header rows. It is also the last
        /// column merged in each trailing parameter row and the lower bound that ReadMaxColumnCount
        /// returns.
        /// </summary>
        private const int MaxColumnCount = 10;

        private string _dataStorageFolder = string.Empty;

        private DemarcateScope _mDemarcateScope = DemarcateScope.System;

        /// <summary>
        /// Cached count of visible grid columns, where zero means not counted yet; see
        /// ReadVisibleColumnCount.
        /// </summary>
        private int _visibleColumnCount = 0;
        private bool m_isHorizontalGrid = true;

        /// <summary>
        /// Results grid shared by the DataGrid property and by every export step in Save.
        /// </summary>
        private RowMergedGrid m_Grid = new RowMergedGrid();

        protected abstract string ItemName
        {
            get;
        }

        protected virtual bool ShowParameter
        {
            get
            {
                // False when no item is set, so Save then leaves out the parameter block.
                return CurrentItem != null && CurrentItem.ShowParameter;
            }
        }

        public string DataStorageFolder
        {
            set { _dataStorageFolder = value; }
            get { return _dataStorageFolder; }
        }

        public virtual string TemplateName
        {
            get
            {
                // Empty when no item is chosen, so GetTemplateName then yields only the instrument
                // or sensor prefix.
                if (CurrentItem != null)
                {
                    return CurrentItem.Name;
                }
                return string.Empty;
            }
        }

        private DemarcateItem _mDemarcateItem;
        public DemarcateItem CurrentItem
        {
            get
            {
                return _mDemarcateItem;
            }
            set
            {
                _mDemarcateItem = value;
            }
        }

        public DemarcateStatusEnum Status
        {
            get
            {
                return EventHandler.Status;
            }
        }

        protected abstract ADemarcateEventHandler EventHandler { get; }

        #region 图表

        private PreviewControl.CommonPreview _wavePreview = new CommonPreview();

        #endregion 图表

        private float m_Precision = 1;

        /// <summary>
        /// 标定值数据精度
        /// </summary>
        public float Precision
        {
            get { return m_Precision; }
            set { m_Precision = value; }
        }
        /// <summary>
        /// 有效值数据精度
        /// </summary>
        private float m_AbsPrecision = 1;

        public float AbsPrecision
        {
            get { return m_AbsPrecision; }
            set { m_AbsPrecision = value; }
        }
        /// <summary>
        /// 敏感度精度
        /// </summary>
        private float m_sourcePrecision = 1;
        public float SourcePrecision
        {
            get { return m_sourcePrecision; }
            set { m_sourcePrecision = value; }
        }

        /// <summary>
        /// 是否横排显示网格
        /// </summary>
        public bool IsHorizontalGrid
        {
            get { return m_isHorizontalGrid; }
            set { m_isHorizontalGrid = value; }
        }

        public DemarcateScope DemarcateScope
        {
            get { return _mDemarcateScope; }
            set { _mDemarcateScope = value; }
        }

        /// <summary>
        /// 要标定的通道
        /// </summary>
        private List<Channel_Key> m_selectedChannel = new List<Channel_Key>();
        public List<Channel_Key> SelectedChannel
        {
            protected get { return m_selectedChannel; }
            set
            {
                // The new list is passed straight on to the parameter control; DoDemarcate later
                // hands the same property to the event handler.
                m_selectedChannel = value;
                ParameterControl.SelectedChannel = value;
            }
        }

        protected ADemarcateHelper()
        {
            // Row resizing and user-added rows are turned off and row headers are hidden.
            m_Grid.AllowUserToResizeRows = false;
            m_Grid.AllowUserToAddRows = false;
            m_Grid.RowHeadersVisible = false;
        }

        public Dictionary<string, List<Channel_Key_Value>> ChannelReviseCoffie
        {
            get
            {
                // Returns null instead of throwing when no handler exists.
                if (EventHandler == null)
                {
                    return null;
                }
                return EventHandler.ChannelReviseCoefficient;
            }
        }

        /// <summary>
        /// 刷新并清除窗口
        /// </summary>
        public virtual void ClearTemplate()
        {
            EventHandler.ClearGrid();
        }
        public void RemoveAllSignal()
        {
            EventHandler.RemoveAllSignal();
        }

        public void Stop()
        {
            EventHandler.Stop();
        }

        public void Pause()
        {
            EventHandler.Pause();
        }

        public void Continus()
        {
            EventHandler.Continus();
        }

        public abstract bool SelectSignalSource();

        public virtual bool ShowConfig()
        {
            // Refuses to open the configuration, showing a localized information box, when there
            // is no usable hardware channel; overrides can add further checks.
            if (DemarcateEnv.Instance.UsefullChannels().Count < 1)
            {
                System.Windows.MessageBox.Show(ObdeVio.MultiLanguage.GetText(35336), ObdeVio.MultiLanguage.GetText(35333), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                return false;
            }
            return true;
        }


        public virtual ReviseCoffieHelper CoffieHelper
        {
            get { return null; }
        }

        /// <summary>
        /// Number of passes MergeExcel makes over the grid rows. The default of 1 exports each row
        /// once.
        /// </summary>
        protected virtual int LoopCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Read only by SaveSpecial43018, where true replaces the StrainValue description with a
        /// fixed localized text.
        /// </summary>
        protected virtual bool IsMaxStandardError
        {
            get
            {
                return false;
            }
        }

        public virtual void Save(ReportComment reportHeader, string fileName)
        {
            // currentRowIndex is the row cursor. Row 1 holds the title, the report header starts
            // at row 2, and the parameters, a blank separator, the column headers, the grid data
            // and the merges follow. Each step that takes the cursor by ref leaves it on the next
            // free row, except MergeExcel, which leaves it on the last data row.
            int currentRowIndex = 1;
            string sheetName = "Sheet1";

            DemarcateExport excelFile = new DemarcateExport(fileName, sheetName);


            try
            {
                int instrumentId, interfaceId;
                // The instrument and interface ids pick the instrument name used in the title.
                DemarcateEnv.Instance.GetDefaultInstrumentInfo(out instrumentId, out interfaceId);

                string strIsDH3820DemarcateExport = DemarcateEnv.Instance.SysMainController.GetQuery().GetDataValue("IsDH3820DemarcateExport");
                // When the query flag reads "1", a strain value or zero excursion export holds
                // only the grid data from row 1, with no title, headers or styling. The return
                // still runs finally, so the file is saved, but the 43018 rebuild below is
                // skipped.
                if ((CurrentItem.Name == "StrainValue" || CurrentItem.Name == "StrainZeroExcursion") && strIsDH3820DemarcateExport.Equals("1"))
                {
                    SaveGridData(excelFile, sheetName, currentRowIndex);
                    return;
                }

                //模板名称合并单元格
                string templateDis = GetTemplateName(instrumentId, interfaceId);
                // The title spans the larger of MaxColumnCount and the visible column count; 13
                // visible columns give a title 13 cells wide, and 7 give 10.
                excelFile.AddMergeCellValue(currentRowIndex, 1, currentRowIndex, ReadMaxColumnCount(), templateDis);
                excelFile.SetRowHeight(1, 35);
                excelFile.SetFontStyle(currentRowIndex, 1, OfficeReport.Excel.HorizontalAlignment.Center, VerAlignment.Center, -1, -1, Color.Black.ToArgb(), 16, "", true, true);

                currentRowIndex = 2;
                // The header writer moves currentRowIndex past the rows it writes.
                reportHeader.SaveExcel(excelFile, sheetName, ref currentRowIndex, ReadMaxColumnCount());

                if (ParameterControl.Parameter != null && ShowParameter)
                {
                    ParameterControl.Parameter.SaveExcel(excelFile, sheetName, ref currentRowIndex);
                }

                // nOffset is how many trailing parameter rows get their cells merged into 5–6, 7–8
                // and 9–MaxColumnCount. It is three for strain value parameters, one for upper
                // frequency parameters and two otherwise.
                int nOffset = 2;
                if (ParameterControl.Parameter is DORVAREN.Demarcate.StrainValue.StrainValueParameter)
                {
                    nOffset = 3;
                }
                else if (ParameterControl.Parameter is DORVAREN.Demarcate.UpperFreq.UpperFrequenceParameter)
                {
                    nOffset = 1;
                }
                // If the cursor is 8 after the parameters and nOffset is 2, rows 5 and 6 get
                // borders and merges, row 7 becomes the blank separator below, and the column
                // headers start at row 8.
                excelFile.SetCellBorder(currentRowIndex - nOffset - 1, 1, currentRowIndex - 2, ReadMaxColumnCount(), false);
                for (int nColIndex = 0; nColIndex < nOffset; nColIndex++)
                {
                    excelFile.MergeCell(5, 6, currentRowIndex - nOffset - 1 + nColIndex, currentRowIndex - nOffset - 1 + nColIndex);
                    excelFile.MergeCell(7, 8, currentRowIndex - nOffset - 1 + nColIndex, currentRowIndex - nOffset - 1 + nColIndex);

                    excelFile.MergeCell(9, MaxColumnCount, currentRowIndex - nOffset - 1 + nColIndex, currentRowIndex - nOffset - 1 + nColIndex);
                }




                // Writes an empty merged row between the parameter block and the column headers.
                excelFile.AddMergeCellValue(currentRowIndex - 1, 1, currentRowIndex - 1, ReadMaxColumnCount(), "");
                // Stored so the borders and the bold header font can start at the header rows.
                int nColumnHeaderStart = currentRowIndex;
                SaveColumnHeader(excelFile, sheetName, ref currentRowIndex);

                // The headers took one or two rows, so the data starts here.
                int nDataStartRow = currentRowIndex;


                // /date/内数据
                SaveGridData(excelFile, sheetName, currentRowIndex);

                // Leaves currentRowIndex on the last data row, which the sizing, border and font
                // steps use as their end.
                MergeExcel(excelFile, sheetName, ref currentRowIndex);

                ////设置列宽和行高
                SetRowColProperty(excelFile, currentRowIndex, sheetName);

                // Counts the visible grid columns. Hidden columns are skipped when writing, so
                // this count is the width the data takes up.
                int nGridColCount = m_Grid.Columns.Count;
                foreach (DataGridViewColumn dgColumn in m_Grid.Columns)
                {
                    if (!dgColumn.Visible)
                    {
                        nGridColCount--;
                    }
                }

                excelFile.SetCellBorder(nColumnHeaderStart, 1, currentRowIndex, nGridColCount, true);

                // Header rows are set bold and the data rows plain, both centred.
                excelFile.SetFontStyle(nColumnHeaderStart, 1, OfficeReport.Excel.HorizontalAlignment.Center, VerAlignment.Center, nDataStartRow - 1, nGridColCount, Color.Black.ToArgb(), MaxColumnCount, "", true, false);
                excelFile.SetFontStyle(nDataStartRow, 1, OfficeReport.Excel.HorizontalAlignment.Center, VerAlignment.Center, currentRowIndex, nGridColCount, Color.Black.ToArgb(), MaxColumnCount, "", false, false);
            }
            catch (Exception ex)
            {
                // The message goes to trace listeners before the exception is rethrown unchanged.
                System.Diagnostics.Trace.WriteLine("Save Excel Exception:" + ex.Message);
                throw;
            }
            finally
            {
                // The workbook is written even when formatting failed partway; the exception is
                // traced and then passed on to the caller.
                excelFile.Save();
            }

            //43018特殊格式导出处理
            if (DemarcateEnv.IsSpecial43018Demarcate)
            {
                // Only these three strain items are rebuilt, and only after the workbook above has
                // been saved, because the rebuild starts from that file.
                if (CurrentItem.Name == "StrainValue" || CurrentItem.Name == "StrainZeroExcursion" || CurrentItem.Name == "StrainNonlinear")
                {
                    SaveSpecial43018(reportHeader, fileName, currentRowIndex);
                }
            }
        }

        private void SaveSpecial43018(ReportComment reportHeader, string fileName, int nRowIndex)
        {
            // The saved report is moved to a timestamped temporary workbook in the configuration
            // folder, which leaves fileName free for the rebuilt file.
            string fileName0 = System.IO.Path.Combine(ObdeVio.Utility.CfgDir, "tmp" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx");
            System.IO.File.Copy(fileName, fileName0);
            System.IO.File.Delete(fileName);
            bool bRestore = false;

            try
            {
                // nParamEndRowIndex is 10 for strain value and zero excursion and 9 for nonlinear.
                // The second row pair passed to CopyExcel, 64 to nRowIndex + 64 -
                // nParamEndRowIndex, spans as many rows as the first pair, nParamEndRowIndex to
                // nRowIndex; 10 to 30, for example, maps to 64 to 84.
                int nParamEndRowIndex = MaxColumnCount;
                if (CurrentItem.Name == "StrainNonlinear")
                {
                    nParamEndRowIndex = 9;
                }
                string strDemarcateExportTemplateFile = DemarcateCfgFile.DH43018StrainExportTemplate;

                MSExcel.CopyExcel(fileName0, strDemarcateExportTemplateFile, fileName, nParamEndRowIndex, nRowIndex, 1, ReadMaxColumnCount(), 64, nRowIndex + 64 - nParamEndRowIndex, 1, ReadMaxColumnCount());

                // If the rebuilt file cannot be opened the method returns. Finally still releases
                // Excel, but no restore takes place and the temporary copy is not deleted.
                if (!MSExcel.Open(fileName))
                    return;

                string strDes = CurrentItem.Description;
                // The localized format text wraps either the item description or, for StrainValue
                // with IsMaxStandardError, a fixed localized phrase.
                if (CurrentItem.Name == "StrainValue" && IsMaxStandardError)
                {
                    strDes = string.Format(ObdeVio.MultiLanguage.GetText(35766), ObdeVio.MultiLanguage.GetText(35767));
                }
                else
                {
                    strDes = string.Format(ObdeVio.MultiLanguage.GetText(35766), strDes);
                }

                // The description goes into row 63, column 1, just above row 64 where the copied
                // data begins.
                MSExcel.SetCellValue(63, 1, strDes);
                if (CurrentItem.Name == "StrainZeroExcursion")
                {
                    MSExcel.SetWrap(4);
                }
                MSExcel.Save(fileName, false);
            }
            catch (Exception ex)
            {
                ObdeVio.Utility.WriteLog(ex.Message + ex.StackTrace);
                // On any failure, finally releases Excel and then copies the original report back
                // over fileName, and the exception is rethrown.
                bRestore = true;
                throw;
            }
            finally
            {
                MSExcel.Dispose();
                if (bRestore)
                {
                    System.IO.File.Copy(fileName0, fileName, true);
                }
            }
            // Reached only when everything succeeds, so that is the only path that deletes the
            // temporary copy.
            System.IO.File.Delete(fileName0);
        }

        /// <summary>
        /// 得到模板名称
        /// </summary>
        /// <returns></returns>
        /// <param name="interfaceId"></param>
        /// <param name="instrumentId"></param>
        private string GetTemplateName(int instrumentId, int interfaceId)
        {
            // The default title prefix is the instrument name for the given ids, followed by
            // TemplateName.
            string name = IniCfgQuery.GetInstrumentName(instrumentId, interfaceId);

            string fullName = name + TemplateName;

            // The item is read again through ItemName rather than taken from CurrentItem, and only
            // its name and sensor id are used.
            DemarcateItem di = DemarcateItemFactory.Read(ItemName);

            // For the three sensor items the prefix becomes the matching sensor's factory plus
            // model. If no sensor id matches, the instrument name stays.
            if (di.Name.Equals("SensorValue") || di.Name.Equals("SensorFreqResponse") || di.Name.Equals("SensorMagLinear")) //传感器修正模板
            {
                string sensorId = di.CalibrateSensor;
                //得到传感器模版文件
                List<MainSensorParam> sensors = GetSensorsFromXml();
                foreach (MainSensorParam msp in sensors)
                {
                    if (msp.SensorId.Equals(sensorId))
                    {
                        fullName = msp.SensorParam.Factory + msp.SensorParam.Model + TemplateName;
                        break;
                    }
                }
            }
            return fullName;
        }
        /// <summary>
        /// 从传感器配置文件中读取传感器信息
        /// </summary>
        /// <returns></returns>
        private List<MainSensorParam> GetSensorsFromXml()
        {
            // Reads SensorId from every Sensor node under the root Sensors element and numbers the
            // sensors 1, 2, 3 and so on in document order.
            List<MainSensorParam> sensors = new List<MainSensorParam>();
            System.Xml.XmlDocument doc = ObdeVio.Utility.NewXmlDoc(DemarcateCfgFile.DemarcateSensor);
            System.Xml.XmlNodeList sensorNodes = doc.SelectSingleNode("Sensors").SelectNodes("Sensor");
            int index = 1;
            foreach (System.Xml.XmlNode node in sensorNodes)
            {
                string sensorId = node.Attributes["SensorId"].Value;
                MainSensorParam msp = new MainSensorParam();
                msp.SensorId = sensorId;
                msp.Index = index;
                msp.Load(node);
                index++;
                sensors.Add(msp);
            }
            return sensors;
        }

        protected int ReadVisibleColumnCount()
        {
            // Counts only while the cache is below one. The first call that finds at least one
            // visible column fixes the value for the life of the helper; with no visible columns
            // it counts again on every call.
            if (_visibleColumnCount < 1)
            {
                foreach (DataGridViewColumn colum in m_Grid.Columns)
                {
                    if (colum.Visible)
                    {
                        _visibleColumnCount++;
                    }
                }
            }
            return _visibleColumnCount;
        }

        protected int ReadMaxColumnCount()
        {
            // Returns the larger of MaxColumnCount and the visible count, e.g. 10 for 7 visible
            // columns and 13 for 13.
            if (MaxColumnCount < ReadVisibleColumnCount())
            {
                return ReadVisibleColumnCount();
            }
            else
            {
                return MaxColumnCount;
            }
        }

        private void SaveColumnHeader(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
        {
            /*------------------------ 保存 列头 ------------------------*/
            //多层列头保存
            if (m_Grid.DictorySpanRows.Count > 0)
            {
                int nColStart = 1;

                //*保存Column标题
                nColStart = 1;
                int nColCount = m_Grid.Columns.Count;
                for (int i = 0; i < nColCount; i++)
                {
                    bool bHaveMergeHeader = false;

                    RowMergedGrid.SpanInfo mergeColumnName = new RowMergedGrid.SpanInfo(string.Empty, 0, 0, 0);
                    // Uses the first span whose Left..Right range contains i. The range holds grid
                    // column indexes, hidden columns included.
                    foreach (RowMergedGrid.SpanInfo mergeColumnNames in m_Grid.DictorySpanRows.Values)
                    {
                        if (i >= mergeColumnNames.Left &&
                            i <= mergeColumnNames.Right)
                        {
                            mergeColumnName = mergeColumnNames;
                            bHaveMergeHeader = true;
                            break;
                        }
                    }

                    //多层列头
                    if (bHaveMergeHeader)
                    {
                        // nColCount1 starts one below the span width and drops by one for each
                        // hidden column, so the title ends at nColStart + nColCount1. For span
                        // 2..4 with column 3 hidden and nColStart 3, nColCount1 is 1, the names go
                        // in columns 3 and 4, the title covers 3..4 and the next start is 5.
                        int nColCount1 = mergeColumnName.Right - mergeColumnName.Left;
                        int nIgnoreColCount = 0;

                        //*保存Column标题
                        for (int j = mergeColumnName.Left; j <= mergeColumnName.Right; j++)
                        {
                            if (!m_Grid.Columns[j].Visible)
                            {
                                nColCount1--;
                            }
                            else
                            {
                                excelFile.SetValue(nRowIndex + 1, nColStart + nIgnoreColCount, m_Grid.Columns[j].HeaderText);
                                // This counter advances only for visible columns, so header text
                                // stays inside the shrunken merged title.
                                nIgnoreColCount++;
                            }
                        }

                        int nCurMerColEnd = nColCount1 + nColStart;

                        excelFile.AddMergeCellValue(nRowIndex, nColStart, nRowIndex, nCurMerColEnd, mergeColumnName.Text);

                        nColStart = nCurMerColEnd + 1;
                        // Jumps to the end of the span; the loop's own increment then moves on to
                        // the column after Right.
                        i = mergeColumnName.Right;
                    }
                    else
                    {
                        if (m_Grid.Columns[i].Visible)
                        {
                            excelFile.AddMergeCellValue(nRowIndex, nColStart, nRowIndex + 1, nColStart, m_Grid.Columns[i].HeaderText);
                            nColStart++;
                        }
                    }
                }
                excelFile.SetBackGroundColor(nRowIndex, 1, Color.LightGray, nRowIndex + 1, nColStart - 1);
                // Both header rows are used, so the cursor moves down two.
                nRowIndex = nRowIndex + 2;
            }
            //列头合并
            else
            {
                // Without spans the visible header texts fill a single row, packed from column 1.
                int nColStart = 1;
                int nCoulumnCount = m_Grid.Columns.Count;
                DataGridViewColumn col;
                for (int nColIndex = 0; nColIndex < nCoulumnCount; nColIndex++)
                {
                    col = m_Grid.Columns[nColIndex];
                    if (col.Visible)
                    {
                        excelFile.SetValue(nRowIndex, nColStart, col.HeaderText);
                        nColStart++;
                    }
                }
                if (nColStart > 0)
                {
                    excelFile.SetBackGroundColor(nRowIndex, 1, Color.LightGray, nRowIndex + 1, nColStart - 1);
                }
                // A single header row was written, so the cursor moves down one.
                nRowIndex = nRowIndex + 1;
            }
        }

        protected virtual void SaveGridData(DemarcateExport excelFile, string sheetName, int nRowIndex)
        {
            // Each grid row goes to sheet row nRowIndex plus its grid index, with the visible
            // cells packed into consecutive columns from 1. The caller's cursor is not changed.
            for (int nRowIndex2 = 0; nRowIndex2 < m_Grid.Rows.Count; nRowIndex2++)
            {
                DataGridViewRow dataRow = m_Grid.Rows[nRowIndex2];
                int nColStart = 1;
                for (int i = 0; i < dataRow.Cells.Count; i++)
                {
                    if (m_Grid.Columns[i].Visible)
                    {
                        string dataValue = ReadCellValue(dataRow, i);

                        //搜索出“(dB)” dataValue变成dB 特殊处理
                        if (dataValue.IndexOf("(") != -1)
                        {
                            int nLeft = dataValue.IndexOf("(");
                            int nRigth = dataValue.IndexOf(")");
                            dataValue = dataValue.Substring(nLeft + 1, nRigth - nLeft - 1);
                        }

                        excelFile.SetValue(nRowIndex + nRowIndex2, nColStart, dataValue);

                        // The grid cell's foreground colour is carried over at size 11.
                        excelFile.SetFontStyle(nRowIndex + nRowIndex2, nColStart, OfficeReport.Excel.HorizontalAlignment.Center, VerAlignment.Center, -1, -1, dataRow.Cells[i].Style.ForeColor.ToArgb(), 11, "", false, true);

                        nColStart++;
                    }
                }
            }
        }

        private string ReadCellValue(DataGridViewRow dataRow, int cellIndex)
        {
            // A null cell becomes an empty string, so the '(' search and the equality checks in
            // MergeExcel always get a string.
            object obj = dataRow.Cells[cellIndex].Value;
            if (obj != null)
            {
                return obj.ToString();
            }
            return string.Empty;
        }
        private void MergeExcel(DemarcateExport excelFile, string sheetName, ref int nRowIndex)
        {
            // For each column named in MergeColumnNames, runs of equal adjacent values are merged
            // vertically. Names that match no grid column are ignored.
            foreach (string colMergeName in m_Grid.MergeColumnNames.Keys)
            {
                DataGridViewColumn mergeColumn = null;
                int nMergeColIndex = 0;
                for (int i = 0; i < m_Grid.Columns.Count; i++)
                {
                    if (colMergeName == m_Grid.Columns[i].Name)
                    {
                        mergeColumn = m_Grid.Columns[i];
                        nMergeColIndex = i;
                        break;
                    }
                }
                if (mergeColumn != null)
                {
                    //纵向合并
                    int nRowEnd;
                    int nRowIndex2 = 0;
                    bool bGray = false;
                    while (nRowIndex2 < m_Grid.Rows.Count * LoopCount)
                    {
                        nRowEnd = 0;
                        // With LoopCount above 1 the grid rows are read again from the top, so
                        // export row nRowIndex2 uses grid row nRowIndex2 modulo the row count.
                        int nSourceRowIndex = nRowIndex2 % m_Grid.Rows.Count;
                        string cellValue = ReadCellValue(m_Grid.Rows[nSourceRowIndex], nMergeColIndex);
                        // A run stops at the last grid row, so it never crosses from one pass into
                        // the next.
                        for (int j = nSourceRowIndex + 1; j < m_Grid.Rows.Count; j++)
                        {
                            if (ReadCellValue(m_Grid.Rows[j], nMergeColIndex).Equals(cellValue))
                            {
                                nRowEnd += 1;
                                continue;
                            }
                            else
                            {
                                break;
                            }
                        }
                        // With values A, A, B, nRowIndex 10 and LoopCount 1, the first run merges
                        // rows 10..11, the next merges 12..12, and the loop ends when nRowIndex2
                        // reaches 3.
                        excelFile.MergeCell(nMergeColIndex + 1, nMergeColIndex + 1, nRowIndex2 + nRowIndex, nRowEnd + nRowIndex2 + nRowIndex);
                        // Only when the merged column is the first one, each run is shaded across
                        // the visible width, switching between the two colours from run to run.
                        if (nMergeColIndex == 0)
                        {
                            if (bGray)
                            {
                                excelFile.SetBackGroundColor(nRowIndex2 + nRowIndex, 1, Color.FromArgb(219, 238, 243), nRowEnd + nRowIndex2 + nRowIndex, ReadVisibleColumnCount());
                            }
                            else
                            {
                                excelFile.SetBackGroundColor(nRowIndex2 + nRowIndex, 1, Color.FromArgb(253, 233, 217), nRowEnd + nRowIndex2 + nRowIndex, ReadVisibleColumnCount());
                            }
                        }

                        nRowIndex2 += nRowEnd + 1;
                        bGray = !bGray;
                    }
                }
            }
            // Runs once after all the columns, even when none were merged. For example, 3 rows
            // with LoopCount 1 move the cursor from 10 to 12, the last data row.
            nRowIndex = nRowIndex + (m_Grid.Rows.Count * LoopCount - 1);
        }

        private void SetRowColProperty(DemarcateExport excelFile, int nRows, string sheetName)
        {
            //设置列宽
            List<ExcelCellWidthParam> colList = new List<ExcelCellWidthParam>();
            //列宽改为 11.64f
            for (int i = 1; i <= (11 > m_Grid.Columns.Count ? 11 : m_Grid.Columns.Count); i++)
            {
                colList.Add(new ExcelCellWidthParam { Id = i, Width = 11.64f });
            }
            excelFile.SetPageIndex(1, colList);

            // Height 18 goes to every row from 1 to nRows, the title row included.
            for (int i = 1; i <= nRows; i++)
            {
                excelFile.SetRowHeight(i, 18);//设置数据行高
            }
        }

        public RowMergedGrid DataGrid
        {
            get { return m_Grid; }
        }

        /// <summary>
        /// 预览控件类
        /// </summary>
        public CommonPreview WavePreview
        {
            get { return _wavePreview; }
        }

        public abstract ADemarcateParameterControl ParameterControl
        {
            get;
        }

        public virtual void InitializeTemplate()
        {
            // The parameter control receives the item name and CurrentItem before Initialize, so
            // CurrentItem should already be set when this runs.
            ParameterControl.DecmarcateItemName = ItemName;
            ParameterControl.DemarcateItem = CurrentItem;
            ParameterControl.Initialize();
            WavePreview.BackColor = System.Drawing.Color.DarkGray;
        }

        public event EventHandler DemarcatePaused;

        protected void OnDemarcatePaused()
        {
            // Raised through OnDemarcateEventPaused, which DoDemarcate attaches to the handler's
            // pause event.
            if (DemarcatePaused != null)
            {
                DemarcatePaused(this, EventArgs.Empty);
            }
        }

        protected void OnDemarcateEventPaused(object sender, EventArgs e)
        {
            OnDemarcatePaused();
        }

        public virtual void DoDemarcate()
        {
            if (SignalSourceHelper.GetSignalSourceType() == SignalSourceType.Unknown)
            {
                // With no known signal source, the run is forced into manual mode.
                this.CurrentItem.Mode = DemarcateMode.Manual;
            }
            // Deleting before adding keeps a single chat registration when DoDemarcate runs again.
            DemarcateEnv.Instance.ProcessChatEvent.processChatDelEvent(this, new ChatChangeEventArgs(this));
            DemarcateEnv.Instance.ProcessChatEvent.processChatAddEvent(this, new ChatChangeEventArgs(this));

            //开始标定
            EventHandler.DemarcatePaused -= OnDemarcateEventPaused;
            EventHandler.DemarcatePaused += OnDemarcateEventPaused;
            // The handler is reset and given Precision before Start; the channels, grid layout and
            // scope are assigned after Start.
            EventHandler.Reset();
            EventHandler.Precision = Precision;
            EventHandler.Start();
            EventHandler.SelectedChannel = SelectedChannel;
            EventHandler.IsHorizontalGrid = IsHorizontalGrid;
            EventHandler.DemarcateScope = this._mDemarcateScope;

            //通过示波器类型修改标定内置值
            if (EventHandler.CurrentDemarcateItem.Opsonic)
            {
                // Sample type is 1 for system scope and 2 otherwise; OnDecmarcateCompleted uses
                // the same mapping to switch back.
                int nSampleType = DemarcateScope == DemarcateScope.System ? 1 : 2;

                DemarcateEnv.Instance.SysMainController.StopSample(false);
                DemarcateEnv.Instance.HardWare.SelectAutoCheckType(true, nSampleType, SelectedChannel);
                DemarcateEnv.Instance.SysMainController.ForceScopeSample();

                // Subscribed on each Opsonic run and removed by OnDecmarcateCompleted when it
                // fires.
                EventHandler.Demarcated += new EventHandler(OnDecmarcateCompleted);
            }

            List<HardChannel> usefullHardChannels = DemarcateEnv.Instance.UsefullChannels();

            // Signals are appended in the order of the usable hardware channels, for those whose
            // machine id and channel id match a selected key. A selected key with no usable
            // channel adds nothing.
            foreach (HardChannel hc in usefullHardChannels)
            {
                bool bFound = false;
                foreach (Channel_Key chKey in this.SelectedChannel)
                {
                    if (chKey.m_nMacChnID == hc.m_nMacChnID &&
                        chKey.m_nMachineID == hc.m_nMachineID)
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    continue;
                }
                Signal sig = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hc);
                EventHandler.AppendSignal(sig);
            }
        }

        private void OnDecmarcateCompleted(object sender, EventArgs e)
        {
            // Reverses the Opsonic setup: it stops sampling, turns auto-check off for the same
            // channels, detaches itself and restarts scope sampling. Removing through a new
            // delegate works because delegates to the same method on the same instance compare
            // equal.
            if (EventHandler.CurrentDemarcateItem.Opsonic)
            {
                int nSampleType = DemarcateScope == DemarcateScope.System ? 1 : 2;
                DemarcateEnv.Instance.SysMainController.StopSample(false);
                DemarcateEnv.Instance.HardWare.SelectAutoCheckType(false, nSampleType, SelectedChannel);
                EventHandler.Demarcated -= new EventHandler(OnDecmarcateCompleted);

                DemarcateEnv.Instance.SysMainController.ForceScopeSample();
            }
        }

        /// <summary>
        /// Backing event for Decmarcated; the public accessors only forward to it.
        /// </summary>
        private event System.EventHandler m_Decmarcated;

        public event System.EventHandler Decmarcated
        {
            add
            {
                m_Decmarcated += value;
            }
            remove
            {
                m_Decmarcated -= value;
            }
        }

        protected virtual void OnDemarcated(System.EventArgs e)
        {
            // Removes the chat registration made by DoDemarcate, then resets the handler and its
            // signal source before listeners hear that the run is over.
            DemarcateEnv.Instance.ProcessChatEvent.processChatDelEvent(this, new Algorithm.ChatChangeEventArgs(this)); //添加进程去除
            EventHandler.Reset();
            EventHandler.ResetSignalHandleSource();
            EventHandler.Precision = Precision;//防止Stop()

            if (m_Decmarcated != null)
            {
                m_Decmarcated(this, e);
            }
        }

        protected DataGridViewTextBoxColumn CreateTextBoxColumn(string colName, string headerText)
        {
            return GridDisplayHelper.CreateTextBoxColumn(colName, headerText);
        }

        #region IChat 成员

        /// <summary>
        /// The chat interface members do nothing in this class.
        /// </summary>
        public void RefreshChat()
        {
        }

        public void StartReCal(List<string> ListRunNumber)
        {
        }

        public void EndReCal(List<string> ListRunNumber)
        {
        }


        public bool PrepareSample(bool bKeepSample, long nLastSaveCount, bool bScopeSample = true)
        {
            // Returns whatever bScopeSample flag it is given; the other PrepareSample overload and
            // EndSample always return true.
            return bScopeSample;
        }

        public bool PrepareSample(Sample_Info sampleinfo)
        {
            return true;
        }

        public bool EndSample()
        {

            return true;
        }

        public void GetMinContinueDataCount(ref int nBlockSize)
        {

        }

        public void WaitChatRefresh()
        {

        }

        #endregion
    }
}
