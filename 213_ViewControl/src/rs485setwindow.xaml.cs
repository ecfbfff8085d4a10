/*
 * Dialog for the settings of one RS485 hardware channel, where the channel's MeasureType chooses
 * which panels are shown and which WPFRS485BaseParam fields map to which controls. SetParam must
 * run first: it binds the DataContext, then InitUI sets labels, ranges and visibility, and
 * InitParam copies the stored values into the controls. DownloadParam copies them back using a
 * per-type mapping that mirrors InitParam's, and OK calls it before closing, while Cancel closes
 * without writing. For type 0xB4 the mode combo box also switches the second input's label and
 * range through SetU8555PVisible.
 */
using System.Windows;
using System.Windows.Controls;
using Common;


namespace ViewControl
{
    /// <summary>
    /// RS485SetWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RS485SetWindow : FenbeVel.DHWindow
    {
        #region 属性

        protected IMainController m_MainController;

        /// <summary>
        /// Taken from the parameter's RS485HardChannel in SetParam; its MeasureType drives every
        /// switch in this class.
        /// </summary>
        protected Channel.HardChannel m_HardChannel;

        private WPFRS485BaseParam m_WPFRS485BaseParam;


        #endregion


        #region 方法

       
        public RS485SetWindow()
        {
            InitializeComponent();
            AddEvent();
        }

        public void SetParam(IMainController mainController, WPFRS485BaseParam wpfRS485BaseParam)
        {
            m_MainController = mainController;
            m_HardChannel = wpfRS485BaseParam.RS485HardChannel;
            m_WPFRS485BaseParam = wpfRS485BaseParam;
            this.DataContext = m_WPFRS485BaseParam;
            InitUI();
            InitParam();
        }


        /// <summary>
        /// 初始化UI
        /// </summary>
        private void InitUI()
        {
            // Types without a case here, such as 0x81, keep the layout defined in XAML.
            switch (m_HardChannel.MeasureType)
            {
                case 0x7F:
                case 0x84:
                    tbName1.Text = "温度:";
                    tbUnit1.Text = "℃";
                    tbName2.Text = "湿度:";
                    tbUnit2.Text = "%";
                    sp0.Visibility = Visibility.Visible;
                    sp1.Visibility = Visibility.Visible;
                    sp2.Visibility = Visibility.Visible;
                    sp3.Visibility = Visibility.Visible;
                    sp4.Visibility = Visibility.Visible;

                    // For 0x7F and 0x84 the third input is limited to 0 to 9.9.
                    tbNumericBox3.Min = 0;
                    tbNumericBox3.Max = 9.9;
                    break;
                case 0x80:
                    tbName1.Text = "温度:";
                    tbUnit1.Text = "℃";
                    tbName2.Text = "湿度:";
                    tbUnit2.Text = "%";
                    break;
               
                case 0x82:
                    spVoltageSpeed.Visibility = Visibility.Visible;
                    spElectricSpeed.Visibility = Visibility.Visible;
                    break;
                case 0x83:
                case 0x87:
                    tbName1.Text = "温度:";
                    tbUnit1.Text = "℃";
                    tbName2.Text = "流量:";
                    tbUnit2.Text = "L/min";
                    break;
                case 0xB4:
                    tbName1.Text = "温度1:";
                    tbUnit1.Text = "℃";
                    tbName2.Text = "湿度:";
                    tbUnit2.Text = "%";
                    spU8555P.Visibility = Visibility.Visible;

                    sp2.Visibility = Visibility.Visible;
                    sp3.Visibility = Visibility.Visible;
                    sp4.Visibility = Visibility.Visible;
                    sp5.Visibility = Visibility.Visible;

                    // For 0xB4 the first input is a temperature limited to -40 to 150; the second
                    // input's range is set by SetU8555PVisible.
                    tbNumericBox1.Min = -40;
                    tbNumericBox1.Max = 150;
                    break;
                case (int)Channel.CHANNEL_MEANING.MEANING_PRESSURE_TEMPERATURE_HUMIDITY_VOLTAGE:
                    // This type uses its own panel and hides both common input rows.
                    spCommon1.Visibility = Visibility.Collapsed;
                    spCommon2.Visibility = Visibility.Collapsed;
                    spPBZ40.Visibility = Visibility.Visible;
                    break;
            }
        }


        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitParam()
        {
            double d1 = 0;

            switch (m_HardChannel.MeasureType)
            {
                case 0x81:
                case 0x82:
                    tbNumericBox1.Value = m_WPFRS485BaseParam.Param1;
                    tbNumericBox2.Value = m_WPFRS485BaseParam.Param2;
                    if (m_HardChannel.MeasureType == 0x82)
                    {
                        tbVoltageSpeed.Value = m_WPFRS485BaseParam.Param3;
                        tbElectricSpeed.Value = m_WPFRS485BaseParam.Param4;
                    }
                    break;
                case 0x7F:
                case 0x84:
                    tbNumericBox1.Value = m_WPFRS485BaseParam.Param1;
                    tbNumericBox2.Value = m_WPFRS485BaseParam.Param2;
                    // Param3 goes through text and double.TryParse; if parsing fails, d1 stays 0.
                    double.TryParse(m_WPFRS485BaseParam.Param3.ToString(), out d1);
                    tbNumericBox3.Value = d1;
                    tbNumericBox4.Value = m_WPFRS485BaseParam.Param4;
                    // Combo box choices are stored as numbers and used directly as zero-based
                    // indices.
                    cbts1.SelectedIndex = (int)m_WPFRS485BaseParam.m_Param5;
                    cbts2.SelectedIndex = (int)m_WPFRS485BaseParam.m_Param6;
                    cbts3.SelectedIndex = (int)m_WPFRS485BaseParam.m_Param7;
                    break;
                case 0x80:
                case 0x83:
                case 0x87:
                    tbNumericBox1.Value = m_WPFRS485BaseParam.Param1;
                    tbNumericBox2.Value = m_WPFRS485BaseParam.Param2;
                    break;
                case 0xB4:
                    // Param1 holds a one-based mode, e.g. 2 selects index 1; values below 1 select
                    // index 0.
                    cbMode.SelectedIndex = (int)(m_WPFRS485BaseParam.Param1 - 1 < 0 ? 0 : m_WPFRS485BaseParam.Param1 - 1);
                    tbNumericBox1.Value = m_WPFRS485BaseParam.Param2;
                    tbNumericBox2.Value = m_WPFRS485BaseParam.Param3;

                    cbts1.SelectedIndex = (int)m_WPFRS485BaseParam.m_Param4;
                    cbts2.SelectedIndex = (int)m_WPFRS485BaseParam.m_Param5;
                    cbts3.SelectedIndex = (int)m_WPFRS485BaseParam.m_Param6;
                    cbts4.SelectedIndex = (int)m_WPFRS485BaseParam.m_Param7;

                    //u8555P设置
                    SetU8555PVisible(cbMode.SelectedIndex + 1);
                    break;
                case (int)Channel.CHANNEL_MEANING.MEANING_PRESSURE_TEMPERATURE_HUMIDITY_VOLTAGE:
                    // Same one-based to zero-based mapping with the clamp at index 0.
                    cbPBZ40ProgramName.SelectedIndex = (int)(m_WPFRS485BaseParam.Param1 - 1 < 0 ? 0 : m_WPFRS485BaseParam.Param1 - 1);
                    break;
                // This type shares the default mapping of four numeric inputs.
                case (int)Channel.CHANNEL_MEANING.MEANING_PRESSURE_HUMIDITY_VOLTAGE:
                default:
                    tbNumericBox1.Value = m_WPFRS485BaseParam.Param1;
                    tbNumericBox2.Value = m_WPFRS485BaseParam.Param2;
                    tbNumericBox3.Value = m_WPFRS485BaseParam.Param3;
                    tbNumericBox4.Value = m_WPFRS485BaseParam.Param4;
                    break;
            }
        }

        public void DownloadParam()
        {
            // Reads the type from the parameter's channel, the same object SetParam stored in
            // m_HardChannel.
            int nChlMeasureType = m_WPFRS485BaseParam.RS485HardChannel.MeasureType;

            switch (nChlMeasureType)
            {
                case 0x81:
                case 0x82:
                    // Values are narrowed from double to float when stored.
                    m_WPFRS485BaseParam.Param1 = (float)(tbNumericBox1.Value);
                    m_WPFRS485BaseParam.Param2 = (float)(tbNumericBox2.Value);
                    if (nChlMeasureType == 0x82)
                    {
                        m_WPFRS485BaseParam.Param3 = (float)(tbVoltageSpeed.Value);
                        m_WPFRS485BaseParam.Param4 = (float)(tbElectricSpeed.Value);
                    }
                    break;
                case 0x7F:
                case 0x84:
                    m_WPFRS485BaseParam.Param1 = (float)(tbNumericBox1.Value);
                    m_WPFRS485BaseParam.Param2 = (float)(tbNumericBox2.Value);
                    m_WPFRS485BaseParam.Param3 = (float)(tbNumericBox3.Value);
                    m_WPFRS485BaseParam.Param4 = (float)(tbNumericBox4.Value);

                    m_WPFRS485BaseParam.m_Param5 = cbts1.SelectedIndex;
                    m_WPFRS485BaseParam.m_Param6 = cbts2.SelectedIndex;
                    m_WPFRS485BaseParam.m_Param7 = cbts3.SelectedIndex;
                    break;
                case 0x80:
                case 0x83:
                case 0x87:
                    m_WPFRS485BaseParam.Param1 = (float)(tbNumericBox1.Value);
                    m_WPFRS485BaseParam.Param2 = (float)(tbNumericBox2.Value);
                    break;
                case 0xB4:
                    // Mirror of InitParam: the zero-based index is stored one-based, e.g. index 2
                    // writes 3.
                    m_WPFRS485BaseParam.Param1 = cbMode.SelectedIndex + 1;
                    m_WPFRS485BaseParam.Param2 = (float)(tbNumericBox1.Value);
                    m_WPFRS485BaseParam.Param3 = (float)(tbNumericBox2.Value);

                    m_WPFRS485BaseParam.m_Param4 = cbts1.SelectedIndex;
                    m_WPFRS485BaseParam.m_Param5 = cbts2.SelectedIndex;
                    m_WPFRS485BaseParam.m_Param6 = cbts3.SelectedIndex;
                    m_WPFRS485BaseParam.m_Param7 = cbts4.SelectedIndex;
                    break;
                case (int)Channel.CHANNEL_MEANING.MEANING_PRESSURE_TEMPERATURE_HUMIDITY_VOLTAGE:
                    // Stored one-based, matching the decrement in InitParam.
                    m_WPFRS485BaseParam.Param1 = cbPBZ40ProgramName.SelectedIndex + 1;
                    break;
                // Unlisted types, including MEANING_PRESSURE_HUMIDITY_VOLTAGE, write all four
                // numeric boxes, which InitParam loads from the stored values for these types.
                default:
                    m_WPFRS485BaseParam.Param1 = (float)(tbNumericBox1.Value);
                    m_WPFRS485BaseParam.Param2 = (float)(tbNumericBox2.Value);
                    m_WPFRS485BaseParam.Param3 = (float)(tbNumericBox3.Value);
                    m_WPFRS485BaseParam.Param4 = (float)(tbNumericBox4.Value);
                    break;
            }
        }
        #region u8555P
        private void cbMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetU8555PVisible(cbMode.SelectedIndex + 1);
        }

