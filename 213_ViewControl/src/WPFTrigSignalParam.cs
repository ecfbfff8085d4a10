/*
 * Holds one trigger condition for an IO output: a signal, the value it is compared with, and the
 * display state that depends on the signal type. When a signal is set, assigning WPFValue also
 * refreshes StrWPFValue, which shows IO signals as a low or high level and other signals as the
 * number. LoadParam reads the signal from columns 3 and 4 of a row and the value from column 5. It
 * also makes one of two visibility flags visible according to the signal type. SaveParam writes
 * the three cells those columns hold.
 */
using System.Collections.Generic;
using Algorithm;
using System.ComponentModel;
using Channel;
using System.Windows;

namespace ViewControl
{
    public class WPFTrigSignalParam : INotifyPropertyChanged
    {
        Signal m_SelectSignal;
        /// <summary>
        /// 选择的将要使用的IO信号
        /// </summary>
        public Signal SelectSignal
        {
            get
            {
                return m_SelectSignal;
            }
            set
            {
                if (this.m_SelectSignal != value)
                {
                    m_SelectSignal = value;
                    OnPropertyChanged("SelectSignal");
                }

            }
        }
       


        /// <summary>
        /// IO所在的硬件通道
        /// </summary>
        public HardChannel m_HardChannel
        {
            get;
            set;
        }
        /// <summary>
        /// StrWPFValue raises no event itself; the WPFValue setter raises it, after SetValueStr has
        /// rebuilt the text.
        /// </summary>
        string m_StrWPFValue = "";
        public string StrWPFValue
        {
            get
            {
                return m_StrWPFValue;
            }
            set
            {
                if (m_StrWPFValue != value)
                {
                    m_StrWPFValue = value;
                }

            }
        }
        /// <summary>
        /// 判断的值
        /// </summary>
        private float m_WPFValue;
        public float WPFValue
        {
            get
            {
                return m_WPFValue;
            }
            // Always raises both events, even when the value is unchanged. The text is only
            // refreshed when a signal is set, so the signal must be assigned before the value, as
            // LoadParam does.
            set
            {
                m_WPFValue = value;
                if (SelectSignal != null)
                {
                    SetValueStr();
                }
                OnPropertyChanged("WPFValue");
                OnPropertyChanged("StrWPFValue");
            }
        }
        /// <summary>
        /// 将值设置成[对应的其他字符串]
        /// </summary>
        void SetValueStr()
        {
            // For IO signals, 0 shows as "低电平" and any other value, such as 0.5 or 1, shows as
            // "高电平". For other types the float text is used, so 3.5 shows as "3.5".
            if(SelectSignal.GetSignalType()==(int)SignalType.SIGNAL_IO)
            {
                if (m_WPFValue == 0)
                {
                    this.m_StrWPFValue = "低电平";
                }
                else
                {
                    this.m_StrWPFValue = "高电平";
                }
                
            }
            else
            {
                this.m_StrWPFValue = m_WPFValue.ToString();
            }
        }
        /// <summary>
        /// Both visibility flags start collapsed. LoadParam makes one of them visible and never
        /// collapses either again.
        /// </summary>
        Visibility m_WPFValueVisible = Visibility.Collapsed;
        /// <summary>
        /// 模拟量可用时的显示
        /// </summary>
        public Visibility WPFValueVisible
        {
            get
            {
                return m_WPFValueVisible;
            }
            set
            {
                if (this.m_WPFValueVisible != value)
                {
                    m_WPFValueVisible = value;
                    OnPropertyChanged("WPFValueVisible");
                }

            }
        }

        Visibility m_WPFSelectValueVisible = Visibility.Collapsed;
        /// <summary>
        /// 开关量可用时的显示
        /// </summary>
        public Visibility WPFSelectValueVisible
        {
            get
            {
                return m_WPFSelectValueVisible;
            }
            set
            {
                if (m_WPFSelectValueVisible != value)
                {
                    m_WPFSelectValueVisible = value;
                    OnPropertyChanged("WPFSelectValueVisible");
                }
            }
        }

        bool m_CanModify = true;
        public bool CanModify
        {
            get
            {
                return m_CanModify;
            }
            set
            {
                m_CanModify = value;
                OnPropertyChanged("CanModify");
            }
        }
        public string ID
        {
            get;
            set;
        }
        public bool IsOutput
        {
            get;
            set;

        }
        public bool IsContinue
        {
            get;
            set;
        }


        #region INotifyPropertyChanged成员


        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
        /// <summary>
        /// 返回选择IO对应的参数
        /// </summary>
        public List<string> SaveParam()
        {
            List<string> lststr = new List<string>();
            if (this.SelectSignal != null)
            {
                lststr.Add(SelectSignal.GetChannelID().ToString());
                lststr.Add(SelectSignal.GetName());
                
                lststr.Add(WPFValue.ToString());
            }
            return lststr;
        }
        /// <summary>
        /// 加载IO监控参数
        /// </summary>
        /// <param name="lststr">参数字符串队列</param>
        public void LoadParam(List<string> lststr)
        {
            float fv = 0.0f;
    
            if (ExportAndImportFile.GetSelectSignalFromParam(lststr[3], lststr[4]) == null)
            {
                this.SelectSignal = null;
            }
            else
            {
                this.SelectSignal = ExportAndImportFile.GetSelectSignalFromParam(lststr[3], lststr[4]).m_Signal;
                if (SelectSignal.GetSignalType() == (int)SignalType.SIGNAL_IO)
                {
                    WPFSelectValueVisible = Visibility.Visible;
                }
                else
                {
                    WPFValueVisible = Visibility.Visible;
                }
            }
            
            

            // An unparsable value loads as 0, which an IO signal displays as "低电平".
            float.TryParse(lststr[5], out fv);
            WPFValue = fv;
        }

    }
}
