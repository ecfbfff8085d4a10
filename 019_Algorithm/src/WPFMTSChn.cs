/*
 * Holds the channel the user picked, together with its display name. Only the SelectedMTSChnlName
 * setter raises PropertyChanged. Setting SelectedWPFMTSChn notifies no one, so a bound view sees a
 * new selection only after the name is set as well.
 */
using System.ComponentModel;
using ObdeVio;

namespace Algorithm
{
    public class WPFMTSChn : INotifyPropertyChanged
    {
        private MTSChn m_SelectedWPFMTSChn;
        public MTSChn SelectedWPFMTSChn
        {
            get { return m_SelectedWPFMTSChn; }
            set { m_SelectedWPFMTSChn = value; }
        }


        private string m_SelectedMTSChnlName;
        public string SelectedMTSChnlName
        {
            get { return m_SelectedMTSChnlName; }
            set
            {
                m_SelectedMTSChnlName = value;
                OnPropertyChanged("SelectedMTSChnlName");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscribers the event is null, so the check avoids calling a null delegate.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
