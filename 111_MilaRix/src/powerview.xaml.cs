/*
 * Edits and runs a power-supply channel over RS485. The constructor hooks every parameter box's
 * ValueChanged handler and prepares the refresh timer. SetParam then calls InitUI, which takes the
 * channel's RS485PowerControlParam and loads its values into the boxes; for measure type 129 it
 * also hides the protection and ramp controls and pins the ranges. Each edit writes straight into
 * that parameter object and disables Start. Download saves the object and sends the channel to the
 * hardware. Start and Stop send a status to the device and start or stop the one-second poll that
 * parses live readings into the bound WPFPowerReadControl.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Channel;

namespace MilaRix
{ 
    public partial class PowerView : RS485ViewBase
    {
        /// <summary>
        /// Data context of the view; RefreshDatas writes the parsed voltage, current, power and
        /// alarm flags into it.
        /// </summary>
        private WPFPowerReadControl m_WPFPowerReadControl;
        /// <summary>
        /// The same object as the channel's m_MeasureInfo, so edits made here change the channel
        /// that Download sends.
        /// </summary>
        private RS485PowerControlParam m_RS485PowerControlParam;

        /// <summary>
        /// Handlers are attached here, before SetParam, so they are already live when ResetParam
        /// fills the boxes.
        /// </summary>
        public PowerView()
        {
            InitializeComponent();
            m_WPFPowerReadControl=new WPFPowerReadControl();
            AddEvent();
            TimeTickLoad();
            this.DataContext = m_WPFPowerReadControl;
        }

        protected override void InitUI()
        {
            base.InitUI();
            // Precondition: m_MeasureInfo must be an RS485PowerControlParam. Otherwise the as-cast
            // gives null and ResetParam fails on it.
            m_RS485PowerControlParam = m_HardChannel.m_MeasureInfo as RS485PowerControlParam;
            ResetParam();
            // 工频电源没有功率保护
            if (m_HardChannel.MeasureType == 129)
            {
                spStatus.Visibility = Visibility.Visible;
                txbOverPower.Visibility = Visibility.Hidden;
                tbOverPower.Visibility = Visibility.Hidden;
                txUnit.Visibility = Visibility.Hidden;
                elOverVolgate.Visibility = Visibility.Hidden;
                elOverElectric.Visibility = Visibility.Hidden;
                elPower.Visibility = Visibility.Hidden;
                spVolgate.Visibility = Visibility.Hidden;
                spVoltageSpeed.Visibility = Visibility.Hidden;
                spElectric.Visibility = Visibility.Hidden;
                spElectricSpeed.Visibility = Visibility.Hidden;
                // For type 129 the set-voltage range is fixed at 0 to 1000, the set-current range
                // at 0 to 100, and the over-current maximum at 100.
                tbSetVoltage.Min = 0;
                tbSetVoltage.Max = 1000;
                tbSetElectric.Min = 0;
                tbSetElectric.Max = 100;
                tbOverElectric.Max = 100;
            }
        }

        /// <summary>
        /// Copies the stored values into the boxes. If a handler fires for one of these writes, the
        /// value equals the stored one, CompareTwoValue reports no change, and the handler returns
        /// without disabling Start.
        /// </summary>
        private void ResetParam()
        {
            tbOverVolgate.Value = m_RS485PowerControlParam.m_OverVoltage;
            tbOverElectric.Value = m_RS485PowerControlParam.m_OverElectric;
            tbOverPower.Value = m_RS485PowerControlParam.m_OverPower;

            tbLowVoltage.Value = m_RS485PowerControlParam.m_LowVoltage;
            tbUpVoltage.Value = m_RS485PowerControlParam.m_UpVoltage;
            tbSetVoltage.Value = m_RS485PowerControlParam.m_SetVoltage;
            tbVoltageSpeed.Value = m_RS485PowerControlParam.m_VoltageSpeed;

            tbLowElectric.Value = m_RS485PowerControlParam.m_LowElectric;
            tbUpElectric.Value = m_RS485PowerControlParam.m_UpElectric;
            tbSetElectric.Value = m_RS485PowerControlParam.m_SetElectric;
            tbElectricSpeed.Value = m_RS485PowerControlParam.m_ElectricSpeed;
        }


        protected override void RefreshDatas()
        {
            base.RefreshDatas();
            // The reply is a comma-separated string. Fields 0 and 1 are not read, fields 2 to 4
            // are voltage, current and power, and fields 5 to 7 are the over-voltage, over-current
            // and over-power flags.
            string valuse = m_MainController.GetHardWareCtrl().GetRS422ShowData(m_HardChannel.MeasureType);
            // Type 129 needs 6 fields and other types need 8; a shorter reply is ignored, so the
            // previous readings stay on screen.
            int number = m_HardChannel.MeasureType == 129?6:8;
            if (!string.IsNullOrEmpty(valuse))
            {
                string[] arrystring = valuse.Split(',');
                if (arrystring.Length < number) return;
                // A field that fails to parse leaves 0 from TryParse, so a garbled value shows as
                // 0 instead of stopping the update.
                float tempnumber;
                float.TryParse(arrystring[2], out tempnumber);
                m_WPFPowerReadControl.CurrentVoltage = tempnumber;
                float.TryParse(arrystring[3], out tempnumber);
                m_WPFPowerReadControl.CurrentElectric = tempnumber;
                float.TryParse(arrystring[4], out tempnumber);
                m_WPFPowerReadControl.CurrentPower = tempnumber;
                int status;
                int.TryParse(arrystring[5], out status);
                m_WPFPowerReadControl.IsOverVoltage = status;
                // A 6-field reply such as a,b,220.5,1.2,264.6,0 sets voltage 220.5, current 1.2,
                // power 264.6 and flag 0, then returns here. The over-current and over-power flags
                // keep their earlier values.
                if (arrystring.Length < 8) return;
                int.TryParse(arrystring[6], out status);
                m_WPFPowerReadControl.IsOverElectric = status;
                int.TryParse(arrystring[7], out status);
                m_WPFPowerReadControl.IsOverPower = status;
            }
        }

        private void AddEvent()
        {
            tbOverVolgate.ValueChanged += new RoutedEventHandler(tbOverVolgate_ValueChanged);
            tbOverElectric.ValueChanged += new RoutedEventHandler(tbOverElectric_ValueChanged);
            tbOverPower.ValueChanged += new RoutedEventHandler(tbOverPower_ValueChanged);
            tbLowVoltage.ValueChanged += new RoutedEventHandler(tbLowVoltage_ValueChanged);
            tbUpVoltage.ValueChanged += new RoutedEventHandler(tbUpVoltage_ValueChanged);
            tbSetVoltage.ValueChanged += new RoutedEventHandler(tbSetVoltage_ValueChanged);
            tbVoltageSpeed.ValueChanged += new RoutedEventHandler(tbVoltageSpeed_ValueChanged);
            tbLowElectric.ValueChanged += new RoutedEventHandler(tbLowElectric_ValueChanged);
            tbUpElectric.ValueChanged += new RoutedEventHandler(tbUpElectric_ValueChanged);
            tbSetElectric.ValueChanged += new RoutedEventHandler(tbSetElectric_ValueChanged);
            tbElectricSpeed.ValueChanged += new RoutedEventHandler(tbElectricSpeed_ValueChanged);
        }

        /// <summary>
        /// Mirror of AddEvent, called from Dispose; every handler attached there is removed here.
        /// </summary>
        private void DelEvent()
        {
            tbOverVolgate.ValueChanged -= new RoutedEventHandler(tbOverVolgate_ValueChanged);
            tbOverElectric.ValueChanged -= new RoutedEventHandler(tbOverElectric_ValueChanged);
            tbOverPower.ValueChanged -= new RoutedEventHandler(tbOverPower_ValueChanged);
            tbLowVoltage.ValueChanged -= new RoutedEventHandler(tbLowVoltage_ValueChanged);
            tbUpVoltage.ValueChanged -= new RoutedEventHandler(tbUpVoltage_ValueChanged);
            tbSetVoltage.ValueChanged -= new RoutedEventHandler(tbSetVoltage_ValueChanged);
            tbVoltageSpeed.ValueChanged -= new RoutedEventHandler(tbVoltageSpeed_ValueChanged);
            tbLowElectric.ValueChanged -= new RoutedEventHandler(tbLowElectric_ValueChanged);
            tbUpElectric.ValueChanged -= new RoutedEventHandler(tbUpElectric_ValueChanged);
            tbSetElectric.ValueChanged -= new RoutedEventHandler(tbSetElectric_ValueChanged);
            tbElectricSpeed.ValueChanged -= new RoutedEventHandler(tbElectricSpeed_ValueChanged);
        }

        /// <summary>
        /// Each box handler follows this pattern: read the box, return if it matches the stored
        /// value, otherwise store it and disable the Start button.
        /// </summary>
        private void tbElectricSpeed_ValueChanged(object sender, RoutedEventArgs e)
        {
            float value = (float)tbElectricSpeed.Value;
            if (CompareTwoValue(value, m_RS485PowerControlParam.m_ElectricSpeed))
            {
                return;
            }

            m_RS485PowerControlParam.m_ElectricSpeed = value;
            btnStart.IsEnabled = false;
        }

        private void tbSetElectric_ValueChanged(object sender, RoutedEventArgs e)
        {
            float value = (float)tbSetElectric.Value;
            if (CompareTwoValue(value, m_RS485PowerControlParam.m_SetElectric))
            {
                return;
            }

            m_RS485PowerControlParam.m_SetElectric = value;
            btnStart.IsEnabled = false;
        }

        private void tbUpElectric_ValueChanged(object sender, RoutedEventArgs e)
        {
            float value = (float)tbUpElectric.Value;
            if (CompareTwoValue(value, m_RS485PowerControlParam.m_UpElectric))
            {
                return;
            }

            // If the new upper current is below the stored lower current, the box is reset to 15
            // and the value read back from the box is used. For example, with lower 5 and a typed
            // 3, the upper current becomes 15.
            if (value < m_RS485PowerControlParam.m_LowElectric)
            {
                tbUpElectric.Value = 15;
                value = (float)tbUpElectric.Value;
            }

            m_RS485PowerControlParam.m_UpElectric = value;
            btnStart.IsEnabled = false;

            // The accepted upper current becomes the maximum of the set-current and over-current
            // boxes.
            tbSetElectric.Max = value;
            tbOverElectric.Max = value;
        }

        private void tbLowElectric_ValueChanged(object sender, RoutedEventArgs e)
        {
            float value = (float)tbLowElectric.Value;
            if (CompareTwoValue(value, m_RS485PowerControlParam.m_LowElectric))
            {
                return;
            }

            // A lower current above the stored upper current resets the box to 0; with upper 10
            // and a typed 12, the lower current becomes 0. The accepted value then becomes the
            // minimum of the set-current and over-current boxes.
            if (value > m_RS485PowerControlParam.m_UpElectric)
            {
                tbLowElectric.Value = 0;
                value = (float)tbLowElectric.Value;
            }

            m_RS485PowerControlParam.m_LowElectric = value;
            btnStart.IsEnabled = false;
            tbSetElectric.Min = value;
            tbOverElectric.Min = value;
        }

        private void tbVoltageSpeed_ValueChanged(object sender, RoutedEventArgs e)
        {
            float value = (float)tbVoltageSpeed.Value;
            if (CompareTwoValue(value, m_RS485PowerControlParam.m_VoltageSpeed))
            {
                return;
            }

            m_RS485PowerControlParam.m_VoltageSpeed = value;
            btnStart.IsEnabled = false;
        }

        private void tbSetVoltage_ValueChanged(object sender, RoutedEventArgs e)
        {
            float value = (float)tbSetVoltage.Value;
            if (CompareTwoValue(value, m_RS485PowerControlParam.m_SetVoltage))
            {
                return;
            }

            m_RS485PowerControlParam.m_SetVoltage = value;
            btnStart.IsEnabled = false;
        }

        private void tbUpVoltage_ValueChanged(object sender, RoutedEventArgs e)
        {
            float value = (float)tbUpVoltage.Value;
            if (CompareTwoValue(value, m_RS485PowerControlParam.m_UpVoltage))
            {
                return;
            }

            // Same rule as for current, with 1000 as the fallback: with lower 50 and a typed 40,
            // the upper voltage becomes 1000 and then caps the set-voltage and over-voltage boxes.
            if (value < m_RS485PowerControlParam.m_LowVoltage)
            {
                tbUpVoltage.Value = 1000;
                value = (float)tbUpVoltage.Value;
            }

            m_RS485PowerControlParam.m_UpVoltage = value;
            btnStart.IsEnabled = false;
            tbSetVoltage.Max = value;
            tbOverVolgate.Max = value;
        }

        private void tbLowVoltage_ValueChanged(object sender, RoutedEventArgs e)
        {
            float value = (float)tbLowVoltage.Value;
            if (CompareTwoValue(value, m_RS485PowerControlParam.m_LowVoltage))
            {
                return;
            }

            // A lower voltage above the stored upper voltage falls back to 0, and the result
            // becomes the minimum of the set-voltage and over-voltage boxes.
            if (value > m_RS485PowerControlParam.m_UpVoltage)
            {
                tbLowVoltage.Value = 0;
                value = (float)tbLowVoltage.Value;
            }

            m_RS485PowerControlParam.m_LowVoltage = value;
            btnStart.IsEnabled = false;
            tbSetVoltage.Min = value;
            tbOverVolgate.Min = value;
        }

        private void tbOverPower_ValueChanged(object sender, RoutedEventArgs e)
        {
            float value = (float)tbOverPower.Value;
            if (CompareTwoValue(value, m_RS485PowerControlParam.m_OverPower))
            {
                return;
            }

            m_RS485PowerControlParam.m_OverPower = value;
            btnStart.IsEnabled = false;
        }

        private void tbOverElectric_ValueChanged(object sender, RoutedEventArgs e)
        {
            float value = (float)tbOverElectric.Value;
            if (CompareTwoValue(value, m_RS485PowerControlParam.m_OverElectric))
            {
                return;
            }

            m_RS485PowerControlParam.m_OverElectric = value;
            btnStart.IsEnabled = false;
        }

        private void tbOverVolgate_ValueChanged(object sender, RoutedEventArgs e)
        {
            float value = (float)tbOverVolgate.Value;
            if (CompareTwoValue(value, m_RS485PowerControlParam.m_OverVoltage))
            {
                return;
            }

            m_RS485PowerControlParam.m_OverVoltage = value;
            btnStart.IsEnabled = false;
        }

        /// <summary>
        /// Treats values within 0.000001 as equal, so 3.0 and 3.0000005 count as unchanged and the
        /// handlers ignore such a write.
        /// </summary>
        private bool CompareTwoValue(float a, float b)
        {
            bool isNotChange=false;
            if (Math.Abs(a - b) < 0.000001)
            {
                isNotChange=true;
            }

            return isNotChange;
        }

        /// <summary>
        /// Writes the box values into the parameter object and saves it, then sends the whole
        /// channel to the hardware while a wait tip is shown. Afterwards the alarm text is hidden
        /// and IsDownLoad is set; the Start button's state is not touched here.
        /// </summary>
        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            SetRS485PowerControlParam();
            Common.IMainController mainController = m_MainController;

            mainController.ShowTip("正在下传参数，请稍后...", false);
            m_MainController.GetHardWareCtrl().ChangeChannelInfo(m_HardChannel);
            mainController.HideTip();
            txbAlarm.Visibility = Visibility.Hidden;
            IsDownLoad = true;
        }

        /// <summary>
        /// Copies every box, including values the handlers skipped as unchanged within the
        /// tolerance, and then calls Save on the parameter object.
        /// </summary>
        private void SetRS485PowerControlParam()
        {
            m_RS485PowerControlParam.m_OverVoltage=(float)tbOverVolgate.Value;
            m_RS485PowerControlParam.m_OverElectric=(float)tbOverElectric.Value;
            m_RS485PowerControlParam.m_OverPower=(float)tbOverPower.Value;

            m_RS485PowerControlParam.m_LowVoltage=(float)tbLowVoltage.Value;
            m_RS485PowerControlParam.m_UpVoltage=(float)tbUpVoltage.Value;
            m_RS485PowerControlParam.m_SetVoltage=(float)tbSetVoltage.Value;
            m_RS485PowerControlParam.m_VoltageSpeed=(float)tbVoltageSpeed.Value;

            m_RS485PowerControlParam.m_LowElectric=(float)tbLowElectric.Value;
            m_RS485PowerControlParam.m_UpElectric=(float)tbUpElectric.Value;
            m_RS485PowerControlParam.m_SetElectric=(float)tbSetElectric.Value;
            m_RS485PowerControlParam.m_ElectricSpeed=(float)tbElectricSpeed.Value;
            m_RS485PowerControlParam.Save();

        }

        /// <summary>
        /// The flag, buttons and timer change only when the start command succeeds; the timer then
        /// polls readings every second. On failure nothing changes.
        /// </summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            bool isSuccess = SendStart();
            if (isSuccess)
            {
                IsStart = true;
                btnStart.IsEnabled = false;
                btnStop.IsEnabled = true;
                m_Timer.Start();
            }
        }

        /// <summary>
        /// Mirrors Start: on success polling stops, Start is enabled again and Stop is disabled.
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            bool isSuccess = SendStop();
            if (isSuccess)
            {
                IsStart = false;
                m_Timer.Stop();
                btnStart.IsEnabled = true;
                btnStop.IsEnabled = false;
            }
        }

        public override bool SendStop()
        {
            return base.SendStop();
        }

        private void SetEnable(bool isEnable)
        {
            tbOverVolgate.IsEnabled = isEnable;
            tbOverElectric.IsEnabled = isEnable;
            tbOverPower.IsEnabled = isEnable;
            tbLowVoltage.IsEnabled = isEnable;
            tbUpVoltage.IsEnabled = isEnable;
            tbSetVoltage.IsEnabled = isEnable;
            tbVoltageSpeed.IsEnabled = isEnable;
            tbLowElectric.IsEnabled = isEnable;
            tbUpElectric.IsEnabled = isEnable;
            tbSetElectric.IsEnabled = isEnable;
            tbElectricSpeed.IsEnabled = isEnable;
        }

        /// <summary>
        /// True enables Start and Stop and locks Download and all parameter boxes; false does the
        /// reverse. Parameters can therefore be edited only while the run buttons are off.
        /// </summary>
        public override void SetBtnEnable(bool isenable)
        {
            btnDownload.IsEnabled = !isenable;
            btnStart.IsEnabled = isenable;
            btnStop.IsEnabled = isenable;
            SetEnable(!isenable);
        }

        public override void SetDownBtnEnable(bool isenable)
        {
            btnDownload.IsEnabled = isenable;
        }

        /// <summary>
        /// The base removes the tick handler, DelEvent detaches the box handlers, and the timer is
        /// stopped when IsStart is set.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DelEvent();
            if (IsStart)
            {
                m_Timer.Stop();
            }
        }
    }
}
