/*
 * Holds the editable settings and bindable rows of a PCB report view: a line count with one
 * thickness row per line, and a YBH count with one signal-pair row per entry. The constructor sets
 * the counts to 4 and 10 and starts both row collections empty. Filling the collections to match
 * the counts happens elsewhere. Both row types raise property-change notifications through
 * ObdeVio.NotifyPropertyChanged, so bound views update on edits.
 */
using System;
using System.Collections.Generic;

namespace CommonReport.Pcb
{
    public class ReportParam
    {
        public ReportParam()
        {
            // Neither count is kept in sync with its collection by this class.
            LineCount = 4;
            lstWPFReport = new System.Collections.ObjectModel.ObservableCollection<WPFReport>();
            YBHCount = 10;
            lstWPFYBH = new System.Collections.ObjectModel.ObservableCollection<WPFYBH>();
        }
        public int LineCount;
        public System.Collections.ObjectModel.ObservableCollection<WPFReport> lstWPFReport;
        public int YBHCount;
        public System.Collections.ObjectModel.ObservableCollection<WPFYBH> lstWPFYBH;

    }

    public class WPFReport : ObdeVio.NotifyPropertyChanged
    {
        private int _Index;
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                // The Index setter notifies on every assignment, even when the value does not
                // change.
                _Index = value;
                OnPropertyChanged("Index");
            }
        }
        private float _fltValue;
        public float fltThickness
        {
            get
            {
                return _fltValue;
            }
            set
            {
                // An assignment of the same value returns early, so no change notification is
                // raised.
                if (_fltValue == value)
                {
                    return;
                }
                _fltValue = value;
                OnPropertyChanged("fltValue");
            }
        }

    }
    public class WPFYBH : ObdeVio.NotifyPropertyChanged
    {
        public WPFYBH() 
        {
            lstName = new List<string>();
        }
        private int _Index;
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {
                _Index = value;
                OnPropertyChanged("Index");
            }
        }

        public Algorithm.Signal m_YBHE1Siganl { get; set; }
        public Algorithm.Signal m_YBHE2Signal { get; set; }
        private string _SignalName;
        public string SignalName
        {
            get 
            {
                return _SignalName;
            }
            set
            {
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
        }
        public int m_GroupIndex { get; set; }
        /// <summary>
        /// A plain List, so adding or removing names raises no collection-change notification to
        /// bound views.
        /// </summary>
        public List<string> lstName { get; set; }

        /// <summary>
        /// Clears the names and then copies them from the given signals in order. Null entries are
        /// skipped, and a null or empty list leaves lstName empty.
        /// </summary>
        public void SetParm(List<Algorithm.Signal> lstSignal)
        {
            lstName.Clear();
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }
            foreach (Algorithm.Signal signal in lstSignal)
            {
                if (signal != null)
                {
                    lstName.Add(signal.GetName());
                }
            }
        }

    }
}
