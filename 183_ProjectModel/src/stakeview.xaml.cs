/*
 * WPF code-behind for editing stake parameters. Two radio buttons choose between wave-speed entry
 * and stake-length entry, and each one enables only its own text box. ReLoad fills the text boxes
 * from the group's stored parameters while the handlers are detached, then reattaches them before
 * it sets the radio button. Any text edit or radio change copies the control state into stakeParam
 * through SetParamValue and passes it to StakeParamChanged, but only when that delegate has a
 * subscriber.
 */
namespace ProjectModel
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Markup;
	using ObdeVio;
	using ProjectChat;


    /// <summary> 
    /// 交互逻辑 stakeview.xaml 
    /// </summary> 
    public partial class StakeView : ProjectParamControl
    {
        private StakeParam stakeParam;

        public StakeView()
        {
            // InitializeComponent creates the named controls, so it must run before AddEvent
            // subscribes to them.
            InitializeComponent();
            this.Tag = MultiLanguage.GetText(2802);
            AddEvent();
        }

        /// <summary> 
        /// 界面数据重新加载 
        /// </summary> 
        public override void ReLoad()
        {
            // Without a group there is nothing to load, and the handlers stay attached.
            if (this.m_Group == null)
            {
                return;
            }

            // Detaching here stops each Text assignment from firing TextChanged and sending a
            // half-loaded parameter set to listeners.
            RemoveEvent();
            object waveLengValue = this.m_Group.LoadParamByName("WaveLengValue");
            txtStakeLength.Text = waveLengValue == null ? string.Empty : waveLengValue.ToString();

            waveLengValue = this.m_Group.LoadParamByName("WaveSpeedValue");
            txtWaveSpeed.Text = waveLengValue == null ? string.Empty : waveLengValue.ToString();

            waveLengValue = this.m_Group.LoadParamByName("IsWaveSpeed");
            // A missing stored value reads as false, so stake-length mode becomes the default.
            bool isWaveSpeed = waveLengValue != null && ExtFun.ToBool(waveLengValue.ToString());
            // Handlers are reattached before the radio is set so Radio_Checked can update the
            // boxes and notify listeners. If that radio is already checked, WPF does not raise
            // Checked again.
            AddEvent();

            if (isWaveSpeed)
            {
                radWaveSpeed.IsChecked = true;
            }
            else
            {
                radStakeLength.IsChecked = true;
            }

            base.ReLoad();
        }

        #region 事件定义
        public delegate void ParamChanged(StakeParam stakeParam);
        /// <summary>
        /// This public delegate is null when nothing subscribes, and both handlers then skip
        /// building parameters.
        /// </summary>
        public ParamChanged StakeParamChanged;
        #endregion

        #region 添加事件
        
        private void AddEvent()
        {
            radWaveSpeed.Checked += Radio_Checked;
            radStakeLength.Checked += Radio_Checked;
            txtWaveSpeed.TextChanged += TxtBox_TextChanged;
            txtStakeLength.TextChanged += TxtBox_TextChanged;
        }
        #endregion

        #region 移除事件
        private void RemoveEvent()
        {
            radWaveSpeed.Checked -= Radio_Checked;
            radStakeLength.Checked -= Radio_Checked;
            txtWaveSpeed.TextChanged -= TxtBox_TextChanged;
            txtStakeLength.TextChanged -= TxtBox_TextChanged;
        }
        #endregion

        #region 事件处理
        /// <summary> 
        /// RadioButton事件处理 
        /// </summary> 
        private void Radio_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rd = sender as RadioButton;
            if (rd == null)
            {
                return;
            }

            string name = rd.Name;
            // The branch matches the XAML control names, so renaming a control quietly skips its
            // branch.
            if (name == "radWaveSpeed")
            {
                txtWaveSpeed.IsEnabled = true;
                txtStakeLength.IsEnabled = false;
            }
            else if (name == "radStakeLength")
            {
                txtWaveSpeed.IsEnabled = false;
                txtStakeLength.IsEnabled = true;
            }

            // The text boxes are enabled or disabled even when no listener exists.
            if (StakeParamChanged == null)
            {
                return;
            }

            SetParamValue();
            this.StakeParamChanged(this.stakeParam);
        }

        /// <summary> 
        /// TextBox事件处理 
        /// </summary> 
        private void TxtBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.StakeParamChanged == null)
            {
                return;
            }

            SetParamValue();
            this.StakeParamChanged(this.stakeParam);
        }
        #endregion

        private void SetParamValue()
        {
            // IsChecked is a nullable bool, and comparing it with true treats null as false.
            this.stakeParam.IsWaveSpeed = radWaveSpeed.IsChecked == true;
            // A failed parse writes 0 into the field, so empty or non-numeric text such as "abc"
            // is reported as 0.
            float.TryParse(txtWaveSpeed.Text, out stakeParam.WaveSpeedValue);
            float.TryParse(txtStakeLength.Text, out stakeParam.WaveLengthValue);
        }
    }
}
