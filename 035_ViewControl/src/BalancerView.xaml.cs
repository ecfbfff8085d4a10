/*
 * A WPF panel that edits a shared output-parameter object (maximum row count, export-to-text flag,
 * output folder) and switches between a balance view and a statistics view. SetParam stores the
 * object and fills the controls from it. After that, each edit handler writes straight back into
 * that same object, so SetParam must run before any of them fire. The panel does not act on button
 * clicks itself: it forwards them as name strings through ButtonEvent, and it announces view
 * switches through ChangeView.
 */
using System;
using Display;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace ViewControl
{
    /// <summary>
    /// BalancerView.xaml 的交互逻辑
    /// </summary>
    public partial class BalancerView : System.Windows.Controls.UserControl, IParamControl
    {
        /// <summary>
        /// Subscribers tell the buttons apart by the string passed: "Restart", "ReadData" or
        /// "OutputReport".
        /// </summary>
        public delegate void ButtonHanlder(string eventName);
        public event ButtonHanlder ButtonEvent;

        /// <summary>
        /// Raised at the end of btn_ChangeView, after IsShowMesaureView and the control visibility
        /// are already updated.
        /// </summary>
        public event Action ChangeView;

        /// <summary>
        /// SetChat reads this field's param and calls its ChangeView, so it must be assigned before
        /// SetChat receives an analysis chat.
        /// </summary>
        public BalancetControl ctrl;

        public bool StatCalculate = false; 

        public BalancerView()
        {
            InitializeComponent();
        }


        private OutPutParam m_OutPutParam;
        public void SetParam(OutPutParam param)
        {
            // The object is kept by reference, so later edits in this panel change the caller's
            // object directly.
            m_OutPutParam = param;
            InitUI();
        }

        public void InitUI()
        {
            tbRowCount.Text=m_OutPutParam.MaxRowCount.ToString();
            cbIsOutPut.IsChecked = m_OutPutParam.IsOutPutToTxt;
            // The folder panel and row-count box are usable only while export to text is on, the
            // same rule cbIsOutPut_Click keeps.
            spFolder.IsEnabled = cbIsOutPut.IsChecked.Value;
            tbRowCount.IsEnabled = cbIsOutPut.IsChecked.Value;
            txtDatafolder.Text = m_OutPutParam.OutPutPath.ToString();
        }


        public void DisposeControl()
        {

        }

        public System.Windows.Controls.UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            // Only analysis chats change anything: the panel is reduced to the statistics layout,
            // the count option is selected, and the owner control is switched away from the
            // measure view.
            if (chat.m_isAnalysisChat)
            {             
                DisShowPanel();
                radioCount.IsChecked = true;
                ctrl.param.IsShowMesaureView = false;
                ctrl.ChangeView();
            }
        }

        public void ResetParam()
        {
        }

        public void SetViewSync(bool bSync) { }

        public void AddChildControl(System.Windows.Controls.UserControl control) { }

        public System.Windows.Controls.CheckBox GetViewSyncCheckBox() { return null; }
        #region 消息通过按钮


        private void btnRestart_Click(object sender, RoutedEventArgs e)
        {
            // The null check skips raising the event when nobody has subscribed.
            if (this.ButtonEvent != null)
            {
                this.ButtonEvent("Restart");
            }
        }


        private void btnRead_Click(object sender, RoutedEventArgs e)
        {
            if (this.ButtonEvent != null)
            {
                this.ButtonEvent("ReadData");
            }
        }


        private void btnOutput_Click(object sender, RoutedEventArgs e)
        {
            if (this.ButtonEvent != null)
            {
                this.ButtonEvent("OutputReport");
            }
        }

        private void tbRowCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter reuses the focus-loss validation; passing null is harmless because that
                // handler never reads its event argument.
                tbRowCount_LostFocus(sender, null);
            }
        }

        private void tbRowCount_LostFocus(object sender, RoutedEventArgs e)
        {
            string str_line = tbRowCount.Text;
            int i_line;
            // Only whole numbers from 1 to 3000 are stored. For example, "0", "3001" or "abc"
            // return early, leaving MaxRowCount unchanged while the box still shows the rejected
            // text.
            if (string.IsNullOrEmpty(str_line))
            {
                return;
            }
            if (!int.TryParse(str_line, out i_line))
            {
                return;
            }
            if (i_line < 1)
            {
                return;
            }
            if (i_line >3000)
            {
                return;
            }
            m_OutPutParam.MaxRowCount = i_line;
        }

        #endregion

        #region  输出和文件夹路径

        private void cbIsOutPut_Click(object sender, RoutedEventArgs e)
        {
            // Writes the flag and enables or disables the same two controls that InitUI sets.
            m_OutPutParam.IsOutPutToTxt = (bool)cbIsOutPut.IsChecked;
            spFolder.IsEnabled = (bool)cbIsOutPut.IsChecked;
            tbRowCount.IsEnabled = (bool)cbIsOutPut.IsChecked;

        }

        private void browserButton_Clicked(object sender, RoutedEventArgs e)
        {
            var folder = new System.Windows.Forms.FolderBrowserDialog();
            // The dialog opens at the current path. On OK, the text box is refilled from
            // OutPutPath, so it shows whatever SetInputDataFolder actually stored.
            folder.SelectedPath = m_OutPutParam.OutPutPath;
            
            if (folder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                m_OutPutParam.SetInputDataFolder(folder.SelectedPath);
                txtDatafolder.Text = m_OutPutParam.OutPutPath;
            }
        }

        private void txtDatafolder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Return))
            {

                // Enter commits the typed path by the same route as leaving the box.
                this.txtDatafolder_LostFocus(sender, e);
            }
        }

        private void txtDatafolder_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            string str_inputDataFolder = this.txtDatafolder.Text;
            // The typed text is not checked here before being passed on.
            m_OutPutParam.SetInputDataFolder( str_inputDataFolder);
          
        }

        #endregion


        public void SetOutputEnable(bool enable)
        {
            // Lets the owner enable or disable the report button, for example while no data is
            // available.
            this.btnOutput.IsEnabled = enable;
        }

        //在平衡表视图和数据统计视图直接跳换
        private void btn_ChangeView(object sender, System.Windows.RoutedEventArgs e)
        {
            // A checked balance option means the balance view, and all six controls are shown;
            // otherwise they are collapsed. radioBalance itself is never hidden here.
            m_OutPutParam.IsShowMesaureView = radioBalance.IsChecked.Value;
            if (m_OutPutParam.IsShowMesaureView)
            {
                btnRestart.Visibility = System.Windows.Visibility.Visible;
                btnRead.Visibility = System.Windows.Visibility.Visible;
                btnOutput.Visibility = System.Windows.Visibility.Visible;
                cbIsOutPut.Visibility = System.Windows.Visibility.Visible;
                spFolder.Visibility = System.Windows.Visibility.Visible;
                spTab.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                btnRestart.Visibility = System.Windows.Visibility.Collapsed;
                btnRead.Visibility = System.Windows.Visibility.Collapsed;
                btnOutput.Visibility = System.Windows.Visibility.Collapsed;
                cbIsOutPut.Visibility = System.Windows.Visibility.Collapsed;
                spFolder.Visibility = System.Windows.Visibility.Collapsed;
                spTab.Visibility = System.Windows.Visibility.Collapsed;
            }
            if(this.ChangeView!=null)
            this.ChangeView();       
        }

        /// <summary>
        /// 当视图在数据统计时，只显示统计页面
        /// </summary>
        public void DisShowPanel()
        {
            // Unlike btn_ChangeView, this also collapses radioBalance, and nothing in this panel
            // shows it again.
            spFolder.Visibility = System.Windows.Visibility.Collapsed;
            cbIsOutPut.Visibility = System.Windows.Visibility.Collapsed;
            btnRead.Visibility = System.Windows.Visibility.Collapsed;
            radioBalance.Visibility = System.Windows.Visibility.Collapsed;
            spTab.Visibility = System.Windows.Visibility.Collapsed;
            btnOutput.Visibility = System.Windows.Visibility.Collapsed;           
            btnRestart.Visibility = System.Windows.Visibility.Collapsed;    
        }
      
      
    }
}
