// The vertical grid of the voltage nonlinear item (NonlinearHelper picks it unless the item is shown
// horizontally); no file of the first commit holds it. One row per standard (positive, then negative), one
// column per selected channel with the zero-corrected reading, and a last row with the channel's largest
// nonlinear error in percent (red above Precision). The error row's caption has the chosen text id 62697
// ("Nonlinear error (%)"), no file recording it.
using System;
using System.Collections.Generic;
using Algorithm;
using ObdeVio;

namespace DORVAREN.Demarcate.VoltageNonlinear
{
    sealed class VoltageNonlinearVerticalGridDisplayHelper : VoltageNonlinearGridDisplayHelper
    {
        private readonly Dictionary<string, int> m_signalColIndex = new Dictionary<string, int>();

        public override void InitializeGrid()
        {
            base.InitializeGrid();
            m_signalColIndex.Clear();
            m_maxError.Clear();
            DataGrid.Rows.Clear();
            DataGrid.Columns.Add(CreateTextBoxColumn("ColStandard", MultiLanguage.GetText(35665)));
            List<Channel.HardChannel> allChannels = DemarcateEnv.Instance.UsefullChannels();
            foreach (Channel.Channel_Key chn in SelectedChannel)
            {
                string chnName = String.Format("CH{0}", chn.m_nChannelID);
                string serialNumber = string.Empty;
                Channel.HardChannel hardChn = allChannels.Find(c => c.m_nMachineID == chn.m_nMachineID && c.m_nMacChnID == chn.m_nMacChnID);
                if (hardChn != null)
                {
                    Signal signal = DemarcateEnv.Instance.OnlineAnalysisTime.GetSignalBaseHardChannel(hardChn);
                    serialNumber = signal.GetSerialNumber();
                    chnName = signal.GetName();
                }
                DataGrid.Columns.Add(CreateTextBoxColumn(String.Format("ColM{0}CH{1}", chn.m_nMachineID, chn.m_nMacChnID), chnName));
                if (!m_signalColIndex.ContainsKey(serialNumber))
                {
                    m_signalColIndex.Add(serialNumber, DataGrid.Columns.Count - 1);
                }
            }
            foreach (int sign in new[] { 1, -1 })
            {
                foreach (int standard in m_Standards)
                {
                    if (standard != 0 || DemarcateItem.ShowZeroStandard)
                    {
                        DataGrid.Rows.Add((sign * standard).ToString());
                    }
                }
            }
            DataGrid.Rows.Add(MultiLanguage.GetText(62697));
        }

        public override void FillGrid(Signal signal, float measureValue)
        {
            base.FillGrid(signal, measureValue);
            if (DemarcateItem.ShowZeroStandard || DemarcatingStandard != 0)
            {
                m_completedChnCount++;
            }
            string serial = signal.GetSerialNumber();
            int colIndex;
            if (!m_signalColIndex.TryGetValue(serial, out colIndex))
            {
                return;
            }
            string standardText = DemarcatingStandard.ToString();
            for (int i = 0; i < DataGrid.Rows.Count - 1; i++)
            {
                // The zero row of each pass is the one of that pass's sign (0 shows once per pass).
                if (Convert.ToString(DataGrid.Rows[i].Cells[0].Value) == standardText && (DemarcatingStandard != 0 || IsNegative == (i >= DataGrid.Rows.Count / 2)))
                {
                    float reading = m_zeroResult.ContainsKey(serial) ? measureValue - m_zeroResult[serial] : measureValue;
                    DataGrid.Rows[i].Cells[colIndex].Value = Math.Round(reading, ResultPrecision).ToString();
                    break;
                }
            }
            UpdateMaxError(signal, measureValue);
            if (m_maxError.ContainsKey(serial))
            {
                ShowError(DataGrid.Rows[DataGrid.Rows.Count - 1].Cells[colIndex], m_maxError[serial]);
            }
        }
    }
}
