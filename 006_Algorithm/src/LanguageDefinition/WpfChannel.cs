/*
 * View model for one channel that offers two bindable selections, a sound signal and a noise
 * signal, drawn from the same list of signals. The constructor fills both collections from that
 * list and sets the initial selections. The selection setters raise PropertyChanged so bound
 * controls update when the model changes them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;

namespace Algorithm.LanguageDefinition
{
    /// <summary>
    /// wpf通道模型
    /// </summary>
    internal class WpfChannel : INotifyPropertyChanged
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="lstSignal">通道信号</param>
        /// <param name="soundSignal">通道selectSound</param>
        /// <param name="noiseSignal">通道SelectNoise</param>
        public WpfChannel(List<Signal> lstSignal, Signal soundSignal, Signal noiseSignal)
        {
            //创建集合
            SoundSignals = new ObservableCollection<Signal>();
            NoiseSignals = new ObservableCollection<Signal>();

            //声信号与噪声信号集合由通道信号生成
            foreach (Signal sl in lstSignal)
            {
                // Each signal object is added to both collections, so both lists hold the same
                // instances, not copies.
                SoundSignals.Add(sl);
                NoiseSignals.Add(sl);
            }
            // The initial selections are not checked against the list. A signal that is not in
            // lstSignal, or null, is stored as given.
            SelectSoundSignal = soundSignal;
            SelectNoiseSignal = noiseSignal;
        }

        /// <summary>
        /// 声信号集合
        /// </summary>
        public ObservableCollection<Signal> SoundSignals { get; set; }

        /// <summary>
        /// 选择的声信号
        /// </summary>
        public Signal SelectSoundSignal
        {
            get{return _SelectSoundSignal;}
            // A notification is raised on every assignment, even when the value is unchanged.
            set
            {
                _SelectSoundSignal = value;
                OnPropertyChanged("SelectSoundSignal");
            }
        }

        /// <summary>
        /// 噪声信号集合
        /// </summary>
        public ObservableCollection<Signal> NoiseSignals { get; set; }

        /// <summary>
        /// 选择的噪声信号
        /// </summary>
        public Signal SelectNoiseSignal
        {
            get { return _SelectNoiseSignal; }
            set
            {
                _SelectNoiseSignal = value;
                OnPropertyChanged("SelectNoiseSignal");
            }
        }

        #region 通知事件

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The argument must match a property name exactly for a binding to refresh, for example
        /// "SelectSoundSignal".
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        #endregion 通知事件

        #region 字段定义

        //声信号
        private Signal _SelectSoundSignal; 
        //噪声信号
        private Signal _SelectNoiseSignal;

        #endregion 字段定义
    }
}
