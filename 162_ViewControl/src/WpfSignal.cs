/*
 * Wraps an optional Algorithm.Signal for binding and keeps a display name that follows it: the
 * signal's own name when one is set, otherwise a localized text looked up by the WORD_CLEAR id.
 * The name is recomputed only through SetSignal; assigning the Signal property directly leaves
 * SignalName as it was.
 */
namespace ViewControl
{
    using System.ComponentModel;
    using Algorithm;
    using ObdeVio;

    /// <summary>
    /// wpfsignal wpf信号类
    /// </summary>
    public class WpfSignal : INotifyPropertyChanged
    {
        /// <summary>
        /// Text id passed to MultiLanguage.GetText as the name of an empty wrapper.
        /// </summary>
        private const int WORD_CLEAR = 5640;

        private string _SignalName;

        /// <summary>
        /// 信号名称
        /// </summary>
        public string SignalName
        {
            get
            {
                return _SignalName;
            }
            set
            {
                _SignalName = value;
                this.OnPropertyChanged("SignalName");
            }
        }

        /// <summary>
        /// 信号
        /// </summary>
        public Algorithm.Signal Signal
        {
            get;
            set;
        }



        public WpfSignal(Algorithm.Signal signal)
        {
            this.SetSignal(signal);
        }

        /// <summary>
        /// 设置信号
        /// </summary>
        /// <param name="signal"></param>
        public  void SetSignal(Algorithm.Signal signal)
        {
            this.Signal = signal;
            ChangeSignalName();
        }

        /// <summary>
        /// Virtual so a subclass can choose another name; it runs from the constructor, before any
        /// subclass constructor body.
        /// </summary>
        protected virtual void ChangeSignalName()
        {
            Signal sg = this.Signal;
            if (sg == null)
            {
                this.SignalName = ObdeVio.MultiLanguage.GetText(WORD_CLEAR);
                return;
            }
            this.SignalName = sg.GetName();
        }


        /// <summary>
        /// 返回信号名称
        /// </summary>
        /// <param name="signal"></param>
        /// <returns></returns>
        public static string GetSignalName(Algorithm.Signal signal)
        {
            // Static counterpart that reads the name from any signal without wrapping it.
            return signal.GetName();
        }    

        /// <summary>
        /// 是否为一个正确有效的信号
        /// </summary>
        public bool IsRightSignal
        {
            get
            {
                // The same test that WpfParam.IsValid applies to each side.
                return this.Signal != null;
            }
        }

        #region 属性改变通知
        public event PropertyChangedEventHandler PropertyChanged;
        //触发PropertyChanged事件的方法
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
