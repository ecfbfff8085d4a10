/*
 * Wraps an Algorithm.Group for WPF binding, exposing a GroupName whose setter raises
 * OnPropertyChanged so bound views refresh; setting m_Group raises no notification.
 */
namespace AnalysisStable
{
    public class WpfGroup : ObdeVio.NotifyPropertyChanged
    {
        private string _GroupName;

        public Algorithm.Group m_Group { get; set; }
        public string GroupName
        {
            get
            {
                return this._GroupName;
            }
            set
            {
                this._GroupName = value;
                OnPropertyChanged("GroupName");
            }
        }
    }
}
