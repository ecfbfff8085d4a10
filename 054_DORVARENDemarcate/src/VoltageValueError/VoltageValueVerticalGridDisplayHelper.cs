/*
 * Builds and fills a calibration-error grid where each selected channel gets its own column and
 * each row pairs a range with a standard value. InitializeGrid creates the columns and records
 * each signal serial number's column in m_signalColIndex. It then adds the rows from Template.
 * FillGrid uses that map to write a result into the row that matches the current DemarcatingScope
 * and DemarcatingStandard, and MarkDecmarcating highlights that row. FillStatResult and ClearGrid
 * work on the same layout, so InitializeGrid has to run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Algorithm;
using Channel;
using DORVAREN.Demarcate.VoltageValueError;
using ObdeVio;
namespace DORVAREN.Demarcate.VoltageValueError
{
    /// <summary>
    /// 电压电流方波值误差的网格显示的竖着显示的实现
    /// </summary>
    sealed class VoltageValueVerticalGridDisplayHelper : VoltageValueGridDisplayHelper
    {
        private const bool SHOW_STAT_TOP = true;
        /// <summary>
        /// Both placeholders receive m_nMacChnID, so channel 3 yields the column name "ColM3CH3".
        /// </summary>
        private const string COLUMN_NAME_FORMAT = "ColM{0}CH{1}";

        /// <summary>
        /// 新建的测点和校准值，信号的序列号和列索引的映射表
        /// </summary>
        private readonly Dictionary<string, int> m_signalColIndex = new Dictionary<string, int>();

        /// <summary>
        /// 清除网格
        /// </summary>
        public override void ClearGrid()
        {
            // Column 0 holds the range, column 1 the standard value and columns from 2 onward one
            // channel each, so only the standard cell keeps its text while the channel cells are
            // emptied.
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                DataGrid.Rows[i].Cells[1].Style.BackColor = Color.Black;
                DataGrid.Rows[i].Cells[1].Style.ForeColor = Color.White;

                // 去除万用表格式
                var text = Convert.ToString(DataGrid.Rows[i].Cells[1].Value);
                // With a multimeter the standard cell reads like "5(5.012)", and cutting at the
                // parenthesis turns it back into "5".
                if (text.IndexOf("(") != -1)
                {
                    DataGrid.Rows[i].Cells[1].Value = text.Substring(0, text.IndexOf("("));
                }

                for (int j = 2; j < DataGrid.Columns.Count; j++)
                {
                    DataGrid.Rows[i].Cells[j].Value = String.Empty;
                }
            }
        }

        /// <summary>
        /// 填充网格的实现
        /// </summary>
        /// <param name="signal">物理量</param>
        /// <param name="measureValue">测量值</param> 
        public override void FillGrid(Signal signal, float measureValue)
        {
            // The zero-point result is stored before the ShowZero check, so it is kept even when
            // zero is not shown.
            if (DemarcatingStandard == 0)
            {
                m_zeroResult = measureValue;
            }
            // 如果选择不显示零点，则跳过
            if (!ShowZero && DemarcatingStandard == 0)
            {
                return;
            }

            // 如果没有选择这个物理量就跳出
            if (!m_signalColIndex.ContainsKey(signal.GetSerialNumber()))
            {
                return;
            }

            var colIndex = m_signalColIndex[signal.GetSerialNumber()];

            // When statistics are shown, row 0 is the statistics row and is skipped.
            var startIndex = ShowStat ? 1 : 0;
            var rowCount = DataGrid.Rows.Count;
            for (int i = startIndex; i < rowCount; i++)
            {

                var scope = Convert.ToInt32(DataGrid.Rows[i].Cells[0].Value);
                var standard = DataGrid.Rows[i].Cells[1].Value.ToString();
                var pos = standard.IndexOf("(");
                if (pos != -1)
                {
                    standard = standard.Substring(0, pos);
                }
                var value = Convert.ToSingle(standard);
                // A row matches only when both its range and its parsed standard equal the current
                // ones, and a standard of 0 never matches.
                if (scope == DemarcatingScope && value == DemarcatingStandard && DemarcatingStandard != 0)
                {
                    float err = 0;
                    bool ok = false;
                    float multiMeterMeasureValue = 0f;// 万用表测量的绝对值
                    // CalcDecmarcateError returns the relative error, the pass flag and the
                    // multimeter reading through the three ref arguments.
                    CalcDecmarcateError(measureValue, ref err, ref ok, ref multiMeterMeasureValue);

                    // 使用万用表在第一列显示
                    if (DemarcateEnv.Instance.HardWare.IsUseMultimeter())
                    {
                        // Standard 5 with a multimeter reading of 5.01234 is shown as "5(5.012)",
                        // which is why the other methods strip the parenthesised part before
                        // parsing.
                        DataGrid.Rows[i].Cells[1].Value = string.Format("{0}({1:F3})", DemarcatingStandard, multiMeterMeasureValue);
                    }

                    if (DemarcateEnv.ShowVoltageMeasureValue)
                    {
                        DataGrid.Rows[i].Cells[colIndex].Value = String.Format("{0:F2}", measureValue);
                    }
                    else
                    {
                        // err is a fraction shown as a percentage, so 0.00123 appears as "0.1230".
                        DataGrid.Rows[i].Cells[colIndex].Value = String.Format("{0:F4}", err * 100);
                    }

                    DataGrid.Rows[i].Cells[colIndex].Style.ForeColor = ok ? Color.Black : Color.Red;

                    if (ShowStat)
                    {
                        // The error is accumulated per signal and later read back by
                        // FillStatResult through m_positiveBuffer and m_negativeBuffer.
                        DecmarcateStat(signal.GetMachineID(), signal.GetMacChnID(), signal.GetSerialNumber(), err);
                    }
                }
            }
            base.FillGrid(signal, measureValue);
        }

        /// <summary>
        /// 显示最大正负误差
        /// </summary>
        public override void FillStatResult()
        {
            var index = 0;
            foreach (var id in m_signalColIndex.Keys)
            {
                if (!m_positiveBuffer.ContainsKey(id) || !m_negativeBuffer.ContainsKey(id))
                {
                    continue;
                }
                // The larger of the positive-side and negative-side maxima becomes the channel's
                // reported error.
                var err = Math.Max(m_positiveBuffer[id].Max, m_negativeBuffer[id].Max);
                var colIndex = m_signalColIndex[id];
                DataGrid.Rows[index].Cells[colIndex].Value = String.Format("{0:F2}", err * 100);
                // Precision is compared against the same fractional error, not the percentage, and
                // the cell turns red when the error is outside it.
                if (Math.Abs(err) <= Precision)
                {
                    DataGrid.Rows[index].Cells[colIndex].Style.ForeColor = Color.Black;
                }
                else
                {
                    DataGrid.Rows[index].Cells[colIndex].Style.ForeColor = Color.Red;
                }
            }

        }

        /// <summary>
        /// 初始化网格的实现
        /// </summary>
        public override void InitializeGrid()
        {
            base.InitializeGrid();
            // Merge information, the column map and the columns are cleared before rebuilding, so
            // a repeated call does not pile up stale entries.
            DataGrid.DictorySpanRows.Clear();
            m_signalColIndex.Clear();
            DataGrid.Columns.Clear();
            DataGrid.Columns.Add(CreateTextBoxColumn("ColScope", MultiLanguage.GetText(35664)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColStardard1", MultiLanguage.GetText(35665)));
            if (ShowStat)
            {
                // The statistics row is added first so it sits at row 0, where FillStatResult
                // writes.
                DataGrid.Rows.Add(new String[] { MultiLanguage.GetText(35392) });
            }
            var allchannels = DemarcateEnv.Instance.UsefullChannels();
            foreach (var chn in SelectedChannel)
            {
                var chnName = String.Format("CH{0}", chn.m_nChannelID);
                var serialNumber = string.Empty;
                // If several hardware channels match, the last one supplies the serial number and
                // name; with no match the serial number stays empty and the header stays "CHn".
                foreach (var hardChn in allchannels)
                {
                    if (chn.m_nMachineID != hardChn.m_nMachineID || chn.m_nMacChnID != hardChn.m_nMacChnID)
                    {
                        continue;
                    }
                    var rs = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hardChn);
                    serialNumber = rs.GetSerialNumber();
                    chnName = rs.GetName();
                }
                var colName = String.Format(COLUMN_NAME_FORMAT, chn.m_nMacChnID, chn.m_nMacChnID);
                DataGrid.Columns.Add(CreateTextBoxColumn(colName, chnName));
                DataGrid.Columns[DataGrid.Columns.Count - 1].Tag = chn;
                // When two selected channels share a serial number, only the first column is
                // mapped and filled.
                if (!m_signalColIndex.ContainsKey(serialNumber))
                {
                    m_signalColIndex.Add(serialNumber, DataGrid.Columns.Count - 1);
                }
            }
            // The span header covers the channel columns starting at column 2 and is added only
            // when there is more than one channel.
            if (SelectedChannel.Count > 1)
                DataGrid.AddSpanHeader(2, SelectedChannel.Count, MultiLanguage.GetText(35666));
            DataGrid.AddMergeColumnName("ColScope");
            for (int i = 2; i < DataGrid.Columns.Count; ++i)
            {
                DataGrid.AddAutoWidthColumn(i);
            }

            if (Template != null)
            {
                foreach (var pos in Template)
                {
                    // Each template position adds its positive standards and then their negatives,
                    // each group merged in the range column. For range 10 with standards {0, 5,
                    // 10}, the rows are "5.0", "10.0", then "-5.0", "-10.0", with zero skipped.
                    var start = DataGrid.Rows.Count;
                    foreach (var it in pos.Standards)
                    {
                        var val1 = (float)it;
                        if (val1 == 0) continue;

                        DataGrid.Rows.Add(pos.Scope, String.Format("{0:F1}", val1));
                    }
                    DataGrid.AddMergeColumn(0, start, DataGrid.Rows.Count - 1);

                    var start2 = DataGrid.Rows.Count;
                    foreach (var it in pos.Standards)
                    {
                        var val2 = (float)it;
                        if (val2 == 0) continue;
                        DataGrid.Rows.Add(pos.Scope, String.Format("{0:F1}", -1 * val2));
                    }
                    DataGrid.AddMergeColumn(0, start2, DataGrid.Rows.Count - 1);
                }
            }

            DataGrid.ResizeColumn();
        }

        public override void MarkDecmarcating(int machineId, int channelId)
        {
            // A zero standard never gets a row, so there is nothing to highlight.
            if (DemarcatingStandard == 0)
            {
                return;
            }
            var startIndex = ShowStat ? 1 : 0;
            var rowCount = DataGrid.Rows.Count;
            for (int i = startIndex; i < rowCount; i++)
            {
                var scope = Convert.ToInt32(DataGrid.Rows[i].Cells[0].Value);
                var standard = DataGrid.Rows[i].Cells[1].Value.ToString();
                if (standard.IndexOf("(") != -1)
                {
                    standard = standard.Substring(0, standard.IndexOf("("));
                }
                var value = Convert.ToSingle(standard);
                bool mark = false;
                // Every channel cell of the matching row turns yellow, and all other rows are
                // reset to white, so only the current point stays highlighted.
                if (scope == DemarcatingScope && value == DemarcatingStandard)
                {
                    mark = true;
                }
                for (int j = 2; j < DataGrid.Columns.Count; j++)
                {
                    DataGridViewCell cell = DataGrid.Rows[i].Cells[j];
                    cell.Style.BackColor = mark ? Color.Yellow : Color.White;
                }
                if (!DataGrid.Rows[i].Displayed)
                {
                    if (mark)
                    {
                        // Invoke runs SetGridRowIndex on the grid's UI thread to bring the
                        // highlighted row into view when it is scrolled off screen.
                        DataGrid.Invoke(new SetRowIndexHandler(SetGridRowIndex), DataGrid.Rows[i].Index);
                    }
                }
            }
        }
    }
}
