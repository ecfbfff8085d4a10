/*
 * Binds a WaveSpeedTestModel's signal list to a grid and a signal combo box, shows the model's
 * rank, single-signal flag and the m_fL, m_fR, m_fGama and m_fT0 values in editors, and writes
 * user edits back into the model. SetParam must be called before any handler runs, because every
 * handler uses m_WaveSpeedTestModel. Each numeric text box commits its value on Enter or on losing
 * focus, using float.TryParse, so text that does not parse leaves the model value as it was. The
 * buttons hand calculation, table building, reversing, calibration and saving to the model, and
 * this control only shows the returned expression or value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Display;
using ObdeVio;
using Common;
using Algorithm;
using FenbeVel;

namespace HeatFlowAnalysis
{
    /// <summary>
    /// BottomLeftTable.xaml 的交互逻辑
    /// </summary>
    public partial class BottomLeftTable : UserControl
    {
        private WaveSpeedTestModel m_WaveSpeedTestModel;
        
        public BottomLeftTable()
        {

            InitializeComponent();

        }

        public void SetParam(WaveSpeedTestModel model)
        {
            // The same model instance is shared with the other views, so the grid and combo box
            // show its live m_WpfSignals collection rather than a copy of it.
            m_WaveSpeedTestModel = model;
            m_DataGrid.ItemsSource = model.m_WpfSignals;
            cmbSignal.ItemsSource = model.m_WpfSignals;
            // The combo box index is the rank minus one, and cbRank_SelectionChanged adds the one
            // back. For example, rank 3 selects index 2, and selecting index 2 stores 3.
            cbRank.SelectedIndex = m_WaveSpeedTestModel.m_Rank-1;
            cbSignle.IsChecked = model.m_bSingleSignal;
            // ToString and the later float.TryParse both use the current culture, so a value shown
            // here parses back to the same number.
            tbL.Text = model.m_fL.ToString();
            tbR.Text = model.m_fR.ToString();
            tbGama.Text = model.m_fGama.ToString();
            tbT0.Text = model.m_fT0.ToString();
        }

        private void Positon_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter reuses the lost-focus commit. KeyEventArgs derives from RoutedEventArgs,
                // so it can be passed on as it is.
                Positon_LostFocus(sender,e);
            }
        }

        private void Positon_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Each grid row's text box carries its WpfSignal as DataContext. With no text box or
            // no row behind it, there is nothing to update.
            if (tb == null || tb.DataContext==null)
            {
                return;
            }
            WpfSignal signal = tb.DataContext as WpfSignal;
            float fPos;
            if (float.TryParse(tb.Text,out fPos))
            {
                signal.Positon = fPos;
            }
            // The list is re-sorted after every commit, including one whose text did not parse, so
            // row order follows the positions.
            m_WaveSpeedTestModel.SortSignal();
        }
        
        private void cbRank_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_WaveSpeedTestModel.m_Rank = cbRank.SelectedIndex + 1;
        }
#region 数据处理操作
        private void btnCalResult_Click(object sender, RoutedEventArgs e)
        {
            m_WaveSpeedTestModel.CalData();
            tbExpression.Text = m_WaveSpeedTestModel.m_Expression;
        }




        #endregion 数据处理函数




        #region 数据修订


        private void cbSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection gives null here, and the previously current signal is kept.
            if (cmbSignal.SelectedItem!=null)
            {
                WpfSignal signal = cmbSignal.SelectedItem as WpfSignal;
                m_WaveSpeedTestModel.m_CurrentWpfSignal = signal;
            }
        }

        public void SwitchNextSignal()
        {
            int temp = cmbSignal.SelectedIndex;
            // Advances one step with no wrap-around. With 5 signals, index 3 moves to 4 and index
            // 4 stays put. Index -1 (nothing selected) moves to 0.
            if (temp < m_WaveSpeedTestModel.m_WpfSignals.Count-1)
            {
                cmbSignal.SelectedIndex = temp + 1;
            }
          
        }

        private void btnBulidTable_Click(object sender, RoutedEventArgs e)
        {
            m_WaveSpeedTestModel.BuildTable();
        }

        private void cbSignle_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            m_WaveSpeedTestModel.SingleSignal(cb.IsChecked.Value);
        }

        private void btnReverse_Click(object sender, RoutedEventArgs e)
        {
            m_WaveSpeedTestModel.ReverseSignal();
        }

        private void tbL_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // The commit handlers read only the sender, so null event arguments are enough.
                tbL_LostFocus(sender, null);
            }
        }

        private void tbL_LostFocus(object sender, RoutedEventArgs e) {
           
            // The sender must be a TextBox, because the cast result is used without a check.
            string text = (sender as System.Windows.Controls.TextBox).Text;
            float temp;
            if (float.TryParse(text,out temp))
            {
                m_WaveSpeedTestModel.m_fL = temp;
            }
        }

        private void tbGama_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbGama_LostFocus(sender, null);
            }
        }
        
        private void tbGama_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = (sender as System.Windows.Controls.TextBox).Text;
            float temp;
            if (float.TryParse(text, out temp))
            {
                m_WaveSpeedTestModel.m_fGama = temp;
            }
        }

        private void tbR_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbR_LostFocus(sender, null);
            }
        }
        
        private void tbR_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = (sender as System.Windows.Controls.TextBox).Text;
            float temp;
            if (float.TryParse(text, out temp))
            {
                m_WaveSpeedTestModel.m_fR = temp;
            }
        }

        private void tbT0_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                tbT0_LostFocus(sender, null);
            }
        }

        private void tbT0_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = (sender as System.Windows.Controls.TextBox).Text;
            float temp;
            if (float.TryParse(text, out temp))
            {
                m_WaveSpeedTestModel.m_fT0 = temp;
            }
        }

        private void btnCalCalibrationRes_Click(object sender, RoutedEventArgs e)
        {
           // The calibration result comes back from the model and is only displayed here.
           float ms= m_WaveSpeedTestModel.CalCalibrationRes();
           tbMs.Text = ms.ToString();
        }

        #endregion


        private void btnOutput_Click(object sender, RoutedEventArgs e)
        {
            // With no signals there is nothing to save, so no dialog is opened.
            if (m_WaveSpeedTestModel.m_WpfSignals.Count==0)
            {
                return ;
            }
            System.Windows.Forms.SaveFileDialog oFileDlg = new System.Windows.Forms.SaveFileDialog();
            oFileDlg.Title = MultiLanguage.GetText(4066);
            oFileDlg.Filter = MultiLanguage.GetText(4050);
            if (oFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The path returned here is the one that is both saved to and later opened.
                string sOutPutPath = Utility.CheckFilePath(oFileDlg.FilterIndex, oFileDlg.Filter, oFileDlg.FileName);
                // The tip stays on screen while SaveResult runs and is hidden once it returns.
                HFGlobal.MainCtrl.ShowTip(MultiLanguage.GetText(3712), false);
                bool bRes = m_WaveSpeedTestModel.SaveResult(sOutPutPath);
                HFGlobal.MainCtrl.HideTip();
                if (bRes)
                {
                    MessageBoxResult result=MessageBox.Show(MultiLanguage.GetText(18192),
                    MultiLanguage.GetText(18193),MessageBoxButton.YesNo);
                    if (result==MessageBoxResult.Yes)
                    {
                        // Starting a process on a file path opens the saved file in the
                        // application associated with its type.
                        System.Diagnostics.Process.Start(sOutPutPath);
                    }
                }
                else
                {
                    MessageBox.Show(MultiLanguage.GetText(18191));
                }
            }
        }

       
       
     
      
       
    }


}
