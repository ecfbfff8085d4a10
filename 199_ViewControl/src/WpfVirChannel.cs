/*
 * Grid row for one virtual channel algorithm: it keeps the algorithm and a copy of its virtual
 * signal's name, and raises PropertyChanged when that copy changes.
 */
using System.ComponentModel;

namespace ViewControl
{
    class WpfVirChannel:INotifyPropertyChanged
    {
        VirChnAlgorithm m_Alg;
        public VirChnAlgorithm Alg
        {
            get { return m_Alg; }
        }

        string _SiganlName;
        public string SiganlName
        {
            get { return _SiganlName; }
            set 
            { 
                _SiganlName = value;
                OnPropertyChanged("SiganlName");
            }
        }

        /// <summary>
        /// The name is read at once, so the algorithm must already have a virtual signal.
        /// </summary>
        public WpfVirChannel(VirChnAlgorithm alg)
        {
            m_Alg = alg;
            RefreshName();
        }

        /// <summary>
        /// The copy is not updated on its own; call this after the signal is renamed.
        /// </summary>
        public void RefreshName()
        {
            SiganlName = m_Alg.GetVirSignal().GetName();
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
