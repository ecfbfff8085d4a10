/*
 * Holds CurrentTemperature and CurrentFlux values for WPF binding, and raises PropertyChanged only
 * when a setter receives a different value so that bound views refresh.
 */
using System.ComponentModel;

namespace MilaRix
{
    /// <summary>
    /// 水冷设备的WPF帮定类
    /// </summary>
    public class WPFWaterEquip : INotifyPropertyChanged
    {
        /// <summary>
        /// 当前温度
        /// </summary>
        public float CurrentTemperature
        {
            get { return _currentTemperature; }
            set
            {
                // Assigning an equal value raises no event. Both fields start at 10, so a first
                // reading of exactly 10 does not notify.
                if (_currentTemperature != value)
                {
                    _currentTemperature = value;
                    OnPropertyChanged("CurrentTemperature");
                }
            }
        }
        private float _currentTemperature = 10;

        /// <summary>
        /// 当前流量
        /// </summary>
        public float CurrentFlux
        {
            get { return _currentFlux; }
            set
            {
                if (_currentFlux != value)
                {
                    _currentFlux = value;
                    OnPropertyChanged("CurrentFlux");
                }
            }
        }
        private float _currentFlux = 10;


        /// <summary>
        /// 属性改变的事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 触发属性改事件
        /// </summary>
        /// <param name="name"></param>
        private void OnPropertyChanged(string name)
        {
            // With no subscribers the event is null, and no notification is sent.
            if (PropertyChanged!=null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
