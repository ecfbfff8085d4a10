/*
 * Shows a set of channels as a time table in a grid and exports paged channel data to a text file
 * or an Excel workbook. SetParam and SetDataSource each redraw the grid between LockDraw and
 * StartDraw, with one row per channel after the fixed header rows. SaveData pulls pages one at a
 * time through the supplied reader. It writes each page in vertical or horizontal layout according
 * to m_LoadParam.m_IsVertical, then clears that page's data before reading the next. Text output
 * goes through SaveVerticalText or SaveHorizonText, while Excel output is built as row lists by
 * GetExcelExportContent and written one sheet per page.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Common;
using OfficeReport.Excel;
using System.IO;
using System.Windows.Forms;
using ObdeVio;
using OfficeReport.Excel.Writers;

namespace ViewControl
{
    public partial class TimeTable: BaseTable
    {
        public TimeTable()
        {
            InitializeComponent();
            // Hosts the grid in the panel; Dispose empties this panel again before disposing
            // m_Host.
            m_Panel.Controls.Add(m_MsGrid);
        }

        public override void SetParam(IMainController mainController, LoadExperimentParam loadParam, bool isAnalysis)
        {
            base.SetParam(mainController, loadParam, isAnalysis);
            // The header redraw is bracketed by LockDraw and StartDraw, the same pairing
            // SetDataSource uses around all of its grid changes.
            LockDraw();
            DrawHeader();
            StartDraw();
        }

        public override void SetDataSource(List<BaseChannel> lstChannel)
        {
            base.SetDataSource(lstChannel);
            LockDraw();
            DrawHeader();
            // The grid gets one row per channel and one column per sample, but the column count
            // comes from the first channel only, so every channel is taken to share its sample
            // count.
            int rows = lstChannel.Count;
            int cols = 0 ;
            if (rows > 0)
            {
                cols = lstChannel[0].SignalValues.Count;
            }
            DataGrid.Rows += rows;
            DataGrid.Cols += cols;
            // Channel rows start below the fixed rows: with 1 fixed row and 3 channels, channel i
            // lands on grid row 1 + i, so rows 1 to 3.
            int nsRow = DataGrid.FixedRows;
            for (int i = 0; i < rows; i++)
            {
                int row = nsRow + i;
                BaseChannel channel = lstChannel[i];
                // Columns 0 and 1 hold the name and unit, and the sample cells are filled
                // afterwards by DrawValues.
                DataGrid.set_TextMatrix(row, 0, channel.DisplayName);
                DataGrid.set_TextMatrix(row, 1, channel.ChannelUnit);
            }
            RefreshRealOrBalanceValueInternal();
            DrawValues();
            // With no channels, ClearFirstRow runs after drawing and before StartDraw.
            if (rows == 0)
            {
                ClearFirstRow();
            }
            StartDraw();
        }

        public override bool SaveData(string fileName, long totalPageCount, Func<long, List<BaseChannel>> ReadRecord)
        {
            bool isSaved = false;
            // IsText decides the format from the file name, and anything that is not text is
            // written as Excel.
            bool isSaveText = IsText(fileName);
            if (isSaveText)
            {                
                StreamWriter sw = new StreamWriter(fileName, false);
                try
                {                  
                    StartProcessBar();
                   
                    // Pages are requested 1-based: loop index 0 asks ReadRecord for page 1, so
                    // page numbers run from 1 to totalPageCount.
                    for (long index = 0; index < totalPageCount;index++)
                    {
                        // A cancel leaves the loop without an exception, so isSaved is still set
                        // to true below for the pages written so far.
                        if (m_IsExportCanceled)
                        {
                            break;
                        }

                        // Progress is the share of pages reached: with 4 pages the second pass
                        // reports (1+1)*100/4 = 50. A totalPageCount of zero skips the loop, so
                        // this division never runs with a zero divisor.
                        int step = (int)((index + 1) * 100f / totalPageCount);
                        DisplayProcessBar(step, "");

                        List<BaseChannel> lstChannel = ReadRecord(index+1);
                        // A page with no channels, or whose first channel has no samples, is
                        // skipped and writes nothing.
                        if (lstChannel == null || lstChannel.Count == 0)
                        {
                            continue;
                        }
                       
                        // The first channel's samples supply the time and status for every sample,
                        // and the other channels are read at the same positions.
                        List<SignalValue> lstValues = lstChannel[0].SignalValues;
                        if (lstValues == null || lstValues.Count == 0)
                        {
                            continue;
                        }

                        bool isPageSaved;
                        if (m_LoadParam.m_IsVertical)
                        {
                            isPageSaved = SaveVerticalText(lstChannel, lstValues, sw);
                        }
                        else
                        {
                            isPageSaved = SaveHorizonText(lstChannel, lstValues, sw);
                        }
                        // Frees the page's channel data once it has been written, before the next
                        // page is read.
                        BaseChannel.ClearData(lstChannel);
                        // A failed page ends the export with false. Returning here still runs the
                        // finally block, which closes the writer and the progress bar.
                        if (!isPageSaved)
                        {
                            return false;
                        }
                    }
                    // Reached only when no exception escaped the loop and every page writer
                    // reported success.
                    isSaved = true;
                }
                catch
                {
                }
                finally
                {
                    // Any exception is swallowed by the empty catch and leaves isSaved false, but
                    // the writer and progress bar are closed either way.
                    sw.Close();
                    CloseProcessBar();
                }
            }
            else
            {
                OpenXmlExcel excel = new OpenXmlExcel();
                
                try
                {
                    StartProcessBar();
                
                    // The workbook is created with one sheet per page, so the page count is cast
                    // to int here.
                    excel.CreateExcel(fileName, (int)totalPageCount);
                    
                    for (int index = 0; index < totalPageCount; index++ )
                    {
                        if (m_IsExportCanceled)
                        {
                            break;
                        }

                        int step = (int)((index + 1) * 100f / totalPageCount);
                        DisplayProcessBar(step, "");

                        // The sheet is selected before the page is read, so a skipped empty page
                        // leaves its sheet blank.
                        excel.SetSheetIndex(index + 1, null); 
                        List<BaseChannel> lstChannel = ReadRecord(index + 1);
                        if (lstChannel == null || lstChannel.Count == 0)
                        {
                            continue;
                        }
                        
                        List<SignalValue> lstValues = lstChannel[0].SignalValues;
                        if (lstValues == null || lstValues.Count == 0)
                        {
                            continue;
                        }

                        // Builds the whole page as cell rows in memory, and AddRow then writes
                        // them to the selected sheet.
                        List<List<object>> rowList = GetExcelExportContent(lstChannel, lstValues, m_LoadParam.m_IsVertical);
                        BaseTable.AddRow(rowList, excel);
                        rowList.Clear();
                        BaseChannel.ClearData(lstChannel);
                    }
                    isSaved = true;
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Close runs on success, on cancel and on exception alike.
                    excel.Close();
                    CloseProcessBar();
                }
            }
            return isSaved;
        }

        /// <summary>
        /// Writes one page with channels as columns. A label line lists the channel names and a
        /// second label line lists the units. Each sample then takes two lines: its time followed
        /// by every channel's value, and then its status on its own. A channel with fewer values
        /// than the first channel makes the indexing throw, and the method returns false.
        /// </summary>
        private bool SaveVerticalText(List<BaseChannel> lstChannel, List<SignalValue> lstValue, StreamWriter sw)
        {
            bool isSaved = false;
            try
            {
                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(0x9768));
                for (int index = 0; index < lstChannel.Count; index++)
                {
                    BaseChannel channel = lstChannel[index];
                    sw.Write(m_StrFormat, channel.DisplayName);
                }
                sw.WriteLine();

                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(0x9769));
                for (int index = 0; index < lstChannel.Count; index++)
                {
                    BaseChannel channel = lstChannel[index];
                    sw.Write(m_StrFormat, channel.ChannelUnit);
                }
                sw.WriteLine();

                for (int index = 0; index < lstValue.Count; index++)
                {
                    // Value cells read each channel at the sample position taken from lstValue.
                    sw.Write(m_StrFormat, lstValue[index].GetValueTime);
                    for (int ii = 0; ii < lstChannel.Count; ii++)
                    {
                        sw.Write(m_StrFormat, lstChannel[ii].SignalValues[index].Value.ToString());
                    }
                    sw.WriteLine();

                    sw.Write(m_StrFormat, lstValue[index].SampleStatus);
                    sw.WriteLine();
                }
                isSaved = true;
            }
            catch
            {
            }
            return isSaved;
        }

        /// <summary>
        /// Writes one page with samples as columns: two labels then each sample time, two blank
        /// cells then each status, then one line per channel with its name, unit and values. The
        /// two leading cells keep the times and statuses above the value columns.
        /// </summary>
        private bool SaveHorizonText(List<BaseChannel> lstChannel, List<SignalValue> lstValue, StreamWriter sw)
        {
            bool isSaved = false;
            try
            {
                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(0x9768));
                sw.Write(m_StrFormat, ObdeVio.MultiLanguage.GetText(0x9769));
                for (int ii = 0; ii < lstValue.Count; ii++)
                {
                    sw.Write(m_StrFormat, lstValue[ii].GetValueTime);
                }
                sw.WriteLine();

                sw.Write(m_StrFormat, "");
                sw.Write(m_StrFormat, "");
                for (int ii = 0; ii < lstValue.Count; ii++)
                {
                    sw.Write(m_StrFormat, lstValue[ii].SampleStatus);
                }
                sw.WriteLine();

                for (int ch = 0; ch < lstChannel.Count; ch++)
                {
                    BaseChannel channel = lstChannel[ch];
                    sw.Write(m_StrFormat, channel.DisplayName);
                    sw.Write(m_StrFormat, channel.ChannelUnit);

                    // Each channel writes its own number of values, so a shorter channel gives a
                    // shorter line instead of an error.
                    for (int index = 0; index < channel.SignalValues.Count; index++)
                    {
                        sw.Write(m_StrFormat, channel.SignalValues[index].Value.ToString());
                    }
                    sw.WriteLine();
                }
                isSaved = true;
            }
            catch
            {
            }
            return isSaved;
        }
      
        /// <summary>
        /// Builds the same two layouts as the text writers, as cell lists with one inner list per
        /// sheet row for BaseTable.AddRow. Example: with 2 channels and 3 samples, vertical gives 2
        /// header rows plus 2 rows per sample, which is 8 rows. Horizontal gives 2 header rows plus
        /// one row per channel, which is 4 rows of 5 cells.
        /// </summary>
        private List<List<object>> GetExcelExportContent(List<BaseChannel> lstChannel, List<SignalValue> lstValue, bool isVertical)
        {
            List<List<object>> rowList = new List<List<object>>();
           
            if (!isVertical)
            {
                //时间
                List<object> timeList = new List<object>();
                timeList.Add(BaseTable.GetObject(ObdeVio.MultiLanguage.GetText(0x9768)));
                timeList.Add(BaseTable.GetObject(ObdeVio.MultiLanguage.GetText(0x9769)));
                foreach (SignalValue valueTime in lstValue)
                {
                    timeList.Add(BaseTable.GetObject(valueTime.GetValueTime));
                }
                rowList.Add(timeList);

                //工况
                List<object> stateList = new List<object>();
                stateList.Add(BaseTable.GetObject(""));
                stateList.Add(BaseTable.GetObject(""));
                foreach (SignalValue valueTime in lstValue)
                {
                    stateList.Add(BaseTable.GetObject(valueTime.SampleStatus));
                }
                rowList.Add(stateList);

                //通道
                for (int ch = 0; ch < lstChannel.Count; ch++)
                {
                    BaseChannel channel = lstChannel[ch];
                    List<object> columnList = new List<object>();

                    columnList.Add(BaseTable.GetObject(channel.DisplayName));
                    columnList.Add(BaseTable.GetObject(channel.ChannelUnit));
                    foreach (SignalValue v in channel.SignalValues)
                    {
                        // Numeric values go through CheckIsFloatAndConvertToObject, while text
                        // cells go through GetObject.
                        columnList.Add(BaseTable.CheckIsFloatAndConvertToObject(v.Value));
                    }
                    rowList.Add(columnList);
                }
            }
            else
            {
                //通道
                List<object> columnList = new List<object>();
                columnList.Add(BaseTable.GetObject(ObdeVio.MultiLanguage.GetText(0x9768)));
                foreach (BaseChannel channel in lstChannel)
                {
                    columnList.Add(BaseTable.GetObject(channel.DisplayName));
                }
                rowList.Add(columnList);

                List<object> stateList = new List<object>();
                stateList.Add(BaseTable.GetObject(ObdeVio.MultiLanguage.GetText(0x9769)));

                foreach (BaseChannel channel in lstChannel)
                {
                    stateList.Add(BaseTable.GetObject(channel.ChannelUnit));
                }
                rowList.Add(stateList);
                for (int index = 0; index < lstValue.Count; index++)
                {
                    //时间
                    List<object> timeList = new List<object>();
                    // timeList collects the sample time followed by each channel's value.
                    // valueList holds only the status, which becomes a separate row below it, as
                    // in the vertical text layout.
                    timeList.Add(BaseTable.GetObject(lstValue[index].GetValueTime));

                    //工况
                    List<object> valueList = new List<object>();
                    valueList.Add(BaseTable.GetObject(lstValue[index].SampleStatus));
                    for (int ch = 0; ch < lstChannel.Count; ch++)
                    {
                        timeList.Add(BaseTable.CheckIsFloatAndConvertToObject(lstChannel[ch].SignalValues[index].Value));
                    }
                    rowList.Add(timeList);
                    rowList.Add(valueList);
                }
            }
            return rowList;
        }
        public override void Dispose()
        {
            // The panel is emptied before m_Host is disposed, and base.Dispose runs last.
            m_Panel.Controls.Clear();
            m_Host.Dispose();
            base.Dispose();
        }
    }
}
