/*
 * Holds the trigger settings for one channel: card group ID, card IP, channel number, acquisition
 * station and a display name. Only TrigChnName raises PropertyChanged, so a bound view refreshes
 * on a name change but not when the other properties change.
 */
using System.ComponentModel;
using ObdeVio;

namespace Algorithm
{
    public class MTSChannel : INotifyPropertyChanged
    {
        public int m_TrigGroupID { get; set; }//触发采集卡组ID
        public string m_TrigIP { get; set; }//触发采集卡IP
        public int m_TrigChn { get; set; }//触发通道
        private string m_TrigChnName;
        public int m_TrigCellID { get; set; }//触发采集站


        public string TrigChnName
        {
            get { return m_TrigChnName; }
            set
            {
                m_TrigChnName = value;
                OnPropertyChanged("TrigChnName");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event field is null while nothing is subscribed, so the check avoids calling a null
        /// delegate.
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
