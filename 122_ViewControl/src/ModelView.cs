/*
 * Parameter panel for the model chat. SetChat attaches the chat and control, reloads the display
 * mode and the 3D event binder from a chat query, and on the first call initialises the control.
 * Its buttons send numbered commands to the chat for editing, recording, screenshots, animation
 * and file loading, and they adjust the 3D amplitude directly. AddFFTParamGrid adopts a grid of
 * FFT settings, hooks each setting's change event and seeds MainPanel's FFT manager with the
 * current selections; later changes go straight to MainPanel.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;
using JalneTec.Wpf3D.Controls;
using JalneTec.Wpf3D.Core;
using System.Windows.Media.Media3D;
using ObdeVio;
using System.Windows.Threading;

namespace ViewControl
{
    /// <summary>
    /// ModelView.xaml 的交互逻辑
    /// </summary>
    [ComVisible(false)]
    public partial class ModelView : UserControl, IParamControl
    {
        /// <summary>
        /// Guards ModelControl.Init so it runs only on the first SetChat, while ReloadParam runs on
        /// every call.
        /// </summary>
        private bool m_IsInit;
        private ModelChat m_ModelChat = null;
        private ModelControl m_ModelControl = null;
        ViewEventsBinder eventsBinder;
        
	public ModelView()
	{
            InitializeComponent();

            m_IsInit = false;
        }

        public void DisposeControl()
        {

        }



        #region IParamControl Members

        public UserControl GetParamControl()
        {
            return this;
        }

        /// <summary>
        /// The casts yield null for other types, and m_ModelControl is dereferenced on the first
        /// call, so that call needs a ModelControl.
        /// </summary>
        public void SetChat(Display.Chat chat,CommonControl control)
	{
            m_ModelChat = chat as ModelChat;
            m_ModelControl = control as ModelControl;
			ReloadParam();  

            if (!m_IsInit)
            {
                m_IsInit = true;
                m_ModelControl.Init();
            }
	}
	
	public void ResetParam()
	{
	    ReloadParam();
	}

        public void SetViewSync(bool bSync)
        {

        }
        public void AddChildControl(UserControl control)
        {
        }

        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }
        #endregion

        #region 私有函数
        /// <summary>
        /// Shared query object, recreated before each query so no result carries over from a
        /// previous one.
        /// </summary>
        Display.QueryCommand qCmd = new Display.QueryCommand(84);

        //重新加载所有参数
        private void ReloadParam()
        {
            if (m_ModelChat == null)
                return;
            qCmd = new Display.QueryCommand(84);
            m_ModelChat.Query(qCmd);
            EventsBinder = (ViewEventsBinder)qCmd.m_wParam;
            DispalyMode mode = m_ModelChat.GetDisplayMode();
            if (mode == DispalyMode.ShiYu)
            {
                this.rbShiYu.IsChecked = true;
                this.rbPinYu.IsChecked = false;
            }
            else
            {
                this.rbShiYu.IsChecked = false;
                this.rbPinYu.IsChecked = true;
            }

        }
        #endregion

        /// <summary>
        /// 将视图绑定到 WPF3D 上，达到一对多的效果，相当于事件绑定
        /// </summary>
        public ViewEventsBinder EventsBinder
        {
            get
            {
                return eventsBinder;
            }
            // A null binder is stored, but the DataContext keeps its old value.
            set
            {
                eventsBinder = value;
                if (eventsBinder != null)
                {
                    this.DataContext = eventsBinder.GetMesh3DController();
                }
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            ExtFun.SendCmd(m_ModelChat, 139, null, null);
        }

        /// <summary>
        /// The checkbox that raised the click is passed along as the command's second argument.
        /// </summary>
        private void AVI_Click(object sender, RoutedEventArgs e)
        {
            ExtFun.SendCmd(m_ModelChat, 140, "AVI", sender as CheckBox);
        }

        private void Screenshot_Click(object sender, RoutedEventArgs e)
        {
            ExtFun.SendCmd(m_ModelChat, 140, "Screenshot", null);
        }

        /// <summary>
        /// Both refusal paths set IsChecked back to false, which makes WPF raise Unchecked, so
        /// btnAnimation_Unchecked still runs and sends the stop command. Otherwise the load and
        /// edit buttons are locked while the animation plays, and the start command goes to the
        /// chat.
        /// </summary>
        private void btnAnimation_Checked(object sender, RoutedEventArgs e)
        {
            qCmd = new Display.QueryCommand(92);
            m_ModelChat.Query(qCmd);
            if ((int)qCmd.m_wParam == 0)
            {
                FenbeVel.DHMsgBox.ShowDialog(4446, 0, false, null, true);
                this.btnAnimation.IsChecked = false;
                return;
            }
            else if ((eventsBinder.GetMesh3DController().GetMeshCount() == 0))
            {
                FenbeVel.DHMsgBox.Show(4460, 0, null, false, 9);
                this.btnAnimation.IsChecked = false;
                return;
            }

            //开始播放动画
            this.gdAnm.IsEnabled = true;
            Utility.FireAnimationEvent(true);
            btnLoad.IsEnabled = false;
            btnEdit.IsEnabled = false;
            btnAnimation.Content = MultiLanguage.GetText(4439);
            ExtFun.SendCmd(m_ModelChat, 551, true, null);
        }

        /// <summary>
        /// Reverses each step of the start path and sends the stop command; it also runs when a
        /// start attempt is refused.
        /// </summary>
        private void btnAnimation_Unchecked(object sender, RoutedEventArgs e)
        {
            //停止播放动画
            this.gdAnm.IsEnabled = false;
            Utility.FireAnimationEvent(false);
            btnLoad.IsEnabled = true;
            btnEdit.IsEnabled = true;
            this.btnAnimation.Content = MultiLanguage.GetText(4442);
            ExtFun.SendCmd(m_ModelChat, 551, false, null);
            
            
        }

        /// <summary>
        /// The command is sent only when the dialog reports success; the path arrives through the
        /// callback before that check.
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            
                
                string filePath = "";
                if (FenbeVel.WpfUtil.OpenFile(4403, System.IO.Path.Combine(Utility.BaseDir, "Projects"),
                  (path) =>
                  {
                      filePath = path;
                  }, 0))
                {
                    ExtFun.SendCmd(m_ModelChat, 557, filePath, null);

                }

        }

        /// <summary>
        /// The input box opens near the mouse, seeded with the current amplitude. Only positive
        /// results are applied, so zero or negative entries leave the amplitude unchanged.
        /// </summary>
        private void btnAmplitude_Click(object sender, RoutedEventArgs e)
        {
            Point p = Mouse.GetPosition(this);
            FenbeVel.DoubleBox box = new FenbeVel.DoubleBox((int)p.X - 20,(int)p.Y+170,this.eventsBinder.GetMesh3DController().Amplitude.ToString(),MultiLanguage.GetText(4459));
            box.ShowDialog();
            if (box.Value > 0)
            {
                this.eventsBinder.GetMesh3DController().Amplitude = box.Value;
            }
            box.Dispose();
            box = null;
        }

        private void rbShiYu_Click(object sender, RoutedEventArgs e)
        {
            m_ModelChat.ChangeDisplayMode(DispalyMode.ShiYu);
        }

        private void rbPinYu_Click(object sender, RoutedEventArgs e)
        {
            m_ModelChat.ChangeDisplayMode(DispalyMode.PinYu);
        }

        /// <summary>
        /// Relies on the grid's child positions. Child 0 is a UniformGrid whose first two children
        /// are the real and average radio buttons, child 2 is a panel holding the block-size list,
        /// and children 4, 6 and 8 are the window, GeZhi and overlap lists. It uses m_ModelControl,
        /// so SetChat must have run first. The manager is seeded from the selections at hook-up
        /// time, with overlap read from the typed text.
        /// </summary>
        public void AddFFTParamGrid(Grid grid)
        {
            fftODSPanel.Children.Add(grid);
            UniformGrid stackPanelAvg = grid.Children[0] as UniformGrid;
            RadioButton rbReal = stackPanelAvg.Children[0] as RadioButton;
            RadioButton rbAvg = stackPanelAvg.Children[1] as RadioButton;
            rbReal.Click += new RoutedEventHandler(rbReal_Click);
            rbAvg.Click += new RoutedEventHandler(rbAvg_Click);

            StackPanel stackPanel = grid.Children[2] as StackPanel;
            ComboBox analysisBlockSizeComboBox = stackPanel.Children[0] as ComboBox;
            analysisBlockSizeComboBox.SelectionChanged += new SelectionChangedEventHandler(analysisBlockSizeComboBox_SelectionChanged);

            ComboBox windowTypeComboBox = grid.Children[4] as ComboBox;
            windowTypeComboBox.SelectionChanged += new SelectionChangedEventHandler(windowTypeComboBox_SelectionChanged);

            ComboBox cmbOverlap = grid.Children[8] as ComboBox;
            cmbOverlap.SelectionChanged += new SelectionChangedEventHandler(cmbOverlap_SelectionChanged);
            cmbOverlap.KeyDown += new KeyEventHandler(cmbOverlap_KeyDown);
            cmbOverlap.LostFocus += new RoutedEventHandler(cmbOverlap_LostFocus);

            ComboBox geZhiComboBox = grid.Children[6] as ComboBox;
            geZhiComboBox.SelectionChanged += new SelectionChangedEventHandler(geZhiComboBox_SelectionChanged);

           
            m_ModelControl.MainControl.InitFFTManager(rbAvg.IsChecked.Value, GetAnalysisBlockSize((int)analysisBlockSizeComboBox.SelectedItem),
                windowTypeComboBox.SelectedIndex, ObdeVio.ExtFun.ToInt(cmbOverlap.Text), GetGeZhi(geZhiComboBox.SelectedItem.ToString()));
        }

        /// <summary>
        /// The list holds a line count; e.g. 400 gives 1024 and 800 gives 2048, with any fraction
        /// truncated by the cast.
        /// </summary>
        private int GetAnalysisBlockSize(int fftLine)
        {
            return (int)(fftLine * 2.56);
        }

        /// <summary>
        /// Both radio buttons drive the same flag: averaging is on when rbAvg is checked or rbReal
        /// is not.
        /// </summary>
        void rbAvg_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rbAvg = sender as RadioButton;
            m_ModelControl.MainControl.SetIsAverage(rbAvg.IsChecked.Value);

        }

        void rbReal_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rbReal = sender as RadioButton;
            m_ModelControl.MainControl.SetIsAverage(!rbReal.IsChecked.Value);
        }

        /// <summary>
        /// Index -1 means the selection was cleared, so the change is ignored; the other list
        /// handlers use the same guard.
        /// </summary>
        void analysisBlockSizeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox analysisBlockSizeComboBox = sender as ComboBox;
            if (analysisBlockSizeComboBox.SelectedIndex == -1)
            {
                return;
            }
            m_ModelControl.MainControl.SetAnalysisBlockSize(GetAnalysisBlockSize((int)analysisBlockSizeComboBox.SelectedItem));

        }

        void windowTypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox windowTypeComboBox = sender as ComboBox;
            if (windowTypeComboBox.SelectedIndex == -1)
            {
                return;
            }
            m_ModelControl.MainControl.SetWindowType(windowTypeComboBox.SelectedIndex);
        }

        void geZhiComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox geZhiComboBox = sender as ComboBox;
            if (geZhiComboBox.SelectedIndex == -1)
            {
                return;
            }

            ComboBox temp = e.Source as ComboBox;
            string tempStr = temp.SelectedItem.ToString();
            float geZhi = GetGeZhi(tempStr);
            m_ModelControl.MainControl.SetGeZhi(geZhi);
        }
        /// <summary>
        /// Drops the last two characters before parsing, e.g. an item shown as 2.5ab becomes 2.5; a
        /// text shorter than two characters makes Substring throw.
        /// </summary>
        private float GetGeZhi(string temp)
        {
            temp = temp.Substring(0, temp.Length - 2);
            float geZhi = ObdeVio.ExtFun.ToFloat(temp);
            return geZhi;
        }

        void cmbOverlap_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmbOverlap = sender as ComboBox;
            if (cmbOverlap.SelectedIndex == -1)
            {
                return;
            }
            // Selected items are cast straight to int, unlike the typed text that
            // cmbOverlap_LostFocus parses.
            m_ModelControl.MainControl.SetOverLap((int)cmbOverlap.SelectedItem);
        }

        void cmbOverlap_KeyDown(object sender, KeyEventArgs e)
        {
            // Return commits typed text the same way leaving the list does.
            if (e.Key == Key.Return)
            {
                cmbOverlap_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Accepts typed whole numbers from 0 to 99 inclusive; e.g. 50 is applied, while 100, -1 or
        /// letters are ignored and the manager keeps its previous overlap.
        /// </summary>
        void cmbOverlap_LostFocus(object sender, RoutedEventArgs e)
        {
            ComboBox cmbOverlap = sender as ComboBox;
            string text = cmbOverlap != null ? cmbOverlap.Text : null;
            int value = 0;
            if (!string.IsNullOrEmpty(text) && int.TryParse(text, out value) && value >= 0 && value <= 99)
            {
                m_ModelControl.MainControl.SetOverLap(value);
            }
        }
    }
}
