/*
 * Holds one row's trigger selection: the hardware channel, its signal and its level condition,
 * plus check and visibility flags. Only IsCheck raises a change notification, so bindings see
 * updates to it alone.
 */
namespace ParamCommonControl
{
    public class TriggerCondition : ObdeVio.NotifyPropertyChanged
    {
        public Channel.HardChannel m_HardChannel { get; set; }
        public Algorithm.HardWareSignal m_Signal { get; set; }
        private bool _IsCheck;
        public bool IsCheck
        {
            get
            {
                return _IsCheck;
            }
            set
            {
                _IsCheck = value;
                OnPropertyChanged("IsCheck");
            }
        }

        public bool IsConsiderWhenSetValue { get; set; }

        public bool IsVisible { get; set; }

        public Channel.LevelTrigCondition m_LevelTrigCondition
        {
            get;
            set;
        }
    }
}
