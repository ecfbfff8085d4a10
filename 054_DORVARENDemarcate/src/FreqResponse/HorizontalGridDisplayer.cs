/*
 * Lays out the frequency-response grid with one row per selected channel, range and standard
 * frequency. It fills each row with output voltage, attenuation in dB and a pass or fail text.
 * InitializeGrid builds the rows and tags each with its Channel_Key. MarkDemarcating and FillGrid
 * find the rows for the point in progress by that tag plus the scope and parsed frequency text,
 * compared with DemarcatingScope and DemarcatingStandard. The attenuation reference is
 * RevisoryVoltage; when a multimeter is in use, that value is also appended to the input voltage
 * cell.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Channel;
using ObdeVio;
using Algorithm;
using System.Drawing;
namespace DORVAREN.Demarcate.FreqResponse
{
    /// <summary>
    /// 水平显示
    /// </summary>
    sealed class HorizontalGridDisplayer : GridDisplayer
    {
        /// <summary>
        /// 通道名称
        /// </summary>
        public const int COLUMN_CHANNEL_NAME = 0;
        /// <summary>
        /// 上限频率
        /// </summary>
        public const int COLUMN_FREQUENCE_UPPER = 1;
        /// <summary>
        /// 输入频率
        /// </summary>
        public const int COLUMN_FREQUENCE_INPUT = 2;
        /// <summary>
        /// 输入电压
        /// </summary>
        public const int COLUMN_VOLTAGE_INPUT = 3;
        /// <summary>
        /// 输出电压
        /// </summary>
        public const int COLUMN_VOLTAGE_OUTPUT = 4;
        /// <summary>
        /// 电压衰减
        /// </summary>
        public const int COLUMN_VOLTAGE_ATTENUATION = 5;
        /// <summary>
        /// 测试结果
        /// </summary>
        public const int COLUMN_RESULT = 6;

        #region GridDisplayHelper 成员
        public override void InitializeGrid()
        {
            base.InitializeGrid();
            DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", MultiLanguage.GetText(35450)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColFreqUpper", MultiLanguage.GetText(35503)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColFreqInput", MultiLanguage.GetText(35452)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColVolInput", MultiLanguage.GetText(35453)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColVolOutput", MultiLanguage.GetText(35455)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColAttenuation", MultiLanguage.GetText(35456)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColResult", MultiLanguage.GetText(35457)));

            // Only the channel name and scope columns merge; auto width is applied from index 2
            // onward.
            DataGrid.AddMergeColumnName("ColChnName");
            DataGrid.AddMergeColumnName("ColFreqUpper");
            for (int i = 2; i < DataGrid.Columns.Count; i++)
            {
                DataGrid.AddAutoWidthColumn(i);
            }
            // With no template or no ranges, the grid has its columns but no rows.
            if (DemarcateTemplate == null || DemarcateTemplate.Ranges == null || DemarcateTemplate.Ranges.Count <= 0)
            {
                return;
            }
            List<HardChannel> channels = DemarcateEnv.Instance.UsefullChannels();
            // The input voltage shown on every row comes from the template's extend parameter,
            // read as FreqResponseExtendParameter.
            FreqResponseExtendParameter param = DemarcateTemplate.ExtendParameter as FreqResponseExtendParameter;
            int voltageInput = param.InputVoltage; //输入电压
            foreach (Channel_Key key in SelectedChannel)
            {
                // The fallback name uses m_nChannelID. If a usable hardware channel matches by
                // machine and machine channel id, its signal name replaces the fallback, and the
                // last match wins.
                string chnname = string.Format("CH{0}", key.m_nChannelID);
                foreach (HardChannel channel in channels)
                {
                    if (key.m_nMachineID == channel.m_nMachineID && key.m_nMacChnID == channel.m_nMacChnID)
                    {
                        Signal sig = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(channel);
                        chnname = sig.GetName();
                    }
                }
                int iStart = DataGrid.Rows.Count;
                foreach (MeasureRange<string, int> range in DemarcateTemplate.Ranges)
                {
                    int subStart = DataGrid.Rows.Count;
                    foreach (int freq in range.Standards)
                    {
                        string frequencSring = DemarcateEnv.Instance.ToFrequenceString(freq);
                        // Only the first four cells are filled; output, attenuation and result
                        // stay empty until FillGrid. The Channel_Key tag is what every later
                        // lookup uses to find a channel's rows.
                        DataGrid.Rows.Add(new object[] { chnname, range.Scope, frequencSring, voltageInput });
                        DataGrid.Rows[DataGrid.Rows.Count - 1].Tag = key;
                    }
                    // Merge spans: two channels with ranges of 3 and 2 standards give 10 rows.
                    // Column 1 merges rows 0–2, 3–4, 5–7 and 8–9, and column 0 merges rows 0–4 and
                    // 5–9.
                    DataGrid.AddMergeColumn(1, subStart, DataGrid.Rows.Count - 1);
                }
                DataGrid.AddMergeColumn(0, iStart, DataGrid.Rows.Count - 1);
            }
            DataGrid.ResizeColumn();
        }

        /// <summary>
        /// 清空Grid
        /// </summary>
        public override void ClearGrid()
        {
            // Rewriting the input voltage removes any parenthesised reference that FillGrid
            // appended; cell colours are not reset.
            FreqResponseExtendParameter param = DemarcateTemplate.ExtendParameter as FreqResponseExtendParameter;
            int voltageInput = param.InputVoltage; //输入电压
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                DataGrid.Rows[i].Cells[COLUMN_VOLTAGE_INPUT].Value = voltageInput.ToString();
                DataGrid.Rows[i].Cells[COLUMN_VOLTAGE_OUTPUT].Value = string.Empty;
                DataGrid.Rows[i].Cells[COLUMN_VOLTAGE_ATTENUATION].Value = string.Empty;
                DataGrid.Rows[i].Cells[COLUMN_RESULT].Value = string.Empty;
            }
        }
        /// <summary>
        /// Unlike ClearGrid(), this empties only rows tagged with this channel whose scope text
        /// equals upperFreq, and it leaves the input voltage cell as is; string != compares by
        /// value.
        /// </summary>
        public void ClearGrid(int nMachineID, int nChanID, string upperFreq)
        {
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel_Key tempChan = DataGrid.Rows[i].Tag as Channel_Key;
                if (tempChan == null)
                {
                    continue;
                }
                if (tempChan.m_nMachineID == nMachineID &&
                    tempChan.m_nMacChnID == nChanID)
                {
                    string row_upperFreq = (string)DataGrid.Rows[i].Cells[COLUMN_FREQUENCE_UPPER].Value;
                    if (row_upperFreq != upperFreq)
                    {
                        continue;
                    }
                    DataGrid.Rows[i].Cells[COLUMN_VOLTAGE_OUTPUT].Value = string.Empty;
                    DataGrid.Rows[i].Cells[COLUMN_VOLTAGE_ATTENUATION].Value = string.Empty;
                    DataGrid.Rows[i].Cells[COLUMN_RESULT].Value = string.Empty;
                }
            }
        }

        public override void MarkDemarcating(int machineId, int channelId, bool isBatch)
        {
            for (int rowIndex = 0; rowIndex < DataGrid.Rows.Count; rowIndex++)
            {
                // Untagged rows are always reset to white. For other channels, non-batch mode
                // whitens the row, while batch mode lets it through, so the same point is
                // highlighted on every channel.
                Channel_Key key = DataGrid.Rows[rowIndex].Tag as Channel_Key;
                if (key == null)
                {
                    MarkDemarcated(rowIndex);
                    continue;
                }
                if (key.m_nMachineID != machineId || key.m_nMacChnID != channelId)
                {
                    if (!isBatch)
                    {
                        MarkDemarcated(rowIndex);
                        continue;
                    }
                }
                DataGridViewRow row = DataGrid.Rows[rowIndex];
                string scope = (string)row.Cells[COLUMN_FREQUENCE_UPPER].Value;
                string frequence = (string)row.Cells[COLUMN_FREQUENCE_INPUT].Value;
                // The input frequency text is upper-cased before FromFreqString parses it, and the
                // result is truncated to int before it is compared with DemarcatingStandard.
                frequence = frequence.ToUpper();
                int standard = (int)DemarcateEnv.Instance.FromFreqString(frequence);

                if (standard == DemarcatingStandard && scope.Equals(DemarcatingScope))
                {
                    // Only the five value cells turn yellow; the merged name and scope cells keep
                    // their colour.
                    row.Cells[COLUMN_VOLTAGE_OUTPUT].Style.BackColor =
                    row.Cells[COLUMN_FREQUENCE_INPUT].Style.BackColor =
                    row.Cells[COLUMN_VOLTAGE_INPUT].Style.BackColor =
                    row.Cells[COLUMN_VOLTAGE_ATTENUATION].Style.BackColor =
                    row.Cells[COLUMN_RESULT].Style.BackColor = Color.Yellow;
                    //主要是为了适用于平衡调零
                    if (!isBatch && !row.Displayed)
                    {
                        // Invoke runs SetGridRowIndex on the grid's own thread and waits for it to
                        // finish; batch mode and rows already displayed skip the call.
                        DataGrid.Invoke(new SetRowIndexHandler(SetGridRowIndex), row.Index);
                    }
                }
                else
                {
                    MarkDemarcated(rowIndex);
                }
            }
        }
        /// <summary>
        /// 在Grid中相应的地方写入数据
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="measureValue"></param>
        public override void FillGrid(Signal signal, float measureValue)
        {
            // base.FillGrid adds the signal's serial number to m_firstValue when it is missing, so
            // the ContainsKey branch below runs on every call.
            base.FillGrid(signal, measureValue);
            string key = signal.GetSerialNumber();
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                Channel_Key tempChan = DataGrid.Rows[i].Tag as Channel_Key;
                if (tempChan == null)
                {
                    continue;
                }
                DataGridViewRow row = DataGrid.Rows[i];
                if (tempChan.m_nMachineID != signal.GetMachineID() || tempChan.m_nMacChnID != signal.GetMacChnID())
                {
                    continue;
                }
                string scope = (string)row.Cells[COLUMN_FREQUENCE_UPPER].Value;
                string frequence =(string)row.Cells[COLUMN_FREQUENCE_INPUT].Value;
                frequence = frequence.ToUpper();
                int standard = (int)DemarcateEnv.Instance.FromFreqString(frequence);
                if (standard == DemarcatingStandard && scope.Equals(DemarcatingScope))
                {
                    FreqResponseExtendParameter param = DemarcateTemplate.ExtendParameter as FreqResponseExtendParameter;
                    // Without a FreqResponseExtendParameter, results use 2 decimals and
                    // attenuation uses 3.
                    int reultPrecision = param == null ? 2 : param.ResultPrecision;
                    int errorPrecision = param == null ? 3 : param.ErrorPrecision;
                    
                    if (DemarcateEnv.Instance.HardWare.IsUseMultimeter())
                    {
                        // Any earlier suffix is cut at the first '(' before the current
                        // RevisoryVoltage is appended: "100(98.5)" becomes "100(97.2)" when
                        // RevisoryVoltage is 97.2.
                        string volValueStr = row.Cells[COLUMN_VOLTAGE_INPUT].Value.ToString();
                        if (volValueStr.IndexOf("(") != -1)
                        {
                            volValueStr = volValueStr.Substring(0, volValueStr.IndexOf("("));
                        }
                        RevisoryVoltage = this.RevisoryVoltage;
                        row.Cells[COLUMN_VOLTAGE_INPUT].Value = string.Format("{0}({1})", volValueStr, RevisoryVoltage);
                    }
                    row.Cells[COLUMN_VOLTAGE_OUTPUT].Value = string.Format("{0:F" + reultPrecision + "}", measureValue);
                    if (m_firstValue.ContainsKey(key))
                    {
                        float demarcatedmeasureValue = RevisoryVoltage;
                        double first = Math.Round(demarcatedmeasureValue, reultPrecision);
                        double second = Math.Round(measureValue, reultPrecision);
                        // Attenuation is 20·log10(measured/reference), with both values rounded to
                        // the result precision. With RevisoryVoltage 1.00 and a measurement of
                        // 0.89, 20·log10(0.89) ≈ -1.012 dB; with Precision 1 that row fails and is
                        // shown in red.
                        float resultData = 20f * (float)Math.Log10(second / first);
                        row.Cells[COLUMN_VOLTAGE_ATTENUATION].Value = string.Format("{0:F" + errorPrecision + "}", resultData);

                        // If the reference rounds to zero, or the ratio is negative, the result is
                        // infinite or NaN; in each case the comparison is false and the row is
                        // marked as failing.
                        if (Math.Abs(resultData) <= Precision)
                        {
                            row.Cells[COLUMN_RESULT].Value = MultiLanguage.GetText(35311);
                            row.Cells[COLUMN_RESULT].Style.ForeColor = Color.Black;
                            row.Cells[COLUMN_VOLTAGE_ATTENUATION].Style.ForeColor = Color.Black;
                        }
                        else
                        {
                            row.Cells[COLUMN_RESULT].Value = MultiLanguage.GetText(35312);
                            row.Cells[COLUMN_RESULT].Style.ForeColor = Color.Red;
                            row.Cells[COLUMN_VOLTAGE_ATTENUATION].Style.ForeColor = Color.Red;
                        }
                    }
                }
            }
        }

        #endregion

    }
}
