/*
 * Holds the RS485 parameter entries for one work-flow step, built from string rows and locked or
 * unlocked as a group. LoadParam adds entries to the shared collection. Setting CanModify copies
 * the flag to every entry already in it, while entries loaded later keep their own flag.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;

namespace ViewControl
{
    public class WPFRS485WorkSetParam : INotifyPropertyChanged
    {
        #region 属性

        public ObservableCollection<WPFRS485BaseParam> m_ListWPFRS485Param = null;
        #endregion

        #region 成员变量
        private bool m_CanModify = true;
        #endregion

        public WPFRS485WorkSetParam()
        {
            m_ListWPFRS485Param = new ObservableCollection<WPFRS485BaseParam>();
        }

        #region 属性 and Modified
        public bool CanModify
        {
            get { return m_CanModify; }
            set
            {
                m_CanModify = value;
                SetModify(m_CanModify);
                OnPropertyChanged("CanModify");
            }
        }

        private void SetModify(bool canmodify)
        {
            foreach(WPFRS485BaseParam param in m_ListWPFRS485Param)
            {
                param.CanModify = canmodify;
            }
        }
        #endregion

        #region Public Method
        public bool RS485Confirm { get; set; }
        #endregion

        #region Function
        /// <summary>
        /// Appends rather than replaces, so existing entries stay. Each row loads into a fresh
        /// entry, which is kept only if loading gave it a non-null RS485HardChannel; rows that
        /// produce no channel are dropped.
        /// </summary>
        public void LoadParam(List<List<string>> lststr)
        {
            foreach (List<string> str in lststr)
            {
                WPFRS485BaseParam newparam = new WPFRS485BaseParam();
                newparam.LoadParam(str);
                if (newparam.RS485HardChannel != null)
                {
                    m_ListWPFRS485Param.Add(newparam);
                }
            }
        }
        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
