/*
 * Lays out the frequency-response grid with one row per range scope and standard frequency, and
 * one column per selected channel from index 2. Each channel column is tagged with its
 * Channel_Key. MarkDemarcating highlights the point in progress by matching column 0 with
 * DemarcatingScope and the parsed column 1 with DemarcatingStandard. FillGrid writes the
 * attenuation into the matching cell, in dB relative to the first value recorded for that signal.
 * It colours that cell as pass or fail against Precision.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Channel;
using ObdeVio;
using Algorithm;
namespace DORVAREN.Demarcate.FreqResponse
{
    sealed class VerticalGridDisplayer : GridDisplayer
    {
        #region GridDisplayHelper 成员

        public override void InitializeGrid()
        {
            base.InitializeGrid();
            DataGrid.Columns.Add(CreateTextBoxColumn("ColFreqUpper", MultiLanguage.GetText(35503)));
            DataGrid.Columns.Add(CreateTextBoxColumn("ColFreqInput", MultiLanguage.GetText(35452)));
            List<HardChannel> channels = DemarcateEnv.Instance.UsefullChannels();
            foreach (Channel_Key key in SelectedChannel)
            {
                // Header text falls back to CH plus m_nChannelID and is replaced by the matching
                // usable channel's signal name, with the last match winning. The column name
                // encodes machine id and machine channel id.
                string chnname = string.Format("CH{0}",key.m_nChannelID);
                foreach (HardChannel channel in channels)
                {
                    if (key.m_nMachineID == channel.m_nMachineID && key.m_nMacChnID == channel.m_nMacChnID)
                    {
                        Signal sig = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(channel);
                        chnname = sig.GetName();
                    }
                }
                string columnName = string.Format("ColM{0}CH{1}",key.m_nMachineID,key.m_nMacChnID);
                DataGrid.Columns.Add(CreateTextBoxColumn(columnName, chnname));
                // This tag is how ClearGrid, MarkDemarcating and FillGrid find a channel's column.
                DataGrid.Columns[DataGrid.Columns.Count - 1].Tag = key;

            }
            DataGrid.AddMergeColumnName("ColFreqUpper");
            DataGrid.AddMergeColumnName("ColVolInput");
            // The span header over the channel columns from index 2 uses the same text as the
            // horizontal grid's attenuation column. It is added only when the column count exceeds
            // three.
            if (DataGrid.Columns.Count > 3)
            {
                DataGrid.AddSpanHeader(2, DataGrid.Columns.Count - 2, MultiLanguage.GetText(35456));
            }
            // With no template or no ranges, only the columns exist.
            if (DemarcateTemplate == null || DemarcateTemplate.Ranges == null || DemarcateTemplate.Ranges.Count < 1)
            {
                return;
            }

            foreach (MeasureRange<string, int> range in DemarcateTemplate.Ranges)
            {
                foreach (int freq in range.Standards)
                {
                    string frequencSring = DemarcateEnv.Instance.ToFrequenceString(freq);
                    // Only the scope and frequency text are filled; channel cells stay empty until
                    // FillGrid.
                    DataGrid.Rows.Add(new object[] { range.Scope, frequencSring });
                }
            }
        }

        public override void ClearGrid()
        {
            // Channel cells in every row are emptied; their colours, including any red failure
            // background, are kept.
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                for (int j = 2; j < DataGrid.Columns.Count; j++)
                {
                    DataGrid.Rows[i].Cells[j].Value = string.Empty;
                }
            }
        }
        /// <summary>
        /// Rows are matched on column 0, which holds the range scope; within those rows only the
        /// cell in the column tagged with this channel is emptied.
        /// </summary>
        public void ClearGrid(int nMachineID, int nChanID, string nInputFreq)
        {
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                string row_nInputFreq = (string)DataGrid.Rows[i].Cells[0].Value;
                if (row_nInputFreq != nInputFreq)
                {
                    continue;
                }
                for (int j = 2; j < DataGrid.Columns.Count; j++)
                {
                    Channel_Key tempChan = DataGrid.Columns[j].Tag as Channel_Key;
                    if (tempChan == null)
                    {
                        continue;
                    }
                    if (tempChan.m_nMachineID == nMachineID &&
                        tempChan.m_nMacChnID == nChanID)
                    {
                        DataGrid.Rows[i].Cells[j].Value = string.Empty;
                    }
                }
            }
        }
        public override void MarkDemarcating(int machineId, int channelId, bool isBatch)
        {
            int channelIndex = -1;
            // In non-batch mode the channel's column index is found first; batch mode leaves it at
            // -1 and highlights every channel cell instead.
            if (!isBatch)
            {
                for (int j = 2; j < DataGrid.Columns.Count; j++)
                {
                    Channel_Key tempChan = DataGrid.Columns[j].Tag as Channel_Key;
                    if (tempChan == null)
                    {
                        continue;
                    }
                    if (tempChan.m_nMachineID == machineId &&
                        tempChan.m_nMacChnID == channelId)
                    {
                        channelIndex = j;
                        break;
                    }
                }
            }

            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                string scope = (string)DataGrid.Rows[i].Cells[0].Value;
                string frequence =(string) DataGrid.Rows[i].Cells[1].Value;
                int standard = (int)DemarcateEnv.Instance.FromFreqString(frequence);
                
                if (scope.Equals(DemarcatingScope) && standard == DemarcatingStandard)
                {
                    if (!isBatch)
                    {
                        DataGrid.Rows[i].Cells[channelIndex].Style.BackColor = Color.Yellow;
                    }
                    else 
                    {
                        for (int j = 2; j < DataGrid.Columns.Count; j++)
                        {
                            DataGrid.Rows[i].Cells[j].Style.BackColor = Color.Yellow;
                        }
                    }
                }
                else
                {
                    // Every non-matching row is reset to white across all its cells, which also
                    // replaces the red background that FillGrid gives failed cells.
                    MarkDemarcated(i);
                }
            }
        }
         public override void FillGrid(Signal signal, float measureValue)
        {
             // base.FillGrid stores the signal's first value, so the first point filled for a
             // signal is its own reference and gives 0 dB.
             base.FillGrid(signal, measureValue);
            int channelIndex = -1;
            for (int j = 2; j < DataGrid.Columns.Count; j++)
            {
                Channel_Key tempChan = DataGrid.Columns[j].Tag as Channel_Key;
                if (tempChan == null)
                    continue;
                if (tempChan.m_nMachineID == signal.GetMachineID() &&
                    tempChan.m_nMacChnID == signal.GetMacChnID())
                {
                    channelIndex = j;
                    break;
                }
            }
            FreqResponseExtendParameter param = DemarcateTemplate.ExtendParameter as FreqResponseExtendParameter;
            // Without a FreqResponseExtendParameter, rounding uses 2 decimals and display uses 3.
            int reultPrecision = param == null ? 2 : param.ResultPrecision;
            int errorPrecision = param == null ? 3 : param.ErrorPrecision;
            string key = signal.GetSerialNumber();
            for (int i = 0; i < DataGrid.Rows.Count; i++)
            {
                string scope = (string)DataGrid.Rows[i].Cells[0].Value;
                string frequence = (string)DataGrid.Rows[i].Cells[1].Value;
                int standard = (int)DemarcateEnv.Instance.FromFreqString(frequence);
                if (scope.Equals(DemarcatingScope) && standard == DemarcatingStandard)
                {
                    // The reference is the signal's first value since the last ClearBuffer. With a
                    // first value of 2.00 and a measurement of 1.78 at precision 2, 20·log10(0.89)
                    // ≈ -1.01 dB, which fails when Precision is 1.
                    double first = Math.Round(m_firstValue[key], reultPrecision);

                    double second = Math.Round(measureValue, reultPrecision);

                    float resultData = 20f * (float)Math.Log10(second / first);
                    DataGrid.Rows[i].Cells[channelIndex].Value = string.Format("{0:F" + errorPrecision + "}", resultData);
                    // Pass shows black on white and fail shows white on red; only the first
                    // matching row is written before the method returns.
                    if (Math.Abs(resultData) <= Precision)
                    {
                        DataGrid.Rows[i].Cells[channelIndex].Style.ForeColor = Color.Black;
                        DataGrid.Rows[i].Cells[channelIndex].Style.BackColor = Color.White;
                    }
                    else
                    {
                        DataGrid.Rows[i].Cells[channelIndex].Style.ForeColor = Color.White;
                        DataGrid.Rows[i].Cells[channelIndex].Style.BackColor = Color.Red;
                    }
                    return;
                }
            }
        }
        #endregion
    }
}
