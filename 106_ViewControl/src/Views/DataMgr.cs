/*
 * Holds the signals being shown, each wrapped in a WpfSignal, plus a list of zero-point data.
 * InitSignals replaces the whole set, while AddSignal and RemoveSignal change it one signal at a
 * time. GetSignals returns the live list rather than a copy, so callers see later changes.
 * CreateDataMgr returns an OnlineDataMgr.
 */
using System.Collections.Generic;
using Algorithm;

namespace ViewControl.Views
{
    public class DataMgr
    {
        protected List<WpfSignal> m_lstSignal = null;
        protected List<SignalData> m_ZeroData = null;

        public DataMgr()
        {
            m_lstSignal = new List<WpfSignal>();
            m_ZeroData = new List<SignalData>();
        }

        public void InitSignals(List<Signal> lstSignal)
        {
            ClearAllSignals();

            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }

            foreach (Signal signal in lstSignal)
            {
                WpfSignal wpfSignal = new WpfSignal(signal);
                m_lstSignal.Add(wpfSignal);
            }
        }

        public void AddSignal(Signal signal)
        {
            WpfSignal wpfSignal = new WpfSignal(signal);
            m_lstSignal.Add(wpfSignal);
        }

        public void RemoveSignal(Signal signal)
        {
            // Removes only the first wrapper matching the signal. The break is required because
            // changing the list inside foreach would make the next iteration throw.
            foreach (WpfSignal wpfSignal in m_lstSignal)
            {
                if (wpfSignal.m_Signal == signal)
                {
                    m_lstSignal.Remove(wpfSignal);
                    break;
                }
            }
        }

        public void InitZeroData()
        {
            // Replaces the list instead of clearing it, so a list obtained earlier from
            // GetZeroData keeps its old contents.
            m_ZeroData = new List<SignalData>();
        }

        public List<WpfSignal> GetSignals()
        {
            return m_lstSignal;
        }

        public List<SignalData> GetZeroData()
        {
            return m_ZeroData;
        }
        
        public virtual void Dispose()
        {
            ClearAllSignals();
        }

        private void ClearAllSignals()
        {
            m_lstSignal.Clear();
        }

        public static DataMgr CreateDataMgr()
        {
            DataMgr dataMgr = new OnlineDataMgr();
            return dataMgr;
        }
    }
}
