/*
 * Shows channels in a table with one row per channel, hosting a Windows Forms grid inside the WPF
 * templateContainer. Columns 0 and 1 hold name and unit, column 2 the live value, and sample
 * values start at StartColIdx, with data rows beginning at row 2 below the headers. SetParam
 * reloads the base parameters with this control's handlers detached and then reattached. Analysis
 * mode draws every stored value oldest first, while live mode draws the newest values first, up to
 * MaxColumnCount. Static and fatigue exports go to Excel through ExcelExport or to text in chunks
 * sized by GetInfo, with a progress bar and a cancel flag.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Algorithm;
using System.ComponentModel;
using System.IO;


namespace ViewControl
{
    /// <summary>
    /// TimeTableControl.xaml 的交互逻辑
    /// </summary>
    public partial class TimeTableControl : BaseTable
    {
        /// <summary>
        /// Kept so Dispose can clear and release the hosting panel.
        /// </summary>
        System.Windows.Forms.Panel m_ControlPanel = null;

        public TimeTableControl()
            : base()
        {
            InitializeComponent();
            Init();
        }

        public override void Init()
        {
            base.Init();
            // Reuses a panel already placed in templateContainer and clears its controls, so the
            // grid is not added twice when Init runs again; otherwise a new panel is made.
            if (templateContainer.Child is System.Windows.Forms.Panel)
            {
                m_ControlPanel = templateContainer.Child as System.Windows.Forms.Panel; 
                m_ControlPanel.Controls.Clear();
            }
            else
            {
                m_ControlPanel = new System.Windows.Forms.Panel();
            }
            m_ControlPanel.AutoScroll = true;
            m_ControlPanel.Controls.Add(DataGrid);
            m_ControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templateContainer.Child = m_ControlPanel;
            this.DataGrid.EndInit();
            DrawDataGridBaseInfoHeader();
        }

        public override void SetParam(StaticStatusParam loadParam, bool isAnalysis,PageSelectView _PageSelectView)
        {
            // Detaching before the base reload and reattaching after keeps each handler subscribed
            // once.
            RemoveEvent();
            base.SetParam(loadParam, isAnalysis,_PageSelectView);
            AddEvent();
        }

        /// <summary>
        /// Rebuilds the name and unit columns from ShowChannels. Row i + 2 belongs to
        /// ShowChannels[i], the same mapping RefreshRealValue and DrawSampleStatusColumn use.
        /// </summary>
        public override void DrawDataGridBaseInfo()
        {
            FixedDraw();
            this.DataGrid.Clear();
            DrawDataGridBaseInfoHeader();
            for (int i = 0; i < ShowChannels.Count; i++)
            {
                this.DataGrid.set_TextMatrix(i + 2, 0, ShowChannels[i].DisplayName);
                this.DataGrid.set_TextMatrix(i + 2, 1, ShowChannels[i].ChannelUnit);
            }
            // Freezes the two header rows plus one row per MTS channel, applied only when the grid
            // has more rows than that: 3 MTS channels give FixedRows 5. The count covers MTS
            // channels wherever they sit in the list.
            int nFixRows = ShowChannels.FindAll(F => F.m_IsMTS == true).Count;
            if (nFixRows > 0)
            {
                if (DataGrid.Rows > nFixRows + 2)
                {
                    DataGrid.FixedRows = nFixRows + 2;
                }
            }
            UnFixedDraw();
        }

        public override void RefreshRealValue()
        {
            // Analysis mode has no live value, so column 2 is left as it is.
            if (m_IsAnalysis)
            {
                return;
            }
            for (int i = 0; i < ShowChannels.Count; i++)
            {
                this.DataGrid.set_TextMatrix(i + 2, 2, ShowChannels[i].RealValue.Value);
            }
        }

        public override void ClearAll()
        {
            DrawDataGridBaseInfo();
        }

        public override void DrawSampleStatusColumn()
        {
            base.DrawSampleStatusColumn();
            if (ShowChannels.Count == 0)
            {
                return;
            }
            FixedDraw();
            int StartIndex = StartColIdx;
            if (m_IsAnalysis)
            {
                // Analysis mode fills each channel's row from StartColIdx with every stored value,
                // oldest first, then SetBaseValueColumn runs.
                int Row = 2;
                for (int i = 0; i < ShowChannels.Count; i++)
                {
                    StartIndex = StartColIdx;
                    for (int j = 0; j < ShowChannels[i].SignalValues.Count; j++)
                    {
                        SignalValue TempValue = ShowChannels[i].SignalValues[j];
                        this.DataGrid.set_TextMatrix(Row, StartIndex, TempValue.Value);
                        StartIndex++;                     
                    }
                    ++Row;
                }
                SetBaseValueColumn();
            }
            else
            {
                int Row = 2;
                for (int i = 0; i < ShowChannels.Count; i++)
                {
                    StartIndex = StartColIdx;
                    // Live mode walks the buffer from the newest sample backwards, so the newest
                    // lands at StartColIdx. It stops at the grid's last column or after
                    // MaxColumnCount values; with 20 stored values, j runs from 19 down to 20 -
                    // MaxColumnCount.
                    for (int j = ShowChannels[i].SignalValues.Count - 1; j >= 0; j--)
                    {
                        if (j >= ShowChannels[i].SignalValues.Count || StartIndex >= DataGrid.Cols)
                        {
                            break;
                        }
                        this.DataGrid.set_TextMatrix(Row, StartIndex, ShowChannels[i].SignalValues[j].Value);
                        if (ShowChannels[i].SignalValues.Count - j >= BaseTable.MaxColumnCount)
                        {
                            break;
                        }
                        StartIndex++;
                    }
                    ++Row;
                }
            }
            UnFixedDraw();
        }

        public override bool SaveStaticData(string fileName)
        {
            // Nothing to export with no channels, so false is returned before any file is opened.
            if (ShowChannels == null || ShowChannels.Count == 0)
            {
                return false;
            }
            
            if (BaseTable.IsText(fileName))
            {
                // The text path needs ReadTimes and PerEachTime from GetInfo, worked out from the
                // channel count and the number of shown positions, before the chunk loop runs.
                GetInfo(ShowChannels.Count, m_StaticStatusParam.m_lstShowPos.Count, out ReadTimes, out PerEachTime);
                return SaveStaticText(ShowChannels, fileName);
            }
            else
            {
                return SaveStaticExcel(ShowChannels, fileName);
            }
        }

        private bool SaveStaticExcel(List<BaseChannel> lstChannel, string fileName)
        {
            // Any exception leaves the result false, and Excel is closed in finally whether the
            // export worked or not.
            bool bRet = false;
            try
            {
                ExcelExport myExecl = new ExcelExport(m_StaticStatusParam);
                bRet = myExecl.SaveStaticExcel(lstChannel, fileName,0);
            }
            catch
            {
                 
            }
            finally
            {
                MSOffice.MSExcel.Close();
            }
            return bRet;
        }

        private bool SaveStaticText(List<BaseChannel> lstChannel, string fileName)
        {
            StartProcessBar();

            bool bRet = false;
            StreamWriter sw = null;
           
            try
            {
                sw = new StreamWriter(fileName, false);
                long Length = m_StaticStatusParam.m_lstShowPos.Count;
                long PrePosition = 0;
                // Each pass writes one chunk. The cancel flag is checked only at the start of a
                // pass, and a cancelled export still goes on to set bRet to true.
                for (int i = 0; i < ReadTimes; i++)
                {
                    if (m_IsExportCanceled)
                    {
                        break;
                    }
                    List<CMTSSampleStatus> lstStatus = new List<CMTSSampleStatus>();
                    List<float> lstSignalData;
                    List<string[]> lstMTsData;
                    int Start = i * PerEachTime;
                    PrePosition = Start;
                    int Count = 0;
                    // Count is what remains from Start, capped at PerEachTime. With Length 2500
                    // and PerEachTime 1000, passes starting at 0, 1000 and 2000 get 1000, 1000 and
                    // 500. The i == 0 branch gives the same result, since PrePosition is 0 then.
                    if (i == 0)
                    {
                        if (Length > PerEachTime)
                        {
                            Count = PerEachTime;
                        }
                        else
                        {
                            Count = (int)Length;
                        }
                    }
                    else
                    {
                        if (Length - PrePosition > PerEachTime)
                        {
                            Count = PerEachTime;
                        }
                        else
                        {
                            Count = (int)(Length - PrePosition);
                        }
                    }
                    for (int j = 0; j < lstChannel.Count; j++)
                    {
                        // Before the first channel of each chunk, two header lines are written,
                        // the sample times and the sample statuses, each after two label cells so
                        // they line up with the name and unit cells of the channel lines.
                        if (j == 0)
                        {
                            // get SampleStatus
                            m_StaticStatusParam.GetSampleStatusData(Start, Count, out lstStatus);
                            sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50860));
                            sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50861));
                            for (int m = 0; m < lstStatus.Count; m++)
                            {
                                sw.Write(StrFormat, DateTime.FromBinary(lstStatus[m].m_Time).ToString(CommonDefine.TimeFormat));
                            }
                            sw.WriteLine();
                            sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50865));
                            sw.Write(StrFormat, "");
                            for (int m = 0; m < lstStatus.Count; m++)
                            {
                                sw.Write(StrFormat, lstStatus[m].m_Status);
                            }
                            sw.WriteLine();
                        }
                        BaseChannel Temp = lstChannel[j];
                        sw.Write(StrFormat, Temp.DisplayName);
                        sw.Write(StrFormat, Temp.ChannelUnit);
                        // MTS channels supply text arrays, written as they are; other channels
                        // supply floats, rounded through the channel's GetValue.
                        if (Temp.m_IsMTS)
                        {
                            m_StaticStatusParam.GetMTSData(Temp as MTSChannel, Start, Count, out lstMTsData);
                            for (int m = 0; m < lstMTsData.Count; m++)
                            {
                                sw.Write(StrFormat, lstMTsData[m]);
                            }
                        }
                        else
                        {
                            m_StaticStatusParam.GetDHData(Temp, false, Start, Count, out lstSignalData);
                            for (int m = 0; m < lstSignalData.Count; m++)
                            {
                                sw.Write(StrFormat, Temp.GetValue(lstSignalData[m]));
                            }
                        }
                        sw.WriteLine();
                    }
                    ClearData(lstChannel);
                    // Progress is the share of chunks done before this one: i = 1 with ReadTimes 4
                    // shows 25.
                    DisplayProcessBar((int)((i * 1.0 / (ReadTimes * 1.0)) * 100), String.Format(ObdeVio.MultiLanguage.GetText(4086)));
                }
                bRet = true;
            }
            catch
            {
            }
            finally
            {
                // The writer and the progress bar are closed even on failure; exceptions are
                // swallowed, so failure shows only as a false result.
                if (sw != null)
                {
                    sw.Close();
                    sw.Dispose();
                }
                CloseProcessBar();
            }
            return bRet;
        }

        public override bool SaveFatigueData(string fileName)
        {
            if (ShowChannels == null || ShowChannels.Count == 0)
            {
                return false;
            }

            if (BaseTable.IsText(fileName))
            {
                GetInfo(ShowChannels.Count, m_StaticStatusParam.m_lstShowPos.Count, out ReadTimes, out PerEachTime);
                return SaveFatigueText(ShowChannels, fileName);
            }
            else
            {
                // Excel output goes through ExcelExport.SaveFatigueExcel with the same error
                // handling as the static Excel export.
                return SaveFatigueExcel(ShowChannels, fileName);
            }
        }

        private bool SaveFatigueExcel(List<BaseChannel> lstChannel, string fileName)
        {
            bool bRet = false;
            try
            {
                ExcelExport myExecl = new ExcelExport(m_StaticStatusParam);
                bRet = myExecl.SaveFatigueExcel(lstChannel, fileName, 0);
            }
            catch
            {
            }
            finally
            {
                MSOffice.MSExcel.Close();
            }
            return bRet;
        }

        /// <summary>
        /// Writes the transposed layout: for each chunk, a name line and a unit line across the
        /// top, then one line per sample with its time, its status and each channel's value.
        /// </summary>
        private bool SaveFatigueText(List<BaseChannel> lstChannel, string fileName)
        {
            bool bRet = false;
            StreamWriter sw = null;
            StartProcessBar();
            try
            {
                sw = new StreamWriter(fileName, false);
                long Length = m_StaticStatusParam.m_lstShowPos.Count;
                long PrePosition = 0;
                for (int i = 0; i < ReadTimes; i++)
                {
                    if (m_IsExportCanceled)
                    {
                        break;
                    }
                    List<CMTSSampleStatus> lstStatus = new List<CMTSSampleStatus>();
                    List<float> lstSignalData;
                    List<string[]> lstMTsData;
                    int Start = i * PerEachTime;
                    PrePosition = Start;
                    int Count = 0;
                    if (i == 0)
                    {
                        if (Length > PerEachTime)
                        {
                            Count = PerEachTime;
                        }
                        else
                        {
                            Count = (int)Length;
                        }
                    }
                    else
                    {
                        if (Length - PrePosition > PerEachTime)
                        {
                            Count = PerEachTime;
                        }
                        else
                        {
                            Count = (int)(Length - PrePosition);
                        }
                    }
                    sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50860));
                    sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50865));
                    // The sample lines below read each channel's ExportData or ExportMTSData at
                    // the sample's position in the chunk, so those lists must hold this chunk's
                    // values in sample order, one per status entry.
                    for (int j = 0; j < lstChannel.Count; j++)
                    {
                        BaseChannel Temp = lstChannel[j];
                        sw.Write(StrFormat,Temp.DisplayName);
                        if (Temp.m_IsMTS)
                        {
                            m_StaticStatusParam.GetMTSData(Temp as MTSChannel, Start, Count, out lstMTsData);
                        }
                        else
                        {
                            m_StaticStatusParam.GetDHData(Temp, false, Start, Count, out lstSignalData);
                        }
                    }
                    sw.WriteLine();

                    sw.Write(StrFormat, ObdeVio.MultiLanguage.GetText(50861));
                    sw.Write(StrFormat, "");
                    for (int j = 0; j < lstChannel.Count; j++)
                    {
                        BaseChannel Temp = lstChannel[j];
                        sw.Write(StrFormat, Temp.ChannelUnit);
                    }
                    sw.WriteLine();

                    // The number of sample lines in the chunk follows the statuses returned here.
                    m_StaticStatusParam.GetSampleStatusData(Start, Count, out lstStatus);
                    for (int j = 0; j < lstStatus.Count; j++)
                    {
                        sw.Write(StrFormat, DateTime.FromBinary(lstStatus[j].m_Time).ToString(CommonDefine.TimeFormat));
                        sw.Write(StrFormat, lstStatus[j].m_Status);
                        for (int k = 0; k < lstChannel.Count; k++)
                        {
                            BaseChannel Temp = lstChannel[k];
                            
                            if (Temp.m_IsMTS)
                            {
                                // An MTS channel with no export data writes no cell for that
                                // sample.
                                if ((Temp as MTSChannel).ExportMTSData.Count > 0)
                                {
                                    // Only the first string of each MTS sample's array is
                                    // exported.
                                    sw.Write(StrFormat, (Temp as MTSChannel).ExportMTSData[j][0]);
                                }
                            }
                            else
                            {
                                sw.Write(StrFormat, Temp.GetValue(Temp.ExportData[j]));
                            }
                        }
                        sw.WriteLine();
                    }
                    ClearData(lstChannel);
                    DisplayProcessBar((int)((i * 1.0 / (ReadTimes * 1.0)) * 100), String.Format(ObdeVio.MultiLanguage.GetText(4086)));
                }
                bRet = true;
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
            return bRet;
        }

        /// <summary>
        /// Base teardown runs first, then the hosting panel is released and detached from
        /// templateContainer before the handlers are removed.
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
            RemoveEvent();
        }
    }
}
