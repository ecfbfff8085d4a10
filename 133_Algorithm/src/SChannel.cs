// Written from its callers (OrderGroup.Container, AnalysisMultiOrder's PhasePanel): no file of this part holds it.
namespace Algorithm
{
    /// <summary>
    /// A channel offered for order analysis: its signal, key (serial number), name and whether it is chosen.
    /// </summary>
    public class SChannel : ObdeVio.NotifyPropertyChanged
    {
        bool isChecked;

        public string Key { get; set; }

        public string Name { get; set; }

        public Signal Signal { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set { isChecked = value; OnPropertyChanged("IsChecked"); }
        }
    }
}
