/*
 * A table view that puts each shown channel in a row of the DataGrid, which sits in a WinForms
 * panel inside templateContainer, and writes sampled values into columns starting at StartColIdx.
 * Rows 0 and 1 are header rows, so channel idx always lands on row idx + 2. For export, the file
 * name picks a text writer or an Excel writer. Text exports read the data in chunks sized by
 * GetInfo: GetDHData reads raw values per source signal, GetYBHData passes them through each
 * selected algorithm, and rows are written with StrFormat. The static layout puts one channel per
 * row and samples across; the fatigue layout puts one sample per row and channels across.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Algorithm;
using System.IO;
using PreviewControl;
using DisplayCommon;
using System.Windows.Forms;
using OfficeReport;
using AxMSFlexGridLib;

namespace ViewControl
{
    /// <summary>
    /// YBHTable.xaml 的交互逻辑
    /// </summary>
    public partial class YBHTable : BaseTable
    {
        /// <summary>
        /// 用于数据显示的容器
        /// </summary>
        System.Windows.Forms.Panel m_ControlPanel;

        public YBHTable()
        {
            // InitializeComponent runs first because Init reads and replaces
            // templateContainer.Child.
            InitializeComponent();
            Init();
        }

        public override void Init()
        {
            //在子类中调用了父类方法
            base.Init(); 

            // A panel already hosted in the container is reused after its controls are cleared, so
            // calling Init again does not add a second grid to it; any other child is replaced by
            // a new panel.
            if (templateContainer.Child is Panel)
            {
                m_ControlPanel = templateContainer.Child as System.Windows.Forms.Panel;
                m_ControlPanel.Controls.Clear();
            }
            else
                m_ControlPanel = new System.Windows.Forms.Panel();
            // AutoScroll lets a grid larger than the view scroll, and Fill docking makes the panel
            // take up the whole container.
            m_ControlPanel.AutoScroll = true;
            m_ControlPanel.Controls.Add(DataGrid);
            m_ControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            templateContainer.Child = m_ControlPanel;
            // EndInit is reached only after the grid is parented to the panel and the panel is
            // attached to the container, and the header rows are drawn only after that.
            DataGrid.EndInit();

            DrawDataGridBaseInfoHeader();
        }

        public override void SetParam(StaticStatusParam loadParam, bool isAnalysis, PageSelectView _PageSelectView)
        {
            // The base update runs with events detached, and they are attached again once the new
            // parameters are in place.
            RemoveEvent();
            base.SetParam(loadParam, isAnalysis, _PageSelectView);
            AddEvent();
        }

        //显示基本信息
        public override void DrawDataGridBaseInfo()
        {
            // FixedDraw and UnFixedDraw bracket the whole redraw. Clear wipes the grid, so the
            // headers are drawn again before the name and type columns are filled.
            FixedDraw();

            DataGrid.Clear();
            DrawDataGridBaseInfoHeader();
            for (int idx = 0; idx < ShowChannels.Count; idx++)
            {
                //显示名称，数据类型
                DataGrid.set_TextMatrix(idx + 2, 0, ShowChannels[idx].DisplayName);
                // The `as` cast yields null for a channel that is not a YBHChannel, and reading
                // DataType then throws; every shown channel must be of that type.
                DataGrid.set_TextMatrix(idx + 2, 1, (ShowChannels[idx] as YBHChannel).DataType);
            }
            // FixedRows counts the two header rows plus the MTS channel count. For example, 3
            // flagged channels and 10 grid rows give FixedRows = 5. This freezes the first three
            // channel rows whatever their flag, and the rows are frozen only while the grid has
            // more rows than that.
            int mtsChannelCount = ShowChannels.FindAll(F => F.m_IsMTS).Count;
            if (mtsChannelCount > 0 && DataGrid.Rows > (mtsChannelCount + 2))
            {
                DataGrid.FixedRows = mtsChannelCount + 2;
            }
            UnFixedDraw();
        }

        public override void RefreshRealValue()
        {
            for (int idx = 0; idx < ShowChannels.Count; idx++)
            {
                // Column 2 holds each channel's current real value, using the same row mapping as
                // the name and type columns.
                DataGrid.set_TextMatrix(idx + 2, 2, ShowChannels[idx].RealValue.Value);
            }
        }

        //清除所有绘图数据区
        public override void ClearAll()
        {
            // Clearing redraws the base information, which wipes the value columns and leaves only
            // headers, names and types.
            DrawDataGridBaseInfo();
        }
        //
        // 概述:
        //     绘制采样状态和起始值和相对值列
        public override void DrawSampleStatusColumn()
        {
            base.DrawSampleStatusColumn();
            
            // The base drawing still runs with no channels; only the per-channel filling is
            // skipped.
            if (ShowChannels.Count == 0)
                return;

            FixedDraw();

            if (m_IsAnalysis)//分析显示全部
            {
                // In analysis mode each channel's values are written oldest-first, from
                // StartColIdx onward, one column per stored value. The base value column is then
                // set after all rows are filled.
                int sourceColIdx = StartColIdx;
                int rowIdx = 2;
                for (int chnCountIdx = 0; chnCountIdx < ShowChannels.Count; chnCountIdx++)
                {
                    sourceColIdx = StartColIdx;
                    for (int pointIdx = 0; pointIdx < ShowChannels[chnCountIdx].SignalValues.Count; pointIdx++)
                    {
                        SignalValue sv = ShowChannels[chnCountIdx].SignalValues[pointIdx];
                        DataGrid.set_TextMatrix(rowIdx, sourceColIdx, sv.Value);
                        sourceColIdx++;
                    }
                    rowIdx++;
                }
                SetBaseValueColumn();
            }
            else
            {
                // In live mode values are written newest-first, so the latest value sits at
                // StartColIdx. Writing stops at the grid's last column, or once the count measured
                // against channel 0 reaches MaxColumnCount. For example, with 100 values and
                // MaxColumnCount 20, indices 99 down to 80 are written, and 100 - 80 = 20 ends the
                // row.
                int rowIdx = 2;
                for (int chnCountIdx = 0; chnCountIdx < ShowChannels.Count; chnCountIdx++)
                {
                    int colIdx = StartColIdx;
                    for (int pointIdx = ShowChannels[chnCountIdx].SignalValues.Count - 1; pointIdx >= 0; pointIdx--)//反向
                    {
                        if (pointIdx >= ShowChannels[chnCountIdx].SignalValues.Count)
                            break;
                        if (colIdx >= DataGrid.Cols) break;

                        DataGrid.set_TextMatrix(rowIdx, colIdx, ShowChannels[chnCountIdx].SignalValues[pointIdx].Value);
                        if ((ShowChannels[0].SignalValues.Count - pointIdx) >= MaxColumnCount)
                            break;

                        colIdx++;
                    }
                    rowIdx++;
                }
            }
            UnFixedDraw();
        }

        public override bool SaveStaticData(string fileName)
        {
            // With no channels nothing is written and false is returned.
            if (ShowChannels == null || ShowChannels.Count == 0)
                return false;

            // IsText decides the format. GetInfo is needed only for text, where it sets ReadTimes
            // and PerEachTime from the channel count and the number of shown points.
            bool isSuccess = IsText(fileName);

            if (isSuccess)
            {
                GetInfo(ShowChannels.Count, m_StaticStatusParam.m_lstShowPos.Count, out ReadTimes, out PerEachTime);
                return SaveStaticText(ShowChannels, fileName);
            }
            else
                return SaveStaticExcel(ShowChannels, fileName);
        }

        /// <summary>
        /// 由于无法控制关Excel进程，所以暂时改写一个私有的Excel导出函数
        /// </summary>
        private bool SaveStaticExcel(List<BaseChannel> lstChannel, string fileName)
        {
            // Any exception leaves the result false, and the Excel close in finally runs on
            // success and failure alike. Success here means only that no exception was thrown; the
            // export's own return value is not checked.
            bool isSuccess = false;
            try
            {
                ExcelExport excelConn = new ExcelExport(m_StaticStatusParam);
                excelConn.SaveStaticExcel(lstChannel, fileName, 2);
                isSuccess = true;
            }
            catch
            {
            }
            finally
            {
                MSOffice.MSExcel.Close();
            }
            return isSuccess;
        }

        private bool SaveStaticText(List<BaseChannel> lstChannel, string fileName)
        {
            bool isSuccess = false;
            StreamWriter sw = null;
            // The progress bar is opened before the try and closed in finally, so it is closed
            // even when writing fails.
            StartProcessBar();
            try
            {
                sw = new StreamWriter(fileName, false);
                // Each chunk reads at most PerEachTime points. For example, 2500 points with
                // PerEachTime 1000 and ReadTimes 3 give startIdx 0, 1000, 2000 and counts 1000,
                // 1000, 500. The long remainder is converted to int through int.Parse of its text.
                long showPointCount = m_StaticStatusParam.m_lstShowPos.Count;
                int readPointCount = 0;
                for (int timeIdx = 0; timeIdx < ReadTimes; timeIdx++)
                {
                    // A cancel ends the loop without an error, so the method still returns true
                    // and the file keeps the chunks written so far.
                    if (m_IsExportCanceled)
                        break;

                    int startIdx = timeIdx * PerEachTime;
                    int needReadCount = 0;
                    if (timeIdx == 0f)
                        needReadCount = (showPointCount > PerEachTime) ? PerEachTime : int.Parse(showPointCount.ToString());
                    else
                        needReadCount = ((showPointCount - readPointCount) > PerEachTime) ? PerEachTime : int.Parse((showPointCount - readPointCount).ToString());
                    readPointCount += needReadCount;

                    List<CMTSSampleStatus> lstSampleStatus = new List<CMTSSampleStatus>();
                    Dictionary<Signal, float[]> dicSourceValues = new Dictionary<Signal, float[]>();
                    // The output of every selected algorithm is merged into one dictionary keyed
                    // by signal. If two algorithms return the same signal, Add throws, the outer
                    // catch takes it, and the export returns false.
                    for (int algIdx = 0; algIdx < m_StaticStatusParam.m_lstSelYBHAlgorithm.Count; algIdx++)
                    {
                        DHAlgorithm ybhAlgorithm = m_StaticStatusParam.m_lstSelYBHAlgorithm[algIdx];
                        // Returns null when the algorithm has no source signals; such an
                        // algorithm is skipped. The result is whatever dictionary the algorithm
                        // hands back for "MTSYBHData", not the raw input.
                        Dictionary<Signal, float[]> lstData = GetYBHData(ybhAlgorithm, startIdx, needReadCount);
                        if (lstData == null)
                            continue;
                        for (int dataIdx = 0; dataIdx < lstData.Count; dataIdx++)
                        {
                            Signal tmpSingal = lstData.Keys.ToList()[dataIdx];
                            float[] values;
                            if (lstData.TryGetValue(tmpSingal, out values))
                            {
                                dicSourceValues.Add(tmpSingal, values);
                            }
                        }
                    }

                    for (int chnIdx = 0; chnIdx < lstChannel.Count; chnIdx++)
                    {
                        //只输出一次
                        if (chnIdx == 0)
                        {
                            // This block runs once per chunk, so every chunk begins with its own
                            // time row and status row, using the status entries for that chunk's
                            // range.
                            m_StaticStatusParam.GetSampleStatusData(startIdx, needReadCount, out lstSampleStatus);
                            sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50885));
                            sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50886));
                            for (int i = 0; i < lstSampleStatus.Count; i++)
                            {
                                sw.Write(StrFormat, DateTime.FromBinary(lstSampleStatus[i].m_Time).ToString(CommonDefine.TimeFormat));
                            }
                            sw.WriteLine();

                            sw.Write(StrFormat, " ");
                            sw.Write(StrFormat, " ");
                            for (int i = 0; i < lstSampleStatus.Count; i++)
                            {
                                sw.Write(StrFormat, lstSampleStatus[i].m_Status);
                            }
                            sw.WriteLine();
                        }
                        BaseChannel selectedChannel = lstChannel[chnIdx];
                        float[] values;
                        // A channel whose source signal is missing from the merged data gets no
                        // row at all. Each raw value is passed through the channel's GetValue
                        // before it is written.
                        if (dicSourceValues.TryGetValue(selectedChannel.GetSourceSignal(), out values))
                        {
                            string name = selectedChannel.DisplayName;
                            sw.Write(StrFormat, name);
                            sw.Write(StrFormat, GetDataType(selectedChannel));
                            for (int pointIdx = 0; pointIdx < values.Length; pointIdx++)
                            {
                                sw.Write(StrFormat, selectedChannel.GetValue(values[pointIdx]));
                            }
                            sw.WriteLine();
                        }
                    }
                    dicSourceValues.Clear();
                    // Progress uses timeIdx before it is incremented. With 3 chunks the last
                    // report is 66, and the bar is then closed in finally.
                    DisplayProcessBar((int)((timeIdx / (float)ReadTimes) * 100), string.Format(ObdeVio.MultiLanguage.GetText(4086)));
                }
                isSuccess = true;
            }
            catch
            {
            }
            finally
            {
                // Closing the writer in finally flushes whatever has been written, even after an
                // exception.
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }

                CloseProcessBar();
            }
            return isSuccess;
        }

        public override bool SaveFatigueData(string fileName)
        {
            if (ShowChannels == null || ShowChannels.Count == 0)
                return false;

            // The dispatch matches the static export: GetInfo runs only for the text format.
            bool isSuccess = IsText(fileName);
            if (isSuccess)
            {
                GetInfo(ShowChannels.Count, m_StaticStatusParam.m_lstShowPos.Count, out ReadTimes, out PerEachTime);
                return SaveFatigueText(ShowChannels, fileName);
            }
            else
                return SaveFatigueExcel(ShowChannels, fileName);
        }
        private bool SaveFatigueExcel(List<BaseChannel> lstChannel, string fileName)
        {
            // Unlike the static Excel export, the result here is the export's own return value,
            // and any exception still yields false.
            bool isSuccess = false;
            try
            {
                ExcelExport excelConn = new ExcelExport(m_StaticStatusParam);
                isSuccess = excelConn.SaveFatigueExcel(lstChannel, fileName, 2);
            }
            catch
            {
            }
            finally
            {
                MSOffice.MSExcel.Close();
            }
            return isSuccess;
        }

        private bool SaveFatigueText(List<BaseChannel> lstChannel, string fileName)
        {
            bool isSuccess = false;
            StreamWriter sw = null;
            StartProcessBar();
            try
            {
                sw = new StreamWriter(fileName, false);
                long showPointCount = m_StaticStatusParam.m_lstShowPos.Count;
                int readPointCount = 0;
                for (int timeIdx = 0; timeIdx < ReadTimes; timeIdx++)
                {
                    if (m_IsExportCanceled)
                        break;

                    // The chunk ranges are worked out exactly as in the static text export.
                    int startIdx = timeIdx * PerEachTime;
                    int needReadCount = 0;
                    if (timeIdx == 0f)
                        needReadCount = (showPointCount > PerEachTime) ? PerEachTime : int.Parse(showPointCount.ToString());
                    else
                        needReadCount = ((showPointCount - readPointCount) > PerEachTime) ? PerEachTime : int.Parse((showPointCount - readPointCount).ToString());
                    readPointCount += needReadCount;

                    List<CMTSSampleStatus> lstSampleStatus = new List<CMTSSampleStatus>();
                    Dictionary<Signal, float[]> dicSourceValues = new Dictionary<Signal, float[]>();
                    for (int algIdx = 0; algIdx < m_StaticStatusParam.m_lstSelYBHAlgorithm.Count; algIdx++)
                    {
                        DHAlgorithm ybhAlgorithm = m_StaticStatusParam.m_lstSelYBHAlgorithm[algIdx];
                        Dictionary<Signal, float[]> lstData = GetYBHData(ybhAlgorithm, startIdx, needReadCount);
                        if (lstData == null)
                            continue;
                        for (int dataIdx = 0; dataIdx < lstData.Count; dataIdx++)
                        {
                            Signal tmpSingal = lstData.Keys.ToList()[dataIdx];
                            float[] values;
                            if (lstData.TryGetValue(tmpSingal, out values))
                            {
                                dicSourceValues.Add(tmpSingal, values);
                            }
                        }
                    }

                    // As in the static export, the status rows are taken for this chunk's range
                    // only. That keeps lstSampleStatus aligned with the values read from startIdx.
                    m_StaticStatusParam.GetSampleStatusData(startIdx, needReadCount, out lstSampleStatus);
                    // The two header rows are repeated for every chunk. The first holds two labels
                    // and then the channel names; the second holds a label, an empty cell and each
                    // channel's data type.
                    sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50885));
                    sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50865));
                    //输出通道名称
                    for (int chnIdx = 0; chnIdx < lstChannel.Count; chnIdx++)
                    {
                        BaseChannel selectedChannel = lstChannel[chnIdx];
                        string name = selectedChannel.DisplayName;
                        sw.Write(StrFormat, name);
                    }
                    sw.WriteLine();

                    sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50886));
                    sw.Write(StrFormat, "");
                    for (int chnIdx = 0; chnIdx < lstChannel.Count; chnIdx++)
                    {
                        BaseChannel selectedChannel = lstChannel[chnIdx];
                        sw.Write(StrFormat, GetDataType(selectedChannel));
                    }
                    sw.WriteLine();

                    // Each sample gets one line: its time, its status, then one value per channel.
                    // A channel with no data writes no cell, so later channels shift one column
                    // left. values[pointIdx] needs every array to hold at least as many entries as
                    // there are status entries; otherwise the index exception ends the export with
                    // false.
                    for (int pointIdx = 0; pointIdx < lstSampleStatus.Count; pointIdx++)
                    {
                        sw.Write(StrFormat, DateTime.FromBinary(lstSampleStatus[pointIdx].m_Time).ToString(CommonDefine.TimeFormat));
                        sw.Write(StrFormat, lstSampleStatus[pointIdx].m_Status);
                        for (int chnIdx = 0; chnIdx < lstChannel.Count; chnIdx++)
                        {
                            BaseChannel selectedChannel = lstChannel[chnIdx];
                            float[] values;
                            if (dicSourceValues.TryGetValue(selectedChannel.GetSourceSignal(), out values))
                            {
                                sw.Write(StrFormat, selectedChannel.GetValue(values[pointIdx]));
                            }
                        }
                        sw.WriteLine();
                    }
                    lstSampleStatus.Clear();
                    dicSourceValues.Clear();
                    DisplayProcessBar((int)((timeIdx / (float)ReadTimes) * 100), string.Format(ObdeVio.MultiLanguage.GetText(4086)));
                }
                isSuccess = true;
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

                CloseProcessBar();
            }
            return isSuccess;
        }



        /// <summary>
        /// Each source signal's values for the range are read into a dictionary. Add throws if
        /// SourceSignals lists a signal twice.
        /// </summary>
        private Dictionary<Signal, float[]> GetYBHData(DHAlgorithm ybhAlgorithm, int startValueIdx, int needReadCount)
        {
            Dictionary<Signal, float[]> dicData = new Dictionary<Signal, float[]>();

            List<float> lstSignalValue;
            foreach (Signal tmpSourceSignal in ybhAlgorithm.SourceSignals)
            {
                GetDHData(tmpSourceSignal, startValueIdx, needReadCount, out lstSignalValue);
                dicData.Add(tmpSourceSignal, lstSignalValue.ToArray());
            }

            if (dicData.Count == 0)
                return null;

            object obj;
            // The algorithm receives the raw dictionary under the "MTSYBHData" key. A result that
            // is not a Dictionary<Signal, float[]> becomes null through the `as` cast, and callers
            // skip it the same way as an algorithm with no sources.
            ybhAlgorithm.GetParamValue("MTSYBHData", dicData, out obj);
            Dictionary<Signal, float[]> mtsData = obj as Dictionary<Signal, float[]>;
            return mtsData;
        }

        public void GetDHData(Signal chn, int startIdx, int readCount, out List<float> lstData)
        {
            // The list is always created, so callers get an empty list rather than null when no
            // segments are returned.
            lstData = new List<float>();

            // The logical range is split into file segments by the parameter object. Each segment
            // is read from AnalysisMTS and its values are appended in segment order; the status
            // array read with them is discarded.
            List<AnalysisPosAndCount> needReadPointInfo = m_StaticStatusParam.GetAnalysisPosAndCount(startIdx, readCount);
            foreach (AnalysisPosAndCount tmpPointInfo in needReadPointInfo)
            {
                CMTSSampleStatus[] cmtsSampleStatus;
                float[] values;
                m_StaticStatusParam.AnalysisMTS.ReadDataFromFile(chn, false, tmpPointInfo.Pos, tmpPointInfo.Count, out cmtsSampleStatus, out values);
                lstData.AddRange(values);
            }
        }

        //释放资源
        public override void Dispose()
        {
            // The base is disposed first. The panel's controls are cleared before the panel itself
            // is disposed, the container is emptied and disposed, and events are detached last.
            base.Dispose();
            if (m_ControlPanel != null)
            {
                m_ControlPanel.Controls.Clear();
                m_ControlPanel.Dispose();
            }

            templateContainer.Child = null;
            templateContainer.Dispose();
            RemoveEvent();
        }
    }
}
