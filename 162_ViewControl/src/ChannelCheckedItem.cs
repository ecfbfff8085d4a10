/*
 * A selectable list entry that pairs a position label and id with a WpfParam. Setting IsSelect
 * raises PropertyChanged, so a bound check box or list redraws when the selection changes in code.
 */
using System.ComponentModel;




namespace ViewControl
{
    public class ChannelCheckedItem : INotifyPropertyChanged
    {
        private bool m_isSelected;
        public bool IsSelect
        {
            get { return m_isSelected; }
            set
            {
                // The event fires on every set, including when the value stays the same.
                m_isSelected = value;
                OnPropertyChanged("IsSelect");
            }
        }

        public string PositionExplain { get; set; }
        public int Id { get; set; }
        public WpfParam Param { get; set; }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
