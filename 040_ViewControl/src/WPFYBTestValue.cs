/*
 * Bindable pair of an ID and an integer YBValue. Every assignment to YBValue raises
 * PropertyChanged, while ID is a plain auto-property that raises nothing.
 */
using System.ComponentModel;

namespace ViewControl
{
    public class WPFYBTestValue : INotifyPropertyChanged
    {
       public int ID { get; set; }
        private int m_YBValue;
        public int YBValue
        {
            get { return m_YBValue; }
            set
            {
                m_YBValue = value;
                OnPropertyChanged("YBValue");
            }
        }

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
