/*
 * Holds one selectable IO trigger condition for the UI: its signal, its IO input condition and
 * three flags. Only IsCheck notifies bindings when it changes.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParamCommonControl.IOTrig
{
    public class IOTriggerCondition : ObdeVio.NotifyPropertyChanged
    {
        public Algorithm.IOBaseSignal m_Signal { get; set; }
        private bool _IsCheck;
        public bool IsCheck
        {
            get { return _IsCheck;}
            set { _IsCheck = value; OnPropertyChanged("IsCheck"); }
        }
        /// <summary>
        /// 界面绑定用
        /// </summary>
        public bool IsConsider { get; set; }
        /// <summary>
        /// 界面绑定用
        /// </summary>
        public bool IsVisible { get; set; }

        public Channel.IOInputTrigCondition m_IOInputTrigCondition { get; set;}
    }
}
