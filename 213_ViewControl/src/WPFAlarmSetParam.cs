/*
 * Keeps the list of alarm rules shown in the settings UI. LoadParam turns each saved row into a
 * WPFAlarmParam and appends it to the observable collection, leaving out rows whose signal cannot
 * be found. CanModify pushes its flag down to every alarm already in the collection, so one switch
 * locks or unlocks all rows.
 */
using System.Collections.Generic;
using Algorithm;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace ViewControl
{
    public class WPFAlarmSetParam : INotifyPropertyChanged
    {
        public ObservableCollection<WPFAlarmParam> m_ObsWPFAlarmParam;
        bool m_CanModify = true;
        public WPFAlarmSetParam()
        {
            m_ObsWPFAlarmParam = new ObservableCollection<WPFAlarmParam>();
        }
        /// <summary>
        /// Appends to the existing collection without clearing it, so loading twice yields
        /// duplicates. Each row must satisfy WPFAlarmParam.LoadParam, which needs nine entries.
        /// </summary>
        public void LoadParam(List<List<string>> lststr)
        {
            WPFAlarmParam wpf;
            foreach (List<string> lstitem in lststr)
            {

                wpf = new WPFAlarmParam();
                wpf.LoadParam(lstitem);
                // An alarm whose signal cannot be resolved is skipped, and later rows
                // are still loaded.
                if (wpf.SelectSignal == null)
                {
                    continue;
                }

                this.m_ObsWPFAlarmParam.Add(wpf);



            }
        }

        #region INotifyPropertyChanged成员
        public bool CanModify
        {
            get
            {
                return m_CanModify;
            }
            // SetModify only reaches items present at assignment time; an alarm added later keeps
            // its own default of true until CanModify is set again.
            set
            {
                m_CanModify = value;
                SetModify(m_CanModify);
                OnPropertyChanged("CanModify");
            }
        }
        void SetModify(bool canmodify)
        {
            foreach (WPFAlarmParam wpf in this.m_ObsWPFAlarmParam)
            {
                wpf.CanModify = canmodify;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion


    }
}
