/*
 * Dialog that chooses the hardware signal source: external, or internal output as DC or AC with a
 * range value. On load it reads the current source from the hardware controller and mirrors it
 * into the check boxes and range fields. The two set-window helpers keep the source boxes
 * exclusive and show the matching range input. The set button validates the form and sends the
 * choice to the hardware. On close, an internal source is switched back to external.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
using FenbeVel;
using Common;

namespace MilaRix
{
    /// <summary>
    /// SignalSourceSet.xaml 的交互逻辑
    /// </summary>
    public partial class SignalSourceSet : DHWindow
    {
        /// <summary>
        ///  外信号加载
        /// </summary>
        private bool m_bOutSignal;
        /// <summary>
        ///  内信号加载
        /// </summary>
        private bool m_bInnerSignal;
        /// <summary>
        /// 以直流方式输出
        /// </summary>
        private bool m_bDirectCurrent;
        /// <summary>
        /// 以交流方式输出
        /// </summary>
        private bool m_bAlterCurrent;
        /// <summary>
        /// 量程范围
        /// </summary>
        private float m_fRangeValue;
        /// <summary>
        /// 主控窗口
        /// </summary>
        private IMainController m_mainController; 
      
        public SignalSourceSet()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be assigned before the window loads. Window_Loaded, SetPara_Click and CloseWindow
        /// all call GetHardWareCtrl on it without a null check.
        /// </summary>
        public IMainController MainController
        {
            get
            {
                return m_mainController;
            }
            set
            {
                m_mainController = value;                
            }
        }

        /// <summary>
        /// Checking Internal switches the form to internal mode and unchecks External. Unchecking
        /// it does not check External, so both can end up clear, which SetPara_Click rejects.
        /// </summary>
        private void InnerSignal_Click(object sender, RoutedEventArgs e)
        {
            m_bInnerSignal = InnerSignal.IsChecked.Value;           
            if (m_bInnerSignal)
            {
                InnerSignalSetWindow();
            }
        }

        private void OutSignal_Click(object sender, RoutedEventArgs e)
        {
            m_bOutSignal = OutSignal.IsChecked.Value;            
            if (m_bOutSignal)
            {
                OutSignalSetWindow();
            }
        }

        /// <summary>
        /// Checking DC clears AC and shows the DC range box. Unchecking DC only clears the flag,
        /// leaving neither mode selected.
        /// </summary>
        private void DirectCurrent_Click(object sender, RoutedEventArgs e)
        {
            m_bDirectCurrent = DirectCurrent.IsChecked.Value;
            if(m_bDirectCurrent)
            {
                AlterCurrent.IsChecked = !DirectCurrent.IsChecked.Value;
                m_bAlterCurrent = !m_bDirectCurrent;
                RangeValue.Visibility = Visibility.Visible;
                DirectRange.Visibility = Visibility.Visible;
                AlterRange.Visibility = Visibility.Hidden;
                
            }
        }

        private void AlterCurrent_Click(object sender, RoutedEventArgs e)
        {
            m_bAlterCurrent = AlterCurrent.IsChecked.Value;
            if (m_bAlterCurrent)
            {
                DirectCurrent.IsChecked = !AlterCurrent.IsChecked.Value;
                m_bDirectCurrent = !m_bAlterCurrent;
                RangeValue.Visibility = Visibility.Visible;
                DirectRange.Visibility = Visibility.Hidden;
                AlterRange.Visibility = Visibility.Visible;
            }

        }

        /// <summary>
        /// Validates in order: a source must be chosen, but not both, and internal needs exactly
        /// one of DC or AC. The selected range must also be non-empty and within limits. Each
        /// failure shows a localized message and sends nothing.
        /// </summary>
        private void SetPara_Click(object sender, RoutedEventArgs e)
        {
            if (!OutSignal.IsChecked.Value && !InnerSignal.IsChecked.Value)
            {
                MessageBox.Show(MultiLanguage.GetText(41407));
                return;
            }
            if (OutSignal.IsChecked.Value && InnerSignal.IsChecked.Value)
            {
                MessageBox.Show(MultiLanguage.GetText(41408));
                return;
            }
            if (InnerSignal.IsChecked.Value && !DirectCurrent.IsChecked.Value && !AlterCurrent.IsChecked.Value)
            {
                MessageBox.Show(MultiLanguage.GetText(41409));
                return;
            }
            if (InnerSignal.IsChecked.Value && DirectCurrent.IsChecked.Value && AlterCurrent.IsChecked.Value)
            {
                MessageBox.Show(MultiLanguage.GetText(41410));
                return;
            }
            if (InnerSignal.IsChecked.Value && DirectCurrent.IsChecked.Value)
            {
                if (DirectRange.Text.Trim() == "")
                {
                    MessageBox.Show(MultiLanguage.GetText(41411));
                    return;
                }
                // TryParse leaves m_fRangeValue at 0 when the text does not parse. 0 lies within
                // the DC limits of -10000..10000, so it is accepted.
                float.TryParse(DirectRange.Text.Trim(), out m_fRangeValue);

                if (m_fRangeValue > 10000 || m_fRangeValue < -10000)
                {
                    MessageBox.Show(MultiLanguage.GetText(41413));
                    return;
                }
            }
            if (InnerSignal.IsChecked.Value)
            {
                if (AlterCurrent.IsChecked.Value)
                {
                    if (AlterRange.Text.Trim() == "")
                    {
                        MessageBox.Show(MultiLanguage.GetText(41411));
                        return;
                    }
                    // AC limits are 1..10000. Text that does not parse gives 0 and is rejected,
                    // e.g. "abc" gives 0 and shows message 41414.
                    float.TryParse(AlterRange.Text.Trim(), out m_fRangeValue);
                    if (m_fRangeValue > 10000 || m_fRangeValue < 1)
                    {
                        MessageBox.Show(MultiLanguage.GetText(41414));
                        return;
                    }
                }
            }

            // The command follows m_bOutSignal, set by the two set-window helpers, rather than the
            // check boxes. The mode flag is 1 for DC and 0 for AC, matching Window_Loaded, while
            // external mode sends 0 and 0.0.
            if (m_bOutSignal)
            {
                m_mainController.GetHardWareCtrl().Change8301_3SignalSourceInfo(true, 0, 0.0f);
            }
            else
            {
                int directCurrent = m_bDirectCurrent ? 1 : 0;    
                m_mainController.GetHardWareCtrl().Change8301_3SignalSourceInfo(false, directCurrent, m_fRangeValue);  
            }             
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            CloseWindow();
        }

        /// <summary>
        /// Type 1 is shown as DC and type 0 as AC, with the stored value in that mode's range box.
        /// Any other type leaves the mode boxes untouched and only switches the form to internal.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            bool bLoadOut;
            int iInnerSignalType;
            float fInnerSignalValue;
            m_mainController.GetHardWareCtrl().Get8301_3SignalSourceInfo(out bLoadOut, out iInnerSignalType, out fInnerSignalValue);  
          
            if(bLoadOut)
            {
                m_bOutSignal = true;
                OutSignal.IsChecked = true;
                OutSignalSetWindow();
            }
            else
            {
                m_bInnerSignal = true;
                InnerSignal.IsChecked = true;
                if (iInnerSignalType == 0)
                {
                    DirectCurrent.IsChecked = false;
                    m_bDirectCurrent = false;
                    AlterCurrent.IsChecked = true;
                    m_bAlterCurrent = true;
                    AlterRange.Text = fInnerSignalValue.ToString();
                }
                else if(iInnerSignalType == 1)
                {
                    DirectCurrent.IsChecked = true;
                    m_bDirectCurrent = true;
                    AlterCurrent.IsChecked = false;
                    m_bAlterCurrent = false;
                    DirectRange.Text = fInnerSignalValue.ToString();
                }
                InnerSignalSetWindow();
            }
        }

        /// <summary>
        /// Puts the form in external mode: unchecks Internal, disables the DC/AC choices and hides
        /// all range inputs. m_bInnerSignal keeps its value.
        /// </summary>
        private void OutSignalSetWindow()
        {
            InnerSignal.IsChecked = !OutSignal.IsChecked;
            m_bOutSignal = true;
            DirectCurrent.IsEnabled = AlterCurrent.IsEnabled = false;
            RangeValue.Visibility = Visibility.Hidden;
            DirectRange.Visibility = Visibility.Hidden;
            AlterRange.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Range inputs are shown only when exactly one mode flag is set. Otherwise their
        /// visibility is left unchanged.
        /// </summary>
        private void InnerSignalSetWindow()
        {
            OutSignal.IsChecked = !InnerSignal.IsChecked;
            m_bOutSignal = false;
            DirectCurrent.IsEnabled = AlterCurrent.IsEnabled = true;
            

            if(m_bDirectCurrent && !m_bAlterCurrent)
            {
                RangeValue.Visibility = Visibility.Visible;
                DirectRange.Visibility = Visibility.Visible;
                AlterRange.Visibility = Visibility.Hidden;                
            }
            else if(!m_bDirectCurrent && m_bAlterCurrent)
            {
                RangeValue.Visibility = Visibility.Visible;
                DirectRange.Visibility = Visibility.Hidden;
                AlterRange.Visibility = Visibility.Visible;            
            }             
        }

        /// <summary>
        /// Re-reads the hardware state. If it is internal, this sends the same command as external
        /// mode, so an internal source set here does not outlast the window.
        /// </summary>
        private void CloseWindow()
        {
            //关闭内信号输出
            bool bLoadOut;
            int iInnerSignalType;
            float fInnerSignalValue;
            m_mainController.GetHardWareCtrl().Get8301_3SignalSourceInfo(out bLoadOut, out iInnerSignalType, out fInnerSignalValue);

            if (!bLoadOut)
            {
                m_mainController.GetHardWareCtrl().Change8301_3SignalSourceInfo(true, 0, 0.0f);
            }
        }
    }
}
