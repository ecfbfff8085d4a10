/*
 * Bindable row for a channel checklist: the IsSelect setter raises PropertyChanged("IsSelect") on
 * every set, even when the value has not changed, so a bound check box stays in step.
 * PositionExplain, Id and Param are plain auto-properties that raise nothing, so later changes to
 * them do not reach bound views.
 */
namespace ViewControl
{
    using System.ComponentModel;

    /// <summary>
    /// 装走变形挠曲通道选择
    /// </summary>
    public class ChannelCheckedItem : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsSelect; it stays false until the first set.
        /// </summary>
        bool m_isSelected;

        public bool IsSelect
        {
            set
            {
                m_isSelected = value;
                OnPropertyChanged("IsSelect");
            }
            get
            {
                return m_isSelected;
            }
        }

        public string PositionExplain
        {
            get;
            set;
        }

        public int Id
        {
            get;
            set;
        }

        public WpfParam Param
        {
            get;
            set;
        }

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
