/*
 * Collects the IO outputs for the settings UI, either as outputs with triggers or as end-of-run
 * stop IOs. LoadParam regroups flat table rows by their first cell, the output name, and builds
 * one WPFIOSignalParam per group. LoadStopIOParam builds one per two-cell row. Entries whose
 * signal cannot be resolved are skipped in both cases. CanModify propagates to each output, and
 * from there to each output's triggers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace ViewControl
{
    public class WPFIOWorkSetParam : INotifyPropertyChanged
    {
        public ObservableCollection<WPFIOSignalParam> m_ListWPFIOParam;
        bool m_CanModify = true;
        public WPFIOWorkSetParam()
        {
            m_ListWPFIOParam = new ObservableCollection<WPFIOSignalParam>();
        }
        public bool CanModify
        {
            get
            {
                return m_CanModify;
            }
            // Reaches only the outputs present when it is set; outputs added later keep their own
            // flag.
            set
            {
                m_CanModify = value;
                SetModify(m_CanModify);
                OnPropertyChanged("CanModify");
            }
        }

        void SetModify(bool canmodify)
            {
                foreach (WPFIOSignalParam wpf in this.m_ListWPFIOParam)
                {
                    wpf.CanModify = canmodify;
                }
            }
        #region INotifyPropertyChanged成员


        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion


        /// <summary>
        /// 根据表格参数来恢复IO参数
        /// </summary>

        public void LoadParam(List<List<string>> lststr)
        {
            
            //首先根据list里面的名字来初始化类别
            List<string> lsthead = new List<string>();
            // Output names are gathered in the order they first appear. Rows named A, B, A give
            // the groups [A, B], and A receives the first and third rows.
            foreach (List<string> lstitem in lststr)
            {
                if (!lsthead.Contains(lstitem[0]))
                {
                    lsthead.Add(lstitem[0]);
                }
            }
            WPFIOSignalParam wpf;
            foreach (string str in lsthead)
            {
                // Each name rescans every row, so a group keeps the rows' original order, which
                // WPFIOSignalParam.LoadParam relies on when it takes the output fields from the
                // first row.
                List<List<string>> lstchild = new List<List<string>>();
                foreach (List<string> lstitem in lststr)
                {
                    if (str == lstitem[0])
                    {
                        lstchild.Add(lstitem);
                    }
                }
                wpf = new WPFIOSignalParam();
                wpf.LoadParam(lstchild);
                // An output whose signal cannot be resolved is skipped, and later groups are
                // still added.
                if (wpf.SelectSignal == null)
                {
                    continue;
                }
                this.m_ListWPFIOParam.Add(wpf);

            }
        }
        /// <summary>
        /// 根据表格参数来恢复方案结束监测参数
        /// </summary>
        public void LoadStopIOParam(List<List<string>> lststr)
        {
            // Neither load method clears the list first, so calling either one again appends
            // further entries.
            WPFIOSignalParam wpf;
            foreach (List<string> lstitem in lststr)
            {

                wpf = new WPFIOSignalParam();
                wpf.LoadStopIOParam(lstitem);
                // As in LoadParam, a row whose signal cannot be resolved is skipped, and the
                // remaining rows are still loaded.
                if (wpf.SelectSignal == null)
                {
                    continue;
                }

                this.m_ListWPFIOParam.Add(wpf);


            
            }
        }


    }
}
