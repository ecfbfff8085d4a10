/*
 * Bindable row model that pairs a signal with a checked flag and a selection-type text, raising
 * PropertyChanged from each setter so bound WPF controls refresh.
 */
using System.ComponentModel;

namespace CommonReport.TorreVia
{
    public class WPFInjectParam : INotifyPropertyChanged
    {
        string strSelectType;

        public string StrSelectType
        {
            get { return strSelectType; }
            set { 
                strSelectType = value;
                // The notification is raised on every set, even when the value is unchanged.
                OnPropertyChanged("StrSelectType");
            }
        }

        bool isCheck;

        public bool ISChecked
        {
            get { return isCheck; }
            set { isCheck = value;
            OnPropertyChanged("ISChecked");
            }
        }

        

        Algorithm.Signal csignal;
        public Algorithm.Signal CurrentSignal
        {
            get { return csignal; }
            set
            {
                csignal = value;
                OnPropertyChanged("CurrentSignal");
            }
        }

        /// <summary>
        /// Creates an unchecked entry around the given signal, with the same fixed selection text
        /// for each new instance.
        /// </summary>
        public static WPFInjectParam CreateWPFInjectParam(Algorithm.Signal signal)
        {
            var wpfSignal = new WPFInjectParam
            {
                CurrentSignal = signal,
                ISChecked = false,

                StrSelectType="喷油压力"

            };

            return wpfSignal;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            // With no subscribers the call does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }


        //选择 喷油压力 还是  针阀位移
        //是否checked
        //signal对象


    }
}
