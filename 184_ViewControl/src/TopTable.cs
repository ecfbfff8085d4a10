using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using Algorithm;
using Channel;

namespace ViewControl
{
    /// <summary>
    /// 上表: one row per shown signal (name, value, balance value), read through the DataMgr
    /// (live or playback) that InitUI creates.
    /// </summary>
    public class TopTable : UserControl
    {
        private const char BalanceSeparator = ',';

        private DataMgr m_DataMgr;
        private DataGrid m_Grid;

        public TopTable()
        {
            m_Grid = new DataGrid();
            m_Grid.AutoGenerateColumns = false;
            m_Grid.IsReadOnly = true;
            m_Grid.Columns.Add(new DataGridTextColumn { Binding = new Binding("SignalName") });
            m_Grid.Columns.Add(new DataGridTextColumn { Binding = new Binding("SignalData") });
            m_Grid.Columns.Add(new DataGridTextColumn { Binding = new Binding("BalanceVal") });
            Content = m_Grid;
        }

        public void InitUI(List<HardChannel> lstHardChannel, List<Signal> lstSignal, bool isOnline, int digitalCount,
            DisplayDataType displayDataType, bool isSupportBalanceReresultDisplay)
        {
            if (m_DataMgr != null)
                m_DataMgr.Dispose();
            m_DataMgr = DataMgr.CreateDataMgr(isOnline);
            m_DataMgr.InitSignals(lstHardChannel, lstSignal, digitalCount, displayDataType, isSupportBalanceReresultDisplay);
            m_Grid.ItemsSource = null;
            m_Grid.ItemsSource = m_DataMgr.GetSignals();
            if (m_DataMgr is OnlineDataMgr)
                (m_DataMgr as OnlineDataMgr).StartTimer();
        }

        /// <summary>
        /// strBalance holds the balance values saved by GetBalacenResult, in signal order.
        /// </summary>
        public void LoadLayOut(string strBalance, List<HardChannel> lstHardChannel, List<Signal> lstSignal, bool isOnline,
            int digitalCount, DisplayDataType displayDataType, bool isSupportBalanceReresultDisplay)
        {
            InitUI(lstHardChannel, lstSignal, isOnline, digitalCount, displayDataType, isSupportBalanceReresultDisplay);
            if (string.IsNullOrEmpty(strBalance))
                return;
            string[] balances = strBalance.Split(BalanceSeparator);
            List<WpfSignal> signals = Signals;
            for (int i = 0; i < signals.Count && i < balances.Length; i++)
                signals[i].SetBalaceData(balances[i]);
        }

        public string GetBalacenResult()
        {
            return string.Join(BalanceSeparator.ToString(), Signals.Select(s => s.BalanceVal));
        }

        private List<WpfSignal> Signals
        {
            get { return m_DataMgr == null ? new List<WpfSignal>() : m_DataMgr.GetSignals(); }
        }

        public void RefreshData()
        {
            if (m_DataMgr != null)
                m_DataMgr.RefreshData();
            m_Grid.Items.Refresh();
        }

        public void GetBalanceData()
        {
            if (m_DataMgr != null)
                m_DataMgr.GetBalanceData();
            RefreshData();
        }

        public void ChangeYellowPos(int instantIndex, double yellowLinePos)
        {
            if (m_DataMgr is AnalysisDataMgr)
                (m_DataMgr as AnalysisDataMgr).SetPos(instantIndex, yellowLinePos);
            RefreshData();
        }

        public void ChangeDisplayDataType(DisplayDataType displayType)
        {
            foreach (WpfSignal signal in Signals)
                signal.ChangeDisplayDataType(displayType);
            RefreshData();
        }

        public void ChangeDigitalCount(int digitalCount)
        {
            foreach (WpfSignal signal in Signals)
                signal.ChangeDigitalCount(digitalCount);
            m_Grid.Items.Refresh();
        }

        public long[] GetCurrentPos()
        {
            return Signals.Select(s => s.m_Pos).ToArray();
        }

        /// <summary>
        /// The shown values and their positions; false when no signal is shown.
        /// </summary>
        public bool GetValues(out string[] values, out long[] pos)
        {
            List<WpfSignal> signals = Signals;
            values = signals.Select(s => s.CurrentValue).ToArray();
            pos = signals.Select(s => s.m_Pos).ToArray();
            return signals.Count > 0;
        }

        /// <summary>
        /// Each signal's average over dataTakenInterval from its position in pos; isSuccess is
        /// false when no signal is shown or any signal has no average.
        /// </summary>
        public string[] GetAveValues(long[] pos, float dataTakenInterval, out bool isSuccess)
        {
            List<WpfSignal> signals = Signals;
            isSuccess = signals.Count > 0 && pos != null && pos.Length == signals.Count;
            if (!isSuccess)
                return new string[0];
            string[] values = new string[signals.Count];
            for (int i = 0; i < signals.Count; i++)
            {
                bool isGetAve;
                values[i] = signals[i].GetAveValue(pos[i], dataTakenInterval, out isGetAve).ToString();
                isSuccess &= isGetAve;
            }
            return values;
        }

        public void Dispose()
        {
            if (m_DataMgr != null)
                m_DataMgr.Dispose();
            m_DataMgr = null;
        }
    }
}
