/*
 * Code-behind for a WPF view that drives a temperature box over a hardware channel. The user picks
 * a program group, and its steps are flattened into a delimited string and written with a machine
 * ID into the channel parameters before ChangeChannelInfo is called. RefreshDatas splits a
 * comma-separated status string from the hardware controller into the WPFTemperatureBox that
 * serves as DataContext. The run buttons send a command and switch which buttons are enabled or
 * visible only when that command returns true. One program-group collection is shared by the combo
 * box, the edit window and GetLstWPFArtsShow callers.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Channel;
using System.Collections.ObjectModel;




namespace MilaRix
{
    /// <summary>
    /// TemperatureBoxView.xaml 的交互逻辑
    /// </summary>
    public partial class TemperatureBoxView : RS485ViewBase
    {


        /// <summary>
        /// Set as DataContext in Init, so values written in RefreshDatas reach the bindings.
        /// </summary>
        WPFTemperatureBox m_WPFTemperatureBox;

        /// <summary>
        /// The same instance is the combo box's ItemsSource, is returned by GetLstWPFArtsShow and
        /// is passed to ArtsProcessWindow; replacing it rather than changing its contents would
        /// disconnect those users.
        /// </summary>
        ObservableCollection<WPFArtsShow> lstWPFArtsShow;
        /// <summary>
        /// 温度箱特殊参数 信号源，信号时间可能为空
        /// </summary>
        RS485TemperBoxParam m_RS485TemperBoxParam;

        /// <summary>
        /// 当前选择的程序组
        /// </summary>
        WPFArtsShow selectWPFArtsShow = null;

        public TemperatureBoxView()
        {
            // Must run before Init, which touches named controls.
            InitializeComponent();

            Init();
        }

        private void Init()
        {

            m_WPFTemperatureBox = new WPFTemperatureBox();
            lstWPFArtsShow = new ObservableCollection<WPFArtsShow>();
            // Because the collection is observable, later adds and removes appear in the combo box
            // without resetting ItemsSource.
            cbSelectedProgram.ItemsSource=lstWPFArtsShow;

            AddEvent();
            TimeTickLoad();
            //初始确定可以发配置
            btnDownload.IsEnabled = true;

            this.DataContext = m_WPFTemperatureBox;
        }


        protected override void InitUI()
        {
            base.InitUI();

            // The next line and btnDownload_Click dereference this, so the channel's measure info
            // is expected to be an RS485TemperBoxParam.
            m_RS485TemperBoxParam = m_HardChannel.m_MeasureInfo as RS485TemperBoxParam;

            this.tbMachineID.Value = m_RS485TemperBoxParam.m_MachineID;

        }


        /// <summary>
        /// 获取程序组信息
        /// </summary>
        /// <returns></returns>
        public ObservableCollection<WPFArtsShow> GetLstWPFArtsShow()
        {
            return lstWPFArtsShow;
        }


        private void AddEvent()
        {
            cbSelectedProgram.SelectionChanged+=new SelectionChangedEventHandler(cbSelectedProgram_SelectionChanged);

        }

        private void DelEvent()
        {
            cbSelectedProgram.SelectionChanged -= new SelectionChangedEventHandler(cbSelectedProgram_SelectionChanged);            
        }

        void cbSelectedProgram_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared; the field then becomes null, and
            // btnDownload_Click refuses to send.
            selectWPFArtsShow = cbSelectedProgram.SelectedItem as WPFArtsShow;

            if (selectWPFArtsShow == null)
            {
                return;
            }
            
            Console.WriteLine(DataToStr(selectWPFArtsShow));
        }

        /// <summary>
        /// 将程序组数据转换为字符串格式
        /// ID1|Time1|Temperature1|SHIDU1|TSOne1|TSTwo1|TSThree1,ID2|Time2|Temperature2|SHIDU2|TSOne2|TSTwo2|TSThree2
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public string DataToStr(WPFArtsShow info)
        {
            // Each step, including the last, ends with a comma, so one step gives
            // "1|10|25|60|0|1|0," and an empty step list gives an empty string. Time, temperature
            // and humidity use the invariant culture, so any decimal separator is '.' whatever the
            // user's locale.
            StringBuilder sb = new StringBuilder();

            foreach (WPFArtsProcess item in info.m_WPFArtsProcess)
            {
                sb.Append(item.StepID.ToString());
                sb.Append("|");
                sb.Append(item.Time.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sb.Append("|");
                sb.Append(item.Temperature.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sb.Append("|");
                sb.Append(item.ShiDu.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sb.Append("|");
                sb.Append(item.TSOne.ToString());
                sb.Append("|");
                sb.Append(item.TSTwo.ToString());
                sb.Append("|");
                sb.Append(item.TSThree.ToString());
                sb.Append(",");

            }

            return sb.ToString();
        }


        /// <summary>
        /// 从第三项起：当前温度,当前湿度,当前程序组,当前步骤号,剩余步数,总运行时间,剩余运行时间
        /// </summary>
        protected override void RefreshDatas()
        {

            // Status text for this channel's measure type, fetched fresh on each refresh.
            string showstring = m_MainController.GetHardWareCtrl().GetRS422ShowData(m_HardChannel.MeasureType);

            Console.WriteLine("TemperatureBox:" + m_HardChannel.MeasureType + showstring);
            
            float temp;
            int indexid;


            // A null or empty string leaves every displayed value unchanged.
            if (!string.IsNullOrEmpty(showstring))
            {
                //从第三项起：当前温度,当前湿度,当前程序组,当前步骤号,剩余步数,总运行时间,剩余运行时间
                string[] arrtmp = showstring.Split(',');

                // Index 8 is the highest field read, so shorter strings are ignored as a whole;
                // the first two fields are never used here.
                if (arrtmp.Length < 9)
                {
                    return;
                }

                // A failed TryParse sets temp to 0, so a malformed field shows 0 rather than
                // keeping the previous value.
                float.TryParse(arrtmp[2], out temp);

                m_WPFTemperatureBox.CurrentTemperature = temp;


                float.TryParse(arrtmp[3], out temp);
                m_WPFTemperatureBox.CurrentShidu = temp;

                int.TryParse(arrtmp[4], out indexid);
                // The device reports the group as an ID; an ID with no match in the list shows as
                // an empty name.
                m_WPFTemperatureBox.CurrentGroupName = FindNameFromGroupID(indexid);//程序组是ID

                int.TryParse(arrtmp[5], out indexid);
                m_WPFTemperatureBox.CurrentStepID = indexid;

                // Remaining steps are kept as raw text, without parsing.
                m_WPFTemperatureBox.LeftStepID = arrtmp[6];



                float.TryParse(arrtmp[7], out temp);
                // The field holds hours as a decimal: 1.25 gives 1 hour and (1.25 - 1) * 60 = 15
                // minutes. Rounding to five places trims float noise from the fractional part.
                m_WPFTemperatureBox.TotalRunHourTime = (int)temp;
                m_WPFTemperatureBox.TotalRunMinuteTime = (float)Math.Round((temp - (int)temp) * 60, 5);

                float.TryParse(arrtmp[8], out temp);
                m_WPFTemperatureBox.LeftHourTime = (int)temp; 
                m_WPFTemperatureBox.LeftMinuteTime = (float)Math.Round((temp - (int)temp) * 60, 5);

            }

        }


        private string FindNameFromGroupID(int id)
        {
            string name = "";
            // There is no break, so when IDs repeat the last match wins; no match returns "".
            foreach (WPFArtsShow item in lstWPFArtsShow)
            {
                if (id == item.ID)
                {
                    name = item.ArtsName;
                }
            }
            return name;
        }


        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            if (selectWPFArtsShow == null)
            {
                MessageBox.Show("选定程序组不能为空！");
                return;
            }
            
            this.txbAlarm.Visibility = Visibility.Collapsed;

            // Set before the parameters are filled in and sent.
            IsDownLoad = true;

            m_RS485TemperBoxParam.m_MachineID = (short)tbMachineID.Value;
            m_RS485TemperBoxParam.m_SelectGroupID = selectWPFArtsShow.ID;
            m_RS485TemperBoxParam.m_StrSelectGroupInfo = DataToStr(selectWPFArtsShow);
            // Signal time is always cleared before sending.
            m_RS485TemperBoxParam.m_SignalTime = "";

            m_MainController.ShowTip("正在下传参数，请稍后...", false);
            // The tip stays up for as long as this synchronous call takes.
            m_MainController.GetHardWareCtrl().ChangeChannelInfo(m_HardChannel);
            m_MainController.HideTip();
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // Button states change only when SendStart returns true; on failure the UI is left as
            // it was.
            bool ret = SendStart();
            if(ret)
            {
                IsStart = true;
                btnStart.IsEnabled = false;
                // The timer is started only after a successful start and is stopped in
                // btnStop_Click and Dispose.
                m_Timer.Start();
                btnKeep.IsEnabled = true;
                btnStay.IsEnabled = true;
                btnSkip.IsEnabled = true;
                btnStop.IsEnabled = false;
            }
        }

        /// <summary>
        /// Touches only the download button, unlike SetBtnEnable.
        /// </summary>
        public override void SetDownBtnEnable(bool isenable)
        {
            this.btnDownload.IsEnabled = isenable;
        }

        public override void SetBtnEnable(bool isEnable)
        {
            
            // Download is the inverse of the run buttons, and editing controls follow download, so
            // configuration can't change while run controls are active.
            btnDownload.IsEnabled = !isEnable;
            btnStart.IsEnabled = isEnable;
            btnStop.IsEnabled = isEnable;
            btnStay.IsEnabled = isEnable;
            btnSkip.IsEnabled = isEnable;
            btnKeep.IsEnabled = isEnable;
            
            SetEnable(!isEnable);

        }

        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            bool ret = SendStop();
            if (ret)
            {
                IsStart = false;
                btnStart.IsEnabled = true;
                btnStop.IsEnabled = false;
                btnKeep.Visibility = Visibility.Visible;
                btnCancelKeep.Visibility = Visibility.Collapsed;
                m_Timer.Stop();
            }
        }

        public override bool SendStop()
        {
            // Only forwards to the base implementation.
            return base.SendStop();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            ArtsProcessWindow window = new ArtsProcessWindow();
            // Passing the shared list lets the window edit groups in place; ShowDialog blocks
            // until it closes.
            window.SetParam(lstWPFArtsShow, m_HardChannel.MeasureType);
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
        }

        private void btnStay_Click(object sender, RoutedEventArgs e)
        {
            // Each run button sends its own numeric code through SendStatus (3 here, 5 for keep, 4
            // for skip, 6 for cancel-keep); changing a code changes what SendStatus is asked to
            // send.
            bool ret = SendStatus(3f);
            if (ret)
            {
                // After stay, only Start and Stop remain usable, and Keep replaces Cancel-keep.
                btnKeep.IsEnabled = false;
                btnStay.IsEnabled = false;
                btnSkip.IsEnabled = false;
                btnStart.IsEnabled = true;
                btnStop.IsEnabled = true;
                btnKeep.Visibility = Visibility.Visible;
                btnCancelKeep.Visibility = Visibility.Collapsed;
            }
        }

        private void btnKeep_Click(object sender, RoutedEventArgs e)
        {
            bool ret = SendStatus(5f);
            if (ret)
            {
                // Keep and Cancel-keep share a place in the layout and are swapped by visibility
                // rather than by enabling.
                btnKeep.Visibility = Visibility.Collapsed;
                btnCancelKeep.Visibility = Visibility.Visible;
                btnKeep.IsEnabled = true;
                btnStay.IsEnabled = true;
                btnSkip.IsEnabled = false;
                btnStart.IsEnabled = false; 
                btnStop.IsEnabled = false;
            }
        }

        private void btnSkip_Click(object sender, RoutedEventArgs e)
        {
            bool ret = SendStatus(4f);
            if (ret)
            {
                // Skip leaves the same buttons usable as a fresh start: the run controls on, Start
                // and Stop off.
                btnKeep.IsEnabled = true;
                btnStay.IsEnabled = true;
                btnSkip.IsEnabled = true;
                btnStart.IsEnabled = false;
                btnStop.IsEnabled = false;
            }
        }

        //设置控件是否可以编辑
        private void SetEnable(bool isEnable)
        {
            // Locked during a run through SetBtnEnable, so the machine ID and program can't be
            // changed mid-run.
            this.tbMachineID.IsEnabled = isEnable;
            cbSelectedProgram.IsEnabled = isEnable;
            btnEdit.IsEnabled = isEnable;
        }

        public override void Dispose()
        {
            // The base class is disposed first, then the handler is removed, then a running
            // session is stopped.
            base.Dispose();

            DelEvent();

            // IsStart is cleared only by a successful stop, so a view closed while running still
            // sends a stop.
            if (IsStart)
            {
                m_Timer.Stop();
                SendStop();
            }
        }

        private void btnCancelKeep_Click(object sender, RoutedEventArgs e)
        {
            bool ret = SendStatus(6f);
            if (ret)
            {
                btnKeep.Visibility = Visibility.Visible;
                btnCancelKeep.Visibility = Visibility.Collapsed;
                // Cancelling hold resumes the run, so IsStart stays set and Dispose still stops the
                // timer and sends a stop afterwards.
                IsStart = true;
                // Restores the same button states that skip leaves.
                btnKeep.IsEnabled = true;
                btnStay.IsEnabled = true;
                btnSkip.IsEnabled = true;
                btnStart.IsEnabled = false;
                btnStop.IsEnabled = false;
            }
        }

    }
}
