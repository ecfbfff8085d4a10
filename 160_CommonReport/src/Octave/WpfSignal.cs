/*
 * One row of the signal list: a source signal with an optional weighted and unweighted derived
 * signal and a spectrum. Setting IsChecked raises PropertyChanged, which lets the owning view keep
 * its select-all box in sync. IsNotCreateSound marks the row whose two sound signals are both
 * absent.
 */
namespace CommonReport.Octave
{
    using System.ComponentModel;
    using Algorithm;
    

    /// <summary>
    /// Wpf显示的信号
    /// </summary>
    class WpfSignal : INotifyPropertyChanged
    {
        /// <summary>
        /// 时域波
        /// </summary>
        public Signal m_SourceSignal;

        /// <summary>
        /// 加权声像
        /// </summary>
        public Signal m_SoundJiaQuanSignal;

        /// <summary>
        /// 不加权声像
        /// </summary>
        public Signal m_SoundNotJiaQuanSignal;

        /// <summary>
        /// 倍频程
        /// </summary>
        public Signal m_FFTSignal;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="sourceSignal"></param>
        /// <param name="jiaquan"></param>
        /// <param name="notJiaQuan"></param>
        /// <param name="fftSignal"></param>
        public WpfSignal(Signal sourceSignal, Signal jiaquan, Signal notJiaQuan, Signal fftSignal)
        {
            this.m_SourceSignal = sourceSignal;
            // The display name is taken once from the source signal, so sourceSignal must not be
            // null here.
            this.SignalName = sourceSignal.GetName();

            // 加权声像和不加权声像可以为空
            this.m_SoundJiaQuanSignal = jiaquan;
            this.m_SoundNotJiaQuanSignal = notJiaQuan;

            this.m_FFTSignal = fftSignal;

            // The field is set directly, so construction raises no PropertyChanged; rows start
            // unchecked.
            this._IsChecked = false;
        }

        public string SignalName { get; set; }

        /// <summary>
        /// 是否输出
        /// </summary>
        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                // The event fires on every set, even when the value is unchanged, so listeners
                // rerun on each assignment.
                OnPropertyChanged("IsChecked");
            }
        }

        public bool IsNotCreateSound
        {
            get
            {
                // This is true only when both sound signals are null; a row missing just one of
                // them reports false.
                if (this.m_SoundJiaQuanSignal == null && this.m_SoundNotJiaQuanSignal == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #region INotifyPropertyChanged
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null, and raising is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
