// The horizontal grid of the voltage nonlinear item (NonlinearHelper picks it when the item is shown
// horizontally); no file of the first commit holds it. One row per selected channel, one column per standard
// (positive, then negative) with the zero-corrected reading, and a last column with the channel's largest
// nonlinear error in percent (red above Precision); its caption has the chosen text id 62697.
using System;
using System.Collections.Generic;
using Algorithm;
using ObdeVio;

namespace DORVAREN.Demarcate.VoltageNonlinear
{
    sealed class VoltageNonlinearHorizontalGridDisplayHelper : VoltageNonlinearGridDisplayHelper
    {
        private readonly Dictionary<string, int> m_signalRowIndex = new Dictionary<string, int>();
        private readonly List<int> m_columnStandards = new List<int>();

        public override void InitializeGrid()
        {
            base.InitializeGrid();
            m_signalRowIndex.Clear();
            m_maxError.Clear();
            m_columnStandards.Clear();
            DataGrid.Rows.Clear();
            DataGrid.Columns.Add(CreateTextBoxColumn("ColChnName", MultiLanguage.GetText(35450)));
            foreach (int sign in new[] { 1, -1 })
            {
                foreach (int standard in m_Standards)
                {
                    if (standard != 0 || DemarcateItem.ShowZeroStandard)
                    {
                        m_columnStandards.Add(sign * standard);
                        DataGrid.Columns.Add(CreateTextBoxColumn("ColStandard" + DataGrid.Columns.Count, (sign * standard).ToString()));
                    }
                }
            }
            DataGrid.Columns.Add(CreateTextBoxColumn("ColError", MultiLanguage.GetText(62697)));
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
                DataGrid.Rows.Add(chnName);
                if (!m_signalRowIndex.ContainsKey(serialNumber))
                {
                    m_signalRowIndex.Add(serialNumber, DataGrid.Rows.Count - 1);
                }
            }
        }

        public override void FillGrid(Signal signal, float measureValue)
        {
            base.FillGrid(signal, measureValue);
            if (DemarcateItem.ShowZeroStandard || DemarcatingStandard != 0)
            {
                m_completedChnCount++;
            }
            string serial = signal.GetSerialNumber();
            int rowIndex;
            if (!m_signalRowIndex.TryGetValue(serial, out rowIndex))
            {
                return;
            }
            // The zero column of each pass is the one of that pass's sign (0 shows once per pass).
            int half = m_columnStandards.Count / 2;
            for (int i = IsNegative ? half : 0; i < m_columnStandards.Count; i++)
            {
                if (m_columnStandards[i] == DemarcatingStandard)
                {
                    float reading = m_zeroResult.ContainsKey(serial) ? measureValue - m_zeroResult[serial] : measureValue;
                    DataGrid.Rows[rowIndex].Cells[i + 1].Value = Math.Round(reading, ResultPrecision).ToString();
                    break;
                }
            }
            UpdateMaxError(signal, measureValue);
            if (m_maxError.ContainsKey(serial))
            {
                ShowError(DataGrid.Rows[rowIndex].Cells[DataGrid.Columns.Count - 1], m_maxError[serial]);
            }
        }
    }
}
