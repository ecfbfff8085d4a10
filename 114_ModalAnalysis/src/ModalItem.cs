/*
 * A list item holding a full name, a display name and a check flag. Setting Name or IsCheck raises
 * PropertyChanged so bound views refresh, while assigning FullName raises no event.
 */
using System.ComponentModel;

namespace ModalAnalysis
{
    class ModalItem:INotifyPropertyChanged
    {
        private string fullName;
        /// <summary>
        /// 全名
        /// </summary>
        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }
        private string name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set 
            { 
                name = value;
                OnPropertyChanged("Name");
            }
        }

        private bool _IsCheck;
        /// <summary>
        ///是否已检查 
        /// </summary>
        public bool IsCheck
        {
            get { return _IsCheck; }
            set 
            { 
                _IsCheck = value;
                OnPropertyChanged("IsCheck");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            // With no subscribers the event field is null, so the raise is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