        /// <summary>
        /// Takes the one-based mode: 2 makes the second input a temperature limited to -40 to 150,
        /// 3 hides it, and any other value makes it a humidity limited to 0 to 100.
        /// </summary>
        private void SetU8555PVisible(int selectindex)
        {
            // Reset to visible first so that leaving mode 3 brings the row back.
            spCommon2.Visibility = Visibility.Visible;
            if (selectindex == 2)//温度1+温度2
            {
                tbName2.Text = "温度2:";
                tbUnit2.Text = "℃";
                tbNumericBox2.Min = -40;
                tbNumericBox2.Max = 150;
            }
            else if (selectindex == 3)//数字输出
            {
                spCommon2.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbName2.Text = "湿度:";
                tbUnit2.Text = "%";
                tbNumericBox2.Min = 0;
                tbNumericBox2.Max = 100;
            }
        }
        #endregion

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            // Registered in the constructor, so changes made to cbMode by InitParam also reach the
            // handler.
            cbMode.SelectionChanged += new SelectionChangedEventHandler(cbMode_SelectionChanged);
        }
        /// <summary>
        /// 删除事件
        /// </summary>
        private void DelEvent()
        {
            cbMode.SelectionChanged -= new SelectionChangedEventHandler(cbMode_SelectionChanged);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Writes the control values back into the shared parameter object before the window
            // closes.
            DownloadParam();
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DelEvent();
            this.Close();
        }
        #endregion
    }
}
