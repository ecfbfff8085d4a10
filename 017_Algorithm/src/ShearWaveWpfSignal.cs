/*
 * Holds one shear-wave signal entry for WPF data binding: a header text, the currently selected
 * Signal and a list of Signal objects, plus m_Direction. Only SelectSignal raises PropertyChanged
 * when it is set, so a bound view refreshes for that property alone; Header and SelectSignals
 * update silently.
 */
using System.Collections.Generic;
using System.ComponentModel;
namespace Algorithm
{
    /// <summary>
    /// 剪切波信号
    /// </summary>
    public class ShearWaveWpfSignal : INotifyPropertyChanged
    {
        private Signal _SelectSignal;
        public ShearWaveDirectionEnum m_Direction;


        public event PropertyChangedEventHandler PropertyChanged;
        private string _Header;

        /// <summary>
        /// 剪切波信号标题
        /// </summary>
        public string Header
        {
            get { return _Header; }
            set { _Header = value; }
        }
        /// <summary>
        /// 当前被推的信号的剪切波信号数据
        /// </summary>
        public Signal SelectSignal
        {
            get { return _SelectSignal; }
            set
            {
                _SelectSignal = value;
                // The name passed here must match the property name exactly, or bindings listening
                // for SelectSignal will not refresh.
                OnPropertyChanged("SelectSignal");
            }
        }
        private List<Signal> _SelectSignals;

        /// <summary>
        /// EICFW2(1).1.04 算法创建两个正交剪切波；
        /// </summary>
        public List<Signal> SelectSignals
        {
            get { return _SelectSignals; }
            set { _SelectSignals = value; }
        }

        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, so this check avoids raising it.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
