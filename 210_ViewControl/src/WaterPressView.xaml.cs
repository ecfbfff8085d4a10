/*
 * Edits a water-pressure parameter model fetched over a Display.Chat channel. SetChat stores the
 * channel and runs ReloadParam, which queries command 84 and takes the returned object as the
 * model and DataContext, then Init binds the grid to the model's GetGongkuang list. The checkbox
 * handlers write Zhushui1 or Zhushui2 and send command 140. The check button validates the limits
 * and each row's pressure, and reports problems in an error box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CommonInterface;
using ObdeVio;
using FenbeVel;



namespace ViewControl
{
    /// <summary>
    /// WaterPressView.xaml 的交互逻辑
    /// </summary>
    public partial class WaterPressView : UserControl, IParamControl
    {
        //Chat
        Display.Chat chat;
        /// <summary>
        /// 数据模型链接
        /// </summary>
        WaterPressModel m_WaterPressModel;
        public WaterPressView()
        {
            InitializeComponent();
        }
        #region IParamControl Members

        public System.Windows.Controls.UserControl GetParamControl()
        {
            return this;
        }

        ParamControlUtil pcUtil;
        /// <summary>
        /// The helper is created only on the first call. Every call reloads the model, so calling
        /// again with a new channel refreshes the view.
        /// </summary>
        public void SetChat(Display.Chat chat, CommonControl control)
        {
            this.chat = chat;
            if (pcUtil == null)
            {
                pcUtil = new ParamControlUtil();
            }
            pcUtil.SetChat(chat);
            ReloadParam();
        }
        public void ResetParam()
        {

        }
        public void SetViewSync(bool bSync)
        {
        }
        public void AddChildControl(System.Windows.Controls.UserControl control)
        {
        }

        public CheckBox GetViewSyncCheckBox()
        {
            return null;
        }

        public void DisposeControl()
        {

        }
        #endregion

        #region HelpFuncation

        private void ReloadParam()
        {
            if (chat == null)
            {
                return;
            }
            // The query leaves its result in cmd.m_wParam. A null result sets a null model, and
            // Init then returns early.
            Display.QueryCommand cmd = new Display.QueryCommand(84);
            chat.Query(cmd);
            // 更新实例数据模型
            this.WaterPressModel = (WaterPressModel)(cmd.m_wParam);
            Init();
        }

        #endregion

        #region Property Declare
        /// <summary>
        /// 数据模型链接
        /// </summary>
        public WaterPressModel WaterPressModel
        {
            get
            {
                return m_WaterPressModel;
            }
            // Setting DataContext here keeps the XAML bindings pointed at whichever model was
            // assigned last.
            set
            {
                m_WaterPressModel = value;
                this.DataContext = m_WaterPressModel;
            }
        }

        #endregion
        private void Init()
        {
            if (this.WaterPressModel == null)
            {
                return;
            }
            // A null model leaves the grid's existing ItemsSource untouched.
            m_DataGrid.ItemsSource = this.WaterPressModel.GetGongkuang();
          
        }
        private void cb1_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox s = sender as CheckBox;
            // The result is true only when IsChecked is true. An indeterminate (null) state stores
            // false.
            this.WaterPressModel.Zhushui1 = s.IsChecked ==true && s.IsChecked.HasValue ;
            ExtFun.SendCmd(chat, 140, null, null);
        }
        private void cb2_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox s = sender as CheckBox;
            this.WaterPressModel.Zhushui2 = s.IsChecked == true && s.IsChecked.HasValue ;
            ExtFun.SendCmd(chat, 140, null, null);
        }

        /// <summary>
        /// The Unchecked handlers share logic with the Checked ones, so the flag always mirrors the
        /// box's current state before command 140 is sent.
        /// </summary>
        private void cb1_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox s = sender as CheckBox;
            this.WaterPressModel.Zhushui1 = s.IsChecked == true && s.IsChecked.HasValue; 
            ExtFun.SendCmd(chat, 140, null, null);
        }

        private void cb2_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox s = sender as CheckBox;
            this.WaterPressModel.Zhushui2 = s.IsChecked == true && s.IsChecked.HasValue; 
            ExtFun.SendCmd(chat, 140, null, null);
        }
        /// <summary>
        /// Only these inputs, both checkboxes and the grid are toggled. The check button stays
        /// enabled.
        /// </summary>
        public void SetControlStatus(bool IsEditable)
        {
            txtTime.IsEnabled = IsEditable;

            txtModel.IsEnabled = IsEditable;
            txtName.IsEnabled = IsEditable;
            txtNumber.IsEnabled = IsEditable;

            txtUplowValue.IsEnabled = IsEditable;
            txtAlarmValue.IsEnabled = IsEditable;

            cb1.IsEnabled = IsEditable;
            cb2.IsEnabled = IsEditable;

            m_DataGrid.IsEnabled = IsEditable;
        }

        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            float uplow = m_WaterPressModel.UplowValue;
            float alarm = m_WaterPressModel.AlarmValue;
            string strResult = "";
            // A negative limit adds a message, but the row check still runs against the negative
            // values.
            if (uplow < 0 || alarm < 0)
            {
                strResult = MultiLanguage.GetText(50629);
            }

            string strWrong="";
            //累加每次
            foreach (var gk in m_WaterPressModel.GetGongkuang())
            {
                // Rows with zero pressure are skipped. Otherwise a row fails if its pressure is
                // below uplow or pressure plus uplow exceeds alarm. For example, with uplow 2 and
                // alarm 10, pressure 1 fails, 9 fails (11 > 10), and 5 passes.
                if (gk.Pressure != 0)
                {
                    if (gk.Pressure < 0 || gk.Pressure - uplow < 0||gk.Pressure+uplow>alarm)
                    {
                        strWrong = strWrong + gk.Index + ",";
                    }
                }
            }

            if (!string.IsNullOrEmpty(strWrong))
            {
                // Removes the trailing comma, so "3,7," becomes "3,7" before it goes into the
                // localized format.
                strWrong = strWrong.Substring(0, strWrong.Length - 1);
                strResult += string.Format(MultiLanguage.GetText(50630), strWrong);
            }
            // Nothing is shown when every check passes.
            if (!string.IsNullOrEmpty(strResult))
            {
                DHMsgBox.Show(strResult, DHMsgBoxIcon.Error);
            }

          


        }
    }
}
