/*
 * Shows channel data in a Windows Forms grid hosted inside a WPF container, and writes the same
 * channels to text or Excel files. Each MTS channel takes one grid row, and each other channel
 * takes two rows: με, filled from Value, and MPa, filled from Value2. DrawDataGridBaseInfo writes
 * the row labels from BaseInfoStart down. RefreshRealValue and DrawSampleStatusColumn then fill
 * cells by walking ShowChannels in the same order, so all three must keep the same row layout.
 * ChangeSelectLine maps the current row back to a channel, and the save methods read data in
 * chunks whose number and size GetInfo stores in ReadTimes and PerEachTime.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Algorithm;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Drawing.Text;
using MSOffice;
namespace ViewControl
{
    /// <summary>
    /// YLTable.xaml 的交互逻辑
    /// </summary>
    public partial class YLTable : BaseTable
    {
        /// <summary>
        /// Panel that holds DataGrid inside templateContainer. Init reuses it when the container
        /// already holds a Panel, and Dispose empties and releases it.
        /// </summary>
        private System.Windows.Forms.Panel m_ControlPanel;
        public YLTable()
        {
            InitializeComponent();
            // Init runs right after InitializeComponent, so the grid is placed and its header
            // drawn once the control is built.
            Init();
        }

      
        public override void Init()
        {
            base.Init();
            // If Init runs again, the existing panel is reused and emptied first, so DataGrid is
            // not added to it a second time.
            if (templateContainer.Child is System.Windows.Forms.Panel)
            {
                m_ControlPanel = templateContainer.Child as System.Windows.Forms.Panel;
                m_ControlPanel.Controls.Clear();
            }
            else
            {
                m_ControlPanel = new System.Windows.Forms.Panel();
            }
            // AutoScroll together with Dock Fill lets the panel take the full container and scroll
            // a grid that is larger than it.
            this.m_ControlPanel.AutoScroll = true;
            this.m_ControlPanel.Controls.Add(DataGrid);
            this.m_ControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templateContainer.Child = this.m_ControlPanel;
            this.DataGrid.EndInit();
            // The header is drawn only after the grid has been added to the panel and EndInit has
            // been called.
            DrawDataGridBaseInfoHeader();

        }
        public override void SetParam(StaticStatusParam loadParam, bool isAnalysis, PageSelectView _PageSelectView)
        {
            // Handlers are removed before the base call and added again after it, so repeated
            // SetParam calls do not leave duplicate subscriptions.
            RemoveEvent();
            base.SetParam(loadParam, isAnalysis, _PageSelectView);
            AddEvent();
        }
        /// <summary>
        /// Rebuilds the label columns: column 0 holds the channel name and column 1 the unit.
        /// FixedDraw and UnFixedDraw wrap all grid writes here, as they do in
        /// DrawSampleStatusColumn.
        /// </summary>
        public override void DrawDataGridBaseInfo()
        {
            this.FixedDraw();
            DataGrid.Clear();
            DrawDataGridBaseInfoHeader();

            // Row walk example with BaseInfoStart 2 and channels [MTS A, strain B, MTS C]: A goes
            // to row 2, B to rows 3 (με) and 4 (MPa), and C to row 5.
            int dataGridRowIdx = BaseInfoStart;
            for (int i = 0; i < ShowChannels.Count; i++)
            {
                if (ShowChannels[i].m_IsMTS)
                {
                    DataGrid.set_TextMatrix(dataGridRowIdx, 0, ShowChannels[i].DisplayName);
                    DataGrid.set_TextMatrix(dataGridRowIdx, 1, ShowChannels[i].ChannelUnit);
                    dataGridRowIdx++;
                }
                else
                {
                    DataGrid.set_TextMatrix(dataGridRowIdx, 0, ShowChannels[i].DisplayName);
                    DataGrid.set_TextMatrix(dataGridRowIdx, 1, "με");
                    dataGridRowIdx++;
                    DataGrid.set_TextMatrix(dataGridRowIdx, 0, ShowChannels[i].DisplayName);
                    DataGrid.set_TextMatrix(dataGridRowIdx, 1, "MPa");
                    dataGridRowIdx++;
                }
            }

            // FixedRows is set only when at least one MTS channel exists and the grid has more
            // rows than the MTS count plus 2. For example, 2 MTS channels in a 10-row grid give 4
            // fixed rows. With no MTS channels, FixedRows is left unchanged.
            int MTSRowCount = ShowChannels.FindAll(F => { return F.m_IsMTS; }).Count;
            if (MTSRowCount > 0 && DataGrid.Rows > MTSRowCount + 2)
            {
                this.DataGrid.FixedRows = MTSRowCount + 2; ;
            }
            this.UnFixedDraw();
        }
        /// <summary>
        /// In analysis mode this returns without writing. Otherwise it writes the current reading
        /// into RealValueColumn using the same row walk as the labels: Value for MTS rows, and
        /// Value then Value2 on the two rows of other channels.
        /// </summary>
        public override void RefreshRealValue()
        {
            if (m_IsAnalysis) return;
            int dataGridRowIdx = BaseInfoStart;
            for (int i = 0; i < ShowChannels.Count; i++)
            {
                if (ShowChannels[i].m_IsMTS)
                {
                    DataGrid.set_TextMatrix(dataGridRowIdx, (int)E_YLTableColumn.RealValueColumn, ShowChannels[i].RealValue.Value);
                    dataGridRowIdx++;
                }
                else
                {
                    DataGrid.set_TextMatrix(dataGridRowIdx, (int)E_YLTableColumn.RealValueColumn, ShowChannels[i].RealValue.Value);
                    dataGridRowIdx++;
                    DataGrid.set_TextMatrix(dataGridRowIdx, (int)E_YLTableColumn.RealValueColumn, ShowChannels[i].RealValue.Value2);
                    dataGridRowIdx++;
                }
            }
        }
        /// <summary>
        /// Clearing is done by redrawing the labels, because DrawDataGridBaseInfo calls
        /// DataGrid.Clear before it writes anything.
        /// </summary>
        public override void ClearAll()
        {
            this.DrawDataGridBaseInfo();
        }
        public override void DrawSampleStatusColumn()
        {
            base.DrawSampleStatusColumn();
            // The empty check comes after the base call but before FixedDraw, so an empty channel
            // list leaves the grid without a FixedDraw/UnFixedDraw pair.
            if (this.ShowChannels.Count == 0) return;
            this.FixedDraw();

            // Analysis mode writes every SignalValues entry in list order, starting at StartColIdx
            // with one column per value. Unlike the live branch below, it has no column cap.
            // SetBaseValueColumn runs once all rows are filled.
            if (m_IsAnalysis)
            {
                int dataGridRowIdx = BaseInfoStart;
                for (int i = 0; i < ShowChannels.Count; i++)
                {
                    if (ShowChannels[i].m_IsMTS)
                    {
                        int dataGridColIdx = StartColIdx;
                        for (int j = 0; j < ShowChannels[i].SignalValues.Count; j++)
                        {
                            var tag = ShowChannels[i].SignalValues[j];
                            DataGrid.set_TextMatrix(dataGridRowIdx, dataGridColIdx, tag.Value);
                            dataGridColIdx++;
                        }
                        dataGridRowIdx++;
                    }
                    else
                    {
                        int dataGridColIdx = StartColIdx;
                        for (int j = 0; j < ShowChannels[i].SignalValues.Count; j++)
                        {
                            var tag = ShowChannels[i].SignalValues[j];
                            DataGrid.set_TextMatrix(dataGridRowIdx, dataGridColIdx, tag.Value);
                            dataGridColIdx++;
                        }
                        dataGridRowIdx++;
                        dataGridColIdx = StartColIdx;
                        for (int j = 0; j < ShowChannels[i].SignalValues.Count; j++)
                        {
                            var tag = ShowChannels[i].SignalValues[j];
                            DataGrid.set_TextMatrix(dataGridRowIdx, dataGridColIdx, tag.Value2);
                            dataGridColIdx++;
                        }
                        dataGridRowIdx++;
                    }
                }
                this.SetBaseValueColumn();
            }
            else
            {
                // Live mode writes newest first: the last SignalValues entry goes to StartColIdx.
                // A row stops at the grid's last column or after MaxColumnCount values. For
                // example, with Count 10 and MaxColumnCount 3, indices 9, 8 and 7 are written, and
                // the check after index 7 gives 10 - 7 = 3 and breaks.
                int dataGridRowIdx = BaseInfoStart;
                for (int i = 0; i < ShowChannels.Count; i++)
                {
                    if (ShowChannels[i].m_IsMTS)
                    {
                        int dataGridColIdx = StartColIdx;
                        for (int j = ShowChannels[i].SignalValues.Count - 1; j >= 0; j--)
                        {
                            // Count is read again on each pass, so if the list becomes shorter
                            // during the loop, the loop stops instead of indexing past its end.
                            if (j >= ShowChannels[i].SignalValues.Count)
                                break;
                            if (dataGridColIdx >= DataGrid.Cols) break;
                            DataGrid.set_TextMatrix(dataGridRowIdx, dataGridColIdx, ShowChannels[i].SignalValues[j].Value);
                            if (ShowChannels[i].SignalValues.Count - j >= BaseTable.MaxColumnCount)
                                break;
                            dataGridColIdx++;
                        }
                        dataGridRowIdx++;
                    }
                    else
                    {
                        // Non-MTS channels repeat the capped newest-first walk twice: Value fills
                        // the με row and Value2 fills the MPa row below it.
                        int dataGridColIdx = StartColIdx;
                        for (int j = ShowChannels[i].SignalValues.Count - 1; j >= 0; j--)
                        {
                            if (j >= ShowChannels[i].SignalValues.Count)
                                break;
                            if (dataGridColIdx >= DataGrid.Cols) break;
                            DataGrid.set_TextMatrix(dataGridRowIdx, dataGridColIdx, ShowChannels[i].SignalValues[j].Value);
                            if (ShowChannels[i].SignalValues.Count - j >= BaseTable.MaxColumnCount)
                                break;
                            dataGridColIdx++;
                        }
                        dataGridRowIdx++;
                        dataGridColIdx = StartColIdx;
                        for (int j = ShowChannels[i].SignalValues.Count - 1; j >= 0; j--)
                        {
                            if (j >= ShowChannels[i].SignalValues.Count)
                                break;
                            if (dataGridColIdx >= DataGrid.Cols) break;
                            DataGrid.set_TextMatrix(dataGridRowIdx, dataGridColIdx, ShowChannels[i].SignalValues[j].Value2);
                            if (ShowChannels[i].SignalValues.Count - j >= BaseTable.MaxColumnCount)
                                break;
                            dataGridColIdx++;
                        }
                        dataGridRowIdx++;
                    }
                }
            }
            this.UnFixedDraw();
        }



        /// <summary>
        /// Takes the channel name from column 0 of the current row and selects the first
        /// ShowChannels entry with that DisplayName. Channels that share a name resolve to the
        /// first one. If nothing matches, SelectChannel keeps its previous value, whose load signal
        /// has already been cleared. MTS channels never fire a selection change.
        /// </summary>
        public override void ChangeSelectLine()
        {
            int rowIdx = DataGrid.Row;
            int MTSRowCount = ShowChannels.FindAll(F => { return F.m_IsMTS; }).Count;
            string channelName = DataGrid.get_TextMatrix(rowIdx, 0);
            if (this.SelectChannel != null)
            {
                this.SelectChannel.ClearLoadSignal();
            }
            foreach (var item in ShowChannels)
            {
                if (item.DisplayName == channelName)
                {
                    this.SelectChannel = item;
                    break;
                }
            }
            if (this.SelectChannel != null && !this.SelectChannel.m_IsMTS)
            {
                // Rows above the end of the MTS block, including header rows, return without
                // firing.
                if (rowIdx < MTSRowCount + BaseTable.BaseInfoStart)
                {
                    return;
                }
                int tempLocationIdx = 0;
                // After the MTS rows, non-MTS rows come in pairs. An even offset is the strain row
                // (index 0) and an odd offset is the stress row (index 1). For example, with
                // BaseInfoStart 2 and MTSRowCount 2, row 7 gives offset 3, which is odd, so index
                // 1 is used. Outside YLData the index stays 0.
                if (m_StaticStatusParam.m_DisplayDataType == DisplayDataType.YLData && ((rowIdx - MTSRowCount - BaseInfoStart) % 2 != 0))
                {
                    tempLocationIdx = 1;
                }
                    // The index passed on is 0 for the strain row and 1 for the stress row of the
                    // pair.
                    this.FireSelectionChanged(tempLocationIdx);
            }
        }



        /// <summary>
        /// Returns false for a null or empty channel list. IsText picks the format from the file
        /// name. The text path first needs GetInfo to set ReadTimes and PerEachTime, which
        /// SaveStaticText loops on.
        /// </summary>
        public override bool SaveStaticData(string fileName)
        {
            if (this.ShowChannels == null || this.ShowChannels.Count == 0)
            {
                return false;
            }
            if (IsText(fileName))
            {
                GetInfo(ShowChannels.Count, m_StaticStatusParam.m_lstShowPos.Count, out ReadTimes, out PerEachTime);
                return SaveStaticText(this.ShowChannels, fileName);
            }
            else
            {
                return SaveStaticExcel(this.ShowChannels, fileName);
            }
        }
        /// <summary>
        /// Any exception is swallowed and yields false. MSExcel.Close runs in the finally block on
        /// both success and failure. Success is assumed once SaveStaticExcel returns, whereas the
        /// fatigue version uses the returned value.
        /// </summary>
        bool SaveStaticExcel(List<BaseChannel> lstChannel, string fileName)
        {
            bool bSuccess = false;
            try
            {
                ExcelExport exportExcel = new ExcelExport(m_StaticStatusParam);
                exportExcel.SaveStaticExcel(lstChannel, fileName, 1);
                bSuccess = true;
            }
            catch
            { }
            finally
            {
                MSExcel.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Writes the file chunk by chunk. Each chunk starts with a time row and a status row (two
        /// label cells, then one cell per sample). It then has one row per MTS channel, or two rows
        /// (με then MPa) per other channel, with samples running across.
        /// </summary>
        bool SaveStaticText(List<BaseChannel> lstChannel, string fileName)
        {
            bool bSuccess = false;
            System.IO.StreamWriter sw = null;
            StartProcessBar();
            try
            {
                sw = new StreamWriter(fileName, false);
                long TotalCount = m_StaticStatusParam.m_lstShowPos.Count;
                long PreviousOffset = 0;

                for (int r = 0; r < ReadTimes; r++)
                {
                    // Cancellation is checked only between chunks. Chunks already written stay in
                    // the file, and the method still reports success after the break.
                    if (m_IsExportCanceled) break;
                    List<CMTSSampleStatus> temp = new List<CMTSSampleStatus>();
                    List<float> values;
                    List<string[]> MTSValues;
                    //从指定的文件地址获取数据
                    int fileIdx = r * PerEachTime;
                    // Chunk sizing example with TotalCount 2500 and PerEachTime 1000: chunk 0
                    // reads 1000 samples from position 0, chunk 1 reads 1000 from position 1000,
                    // and chunk 2 reads the remaining 500 from position 2000.
                    long count = 0;
                    if (r == 0)
                    {
                        if (TotalCount > PerEachTime)
                            count = PerEachTime;
                        else
                            count = TotalCount;
                    }
                    else
                    {
                        if (TotalCount - PreviousOffset > PerEachTime)
                            count = PerEachTime;
                        else
                            count = TotalCount - PreviousOffset;
                    }
                    PreviousOffset += count;

                    for (int c = 0; c < lstChannel.Count; c++)
                    {
                        // The two header rows are written once per chunk, before the first
                        // channel, and the sample status list for the chunk is fetched here too.
                        if (c == 0)
                        {
                            m_StaticStatusParam.GetSampleStatusData(fileIdx, (int)count, out temp);
                            sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50860));
                            sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50861));
                            for (int i = 0; i < temp.Count; i++)
                            {
                                sw.Write(StrFormat, DateTime.FromBinary(temp[i].m_Time).ToString(CommonDefine.TimeFormat));
                            }
                            sw.WriteLine();

                            sw.Write(StrFormat, " ");
                            sw.Write(StrFormat, " ");
                            for (int i = 0; i < temp.Count; i++)
                            {
                                sw.Write(StrFormat, temp[i].m_Status);
                            }
                            sw.WriteLine();
                        }

                        BaseChannel channel = lstChannel[c];
                        if (channel.m_IsMTS)
                        {
                            sw.Write(StrFormat, channel.DisplayName);
                            sw.Write(StrFormat, channel.ChannelUnit);
                            m_StaticStatusParam.GetMTSData(channel as MTSChannel, fileIdx, (int)count, out MTSValues);

                            for (int i = 0; i < MTSValues.Count; i++)
                            {
                                sw.Write(StrFormat, MTSValues[i]);
                            }
                            sw.WriteLine();
                        }
                        else
                        {
                            // The values come interleaved: even indices are strain and odd indices
                            // are stress, so Count/2 pairs are written. For example, [s0, p0, s1,
                            // p1] gives a με row of s0, s1 and an MPa row of p0, p1, each value
                            // passed through channel.GetValue.
                            m_StaticStatusParam.GetDHData(channel, true, fileIdx, (int)count, out values);

                            sw.Write(StrFormat, channel.DisplayName);
                            sw.Write(StrFormat, "με");
                            for (int i = 0; i < values.Count / 2; i++)
                            {
                                sw.Write(StrFormat, channel.GetValue(values[i * 2]));
                            }
                            sw.WriteLine();
                            sw.Write(StrFormat, channel.DisplayName);
                            sw.Write(StrFormat, "MPa");
                            for (int i = 0; i < values.Count / 2; i++)
                            {
                                sw.Write(StrFormat, channel.GetValue(values[i * 2 + 1]));
                            }
                            sw.WriteLine();
                        }
                    }
                    // Channel data fetched for this chunk is cleared before the next chunk is
                    // read.
                    ClearData(lstChannel);

                    // Progress uses the chunk index before it is counted as done, so with 4 chunks
                    // the bar shows 0, 25, 50 and 75.
                    DisplayProcessBar((int)((double)r / ReadTimes * 100), string.Format(ObdeVio.MultiLanguage.GetText(4086)));
                }
                bSuccess = true;
            }
            catch
            {
            }
            finally
            {
                // The writer is closed in finally, so the file is released even when an exception
                // was swallowed. The progress bar opened at the start is closed here as well.
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }
                CloseProcessBar(); //关闭进度条
            }
            return bSuccess;
        }


        /// <summary>
        /// Works like SaveStaticData: returns false on no channels, runs GetInfo before the text
        /// export, and otherwise falls through to Excel.
        /// </summary>
        public override bool SaveFatigueData(string fileName)
        {
            if (this.ShowChannels == null || this.ShowChannels.Count == 0)
            {
                return false;
            }
            if (IsText(fileName))
            {
                GetInfo(ShowChannels.Count, m_StaticStatusParam.m_lstShowPos.Count, out ReadTimes, out PerEachTime);
                return SaveFatigueText(this.ShowChannels, fileName);
            }
            else
            {
                return SaveFatigueExcel(this.ShowChannels, fileName);
            }
        }
        /// <summary>
        /// The result comes from the exporter's own return value. Exceptions become false, and
        /// Excel is closed in finally.
        /// </summary>
        bool SaveFatigueExcel(List<BaseChannel> lstChannel, string fileName)
        {
            bool bSuccess = false;
            try
            {
                ExcelExport exportExcel = new ExcelExport(m_StaticStatusParam);
                bSuccess = exportExcel.SaveFatigueExcel(lstChannel, fileName, 1);
            }
            catch
            { }
            finally
            {
                MSExcel.Close();
            }
            return bSuccess;
        }

        /// <summary>
        /// Writes the file transposed from the static export, with one row per sample and columns
        /// per channel. Each chunk repeats a name header row and a unit header row before its
        /// sample rows.
        /// </summary>
        bool SaveFatigueText(List<BaseChannel> lstChannel, string fileName)
        {
            bool bSuccess = false;
            System.IO.StreamWriter sw = null;
            StartProcessBar();
            try
            {
                sw = new StreamWriter(fileName, false);
                long TotalCount = m_StaticStatusParam.m_lstShowPos.Count;
                long PreviousOffset = 0;
                for (int r = 0; r < ReadTimes; r++)
                {
                    if (m_IsExportCanceled) break;
                    List<CMTSSampleStatus> temp = new List<CMTSSampleStatus>();
                    List<float> values = null;
                    List<string[]> MTSValues = null;
                    int fileIdx = r * PerEachTime;
                    long count = 0;
                    if (r == 0)
                    {
                        if (TotalCount > PerEachTime)
                            count = PerEachTime;
                        else
                            count = TotalCount;
                    }
                    else
                    {
                        if (TotalCount - PreviousOffset > PerEachTime)
                            count = PerEachTime;
                        else
                            count = TotalCount - PreviousOffset;
                    }
                    PreviousOffset += count;

                    {
                        sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50860));

                        sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50865));
                    }
                    for (int c = 0; c < lstChannel.Count; c++)
                    {
                        BaseChannel channel = lstChannel[c];
                        // A non-MTS channel writes its name a second time below, so its name heads
                        // both its strain column and its stress column.
                        sw.Write(StrFormat, channel.DisplayName);
                        if (channel.m_IsMTS)
                        {
                            // The out lists from these fetches are not read afterwards. The sample
                            // rows read each channel's ExportMTSData and ExportData instead, so
                            // the fetches must come before the row loop.
                            m_StaticStatusParam.GetMTSData(channel as MTSChannel, fileIdx, (int)count, out MTSValues);
                        }
                        else
                        {
                            sw.Write(StrFormat, channel.DisplayName);
                            m_StaticStatusParam.GetDHData(channel, true, fileIdx, (int)count, out values);
                        }
                    }
                    sw.WriteLine();
                    // Unit row: a label cell and a blank cell, then a blank cell for each MTS
                    // channel and με plus MPa for each other channel.
                    sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50861));
                    sw.Write(StrFormat, "");
                    for (int c = 0; c < lstChannel.Count; c++)
                    {
                        BaseChannel channel = lstChannel[c];
                        if (channel.m_IsMTS)
                        {
                            sw.Write(StrFormat, "");
                        }
                        else
                        {
                            sw.Write(StrFormat, "με");
                            sw.Write(StrFormat, "MPa");
                        }
                    }
                    sw.WriteLine();
                    // Each sample row starts with the sample's time and status, followed by the
                    // channel values in the same column order as the headers.
                    m_StaticStatusParam.GetSampleStatusData(fileIdx, (int)count, out temp);
                    for (int i = 0; i < temp.Count; i++)
                    {
                        sw.Write(StrFormat, DateTime.FromBinary(temp[i].m_Time).ToString(CommonDefine.TimeFormat));
                        sw.Write(StrFormat, temp[i].m_Status);

                        for (int j = 0; j < lstChannel.Count; j++)
                        {
                            BaseChannel channel = lstChannel[j];
                            if (channel.m_IsMTS)
                            {
                                // An MTS channel writes the first string of the sample's entry
                                // only when ExportMTSData has data. When it is empty, no cell is
                                // written for that channel.
                                if ((channel as MTSChannel).ExportMTSData.Count > 0)
                                {
                                    sw.Write(StrFormat, (channel as MTSChannel).ExportMTSData[i][0]);
                                }
                            }
                            else
                            {
                                // ExportData is interleaved per sample: index 2i holds strain and
                                // 2i+1 holds stress. For example, sample 3 reads indices 6 and 7.
                                sw.Write(StrFormat, channel.GetValue(channel.ExportData[i * 2]));
                                sw.Write(StrFormat, channel.GetValue(channel.ExportData[i * 2 + 1]));
                            }
                        }
                        sw.WriteLine();
                    }
                    ClearData(lstChannel);

                    DisplayProcessBar((int)((double)r / ReadTimes * 100), string.Format(ObdeVio.MultiLanguage.GetText(4086)));
                }
                bSuccess = true;
            }
            catch
            {
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }
                CloseProcessBar(); //关闭进度条
            }
            return bSuccess;
        }

        /// <summary>
        /// After the base dispose, the panel is emptied and disposed, the container is detached and
        /// disposed, and event handlers are removed last.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (m_ControlPanel != null)
            {
                m_ControlPanel.Controls.Clear();
                m_ControlPanel.Dispose();
            }

            templateContainer.Child = null;
            templateContainer.Dispose();
            this.RemoveEvent();
        }
    }
}
