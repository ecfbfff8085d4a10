/*
 * Bindable row with a point label, SPoint, and a collection of signal value strings. SPoint raises
 * PropertyChanged. SignalValues reports its own item adds and removes, but replacing the whole
 * collection through its setter raises nothing.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace ViewControl
{
    public class  WPFBaoDaiTestShow  : INotifyPropertyChanged
    {
        public WPFBaoDaiTestShow()
        {
            // Created here so callers can add to SignalValues without a null check.
            SignalValues = new ObservableCollection<String>();
        }
       private string m_SPoint;
       public string SPoint
       {
           get { return m_SPoint; }
           set
           {
               m_SPoint = value;
               OnPropertyChanged("SPoint");
           }
       }
       public ObservableCollection<String> SignalValues { set; get; }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
