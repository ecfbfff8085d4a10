/*
 * Checks the signal-source settings entered in a WinForms calibration wizard and passes them to
 * DemarcateEnv.Instance.HardWare. The abstract base holds the shared controls as plain settable
 * properties, and these must be assigned before any method reads them. The lazy Instance property
 * picks a concrete subclass once, based on DemarcateEnv.DemarcateVersion. Subclasses fill the type
 * list, load the form and toggle controls, then call the protected Save* helpers. Each helper runs
 * its checks before any hardware call, so a false return writes nothing to the hardware. Serial
 * ports are stored as zero-based numbers and IPv4 addresses as packed integers, through the two
 * TransIPAddress overloads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObdeVio;
using DH;

namespace DORVAREN.Demarcate
{
    /// <summary>
    ///   测试向导信号设置窗口类
    /// </summary>
    internal abstract class SignalSourceWndBusiness
    {
        #region static members

        /// <summary>
        /// Cached result of Instance. It is set on first access and then returned unchanged, so a
        /// later change of DemarcateVersion does not swap the subclass.
        /// </summary>
        private static SignalSourceWndBusiness _instance;

        #endregion

        #region comply with the  old

        /// <summary>
        ///  DH43018                    
        /// </summary>
        protected const int DORVAREN_SOURCE_DH43018 = 0;

        /// <summary>
        ///    DH43019      
        /// </summary>
        protected const int DORVAREN_SOURCE_DH43019 = 2;

        /// <summary>
        /// 安捷伦
        /// </summary>
        protected const int DORVAREN_SOURCE_ANGLIENT = 1;

        /// <summary>
        /// 其它
        /// </summary>
        protected const int DORVAREN_SOURCE_OTHER = 255;

        /// <summary>
        /// 通道信号采集仪
        /// </summary>
        protected const int DORVAREN_SOURCE_CHNSIGNAL = 4;

        /// <summary>
        /// 通用型DH5956等
        /// </summary>
        protected const int DORVAREN_SOURCE_INSIDE = 5;

        #endregion

        #region abstract methods

        /// <summary>
        /// 支持的信号类型
        /// </summary>
        public abstract void InitSupportedSignalSource();

        /// <summary>
        /// 添加类型到combobox添加
        /// </summary>
        public abstract void InitForm();

        /// <summary>
        /// 更新控件UI
        /// </summary>
        public abstract void UpdateControlState();

        /// <summary>
        /// 保存
        /// </summary>
        public abstract bool Save();

        #endregion

        #region 公共控件

        #region 多家标定向导

        /// <summary>
        /// 信号类型组合框
        /// </summary>
        public ComboBox SupportedSignalTypeCombobox { get; set; }

        /// <summary>
        /// 是否启用安捷伦数据采集仪
        /// </summary>
        public CheckBox IsAnglientUsedCheckBox { get; set; }

        /// <summary>
        /// 波特率文本输入框
        /// </summary>
        public TextBox BaudRateTextBox { get; set; }

        /// <summary>
        /// 安捷伦IP地址文本输入框
        /// </summary>
        public TextBox AnglientIpAddressTextBox { get; set; }

        /// <summary>
        /// 是否启用数字表通讯
        /// </summary>
        public CheckBox IsMuteUsedCheckBox { get; set; }

        /// <summary>
        /// 数字表端口组合框
        /// </summary>
        public ComboBox MutePortCombobox { get; set; }

        /// <summary>
        /// 数字表端口输入框
        /// </summary>
        public TextBox MutePortTextBox { get; set; }

        /// <summary>
        /// 端口复选框列表
        /// </summary>
        public List<CheckBox> ComPortsCheckBoxList { get; set; }

        /// <summary>
        /// 是否启用匹配通道功能
        /// </summary>
        public CheckBox IsUseMatchChn { get; set; }

        #endregion

        #endregion

        /// <summary>
        /// 实例
        /// </summary>
        public static SignalSourceWndBusiness Instance
        {
            get
            {
                if (_instance != null)
                {
                    return _instance;
                }

                // The version is read only when no instance exists yet. LorreRex gets its own
                // subclass and every other version gets the standard one.
                if(DemarcateEnv.DemarcateVersion == DemarcateVersion.LorreRex)
                {
                    _instance = new SignalSourceWndBusinessLorreRex();
                }
                else
                {
                    _instance = new SignalSourceWndBusinessCommon();
                }
                return _instance;
            }
        }

        #region utility methods

        /// <summary>
        ///    IP地址转换为数值
        /// </summary>
        protected long TransIPAddress(string strIPAddress)
        {
            // Packs an IPv4 string into a non-negative number, or returns -1 after showing a
            // localized message. Callers treat -1 as "abort, message already shown".
            try
            {
                // 网络地址到短值的转换 
                System.Net.IPAddress ipaddress;
                // The TryParse result is not checked. On a failed parse ipaddress stays null, the
                // next member access throws, and the catch below turns that into the message and
                // -1.
                System.Net.IPAddress.TryParse(strIPAddress, out ipaddress);
                byte[] shortdigits = new byte[8];
                ipaddress.GetAddressBytes();
                Buffer.BlockCopy(ipaddress.GetAddressBytes(), 0, shortdigits, 0, 4);
                return BitConverter.ToInt64(shortdigits, 0);
            }
            catch (Exception)
            {
                // Any exception lands here, including the null address from an unparsable string.
                MessageBox.Show(MultiLanguage.GetText(35440),
                    MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return -1;
            }
        }

        /// <summary>
        /// Reverses the string overload. Values below 1 give an empty string; otherwise
        /// IPAddress(long) treats the lowest-order byte as the first octet, so 167880896 turns back
        /// into 192.168.1.10.
        /// </summary>
        protected string TransIPAddress(long iPAddress)
        {
            if (iPAddress < 1)
            {
                return string.Empty;
            }
            else
            {
                System.Net.IPAddress ipaddress = new System.Net.IPAddress(iPAddress);
                return ipaddress.ToString();
            }
        }

        /// <summary>
        /// Collects the checked port boxes, then requires at least one port and a numeric baud
        /// rate. It then clears the multimeter flag, selects source code 0 and stores ports and
        /// baud rate under that code. Every failed check returns false after its message and before
        /// any hardware call.
        /// </summary>
        protected bool SaveDH43018()
        {
            // 获取复选框中选中的所对应的串口
            List<string> lstStrPorts = new List<string>();

            foreach (CheckBox checkBoxItem in ComPortsCheckBoxList)
            {
                if (checkBoxItem.Checked)
                {
                    lstStrPorts.Add(checkBoxItem.Text);
                }
            }

            if (lstStrPorts.Count == 0)
            {
                MessageBox.Show(MultiLanguage.GetText(35441),
                    MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            // 检查波特率是否为空
            if (BaudRateTextBox.Text.Trim().Length < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35442),
                    MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // 检查波特率是否为数值
            int nBaudRate = 0;

            if (!int.TryParse(BaudRateTextBox.Text.Trim(), out nBaudRate))
            {
                MessageBox.Show(MultiLanguage.GetText(35443), MultiLanguage.GetText(35348),
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            List<int> lstPort = new List<int>();

            // Port texts are read as COMn: the part after the three-character prefix is converted
            // and decremented, so COM3 is stored as 2. The subclass's InitForm adds 1 back when it
            // re-checks boxes.
            lstStrPorts.ForEach(F => { lstPort.Add(F.Substring(3).ToInt32(0) - 1); });

            DemarcateEnv.Instance.HardWare.SetUseMultimeter(false);
            DemarcateEnv.Instance.HardWare.SelectSinalSouceType(DORVAREN_SOURCE_DH43018);
            DemarcateEnv.Instance.HardWare.SetSignalPortAndBoundRate(DORVAREN_SOURCE_DH43018, lstPort, nBaudRate);
            return true;
        }

        /// <summary>
        /// Same port and baud-rate checks as SaveDH43018, plus an optional Agilent unit with an
        /// optional multimeter. All checks, including the Agilent and multimeter ones, finish
        /// before the first hardware call.
        /// </summary>
        protected bool SaveDH43019()
        {
            // 获取复选框中选中的所对应的串口
            List<string> lstStrPorts = new List<string>();

            foreach (CheckBox checkBoxItem in ComPortsCheckBoxList)
            {
                if (checkBoxItem.Checked)
                {
                    lstStrPorts.Add(checkBoxItem.Text);
                }
            }

            if (lstStrPorts.Count == 0)
            {
                MessageBox.Show(MultiLanguage.GetText(35441),
                    MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // 波特率
            if (BaudRateTextBox.Text.Trim().Length < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35442),
                    MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            int nBaudRate = 0;

            if (!int.TryParse(BaudRateTextBox.Text.Trim(), out nBaudRate))
            {
                MessageBox.Show(MultiLanguage.GetText(35443),
                    MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // With Agilent checked, its IP is required, and so is a multimeter port if the
            // multimeter is used. The Agilent settings are stored under the Agilent code:
            // multimeter value in the port slot, packed Agilent IP in the baud-rate slot.
            if (IsAnglientUsedCheckBox.Checked)
            {
                if (AnglientIpAddressTextBox.Text.Trim().Length < 1)
                {
                    MessageBox.Show(MultiLanguage.GetText(35444),
                        MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                // 获取数字表通讯端口可以有COM和以太网两种方式连接

                long lngAgilent = TransIPAddress(AnglientIpAddressTextBox.Text.Trim());
                if (lngAgilent < 0)
                {
                    return false;
                }
                int nAgilent = (int)lngAgilent;
                // Stays -1 when the multimeter is not used, and is passed on as the port in that
                // case.
                int nMute = -1;

                if (IsMuteUsedCheckBox.Checked)
                {
                    // IsMultimeterLAN decides whether the multimeter is reached by IP (text box)
                    // or by serial port (combo box). The same int slot carries either a packed IP
                    // or a zero-based COM number.
                    if (DemarcateEnv.IsMultimeterLAN)
                    {
                        if (string.IsNullOrEmpty(MutePortTextBox.Text))
                        {
                            MessageBox.Show(MultiLanguage.GetText(35447), MultiLanguage.GetText(35348),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                        long lngMute = TransIPAddress(MutePortTextBox.Text.Trim());
                        if (lngMute < 0)
                        {
                            return false;
                        }
                        nMute = (int)lngMute;
                    }
                    else
                    {
                        if (MutePortCombobox.SelectedIndex < 0)
                        {
                            MessageBox.Show(MultiLanguage.GetText(35445),
                                MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }

                        string strMute = MutePortCombobox.Items[MutePortCombobox.SelectedIndex].ToString();
                        // The multimeter's serial port must not be one of the ports already
                        // checked for the signal source.
                        if (lstStrPorts.Contains(strMute))
                        {
                            MessageBox.Show(MultiLanguage.GetText(35446),
                                MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }

                        // Same COMn parsing as the signal ports, so COM5 becomes 4.
                        nMute = strMute.Substring(3).ToInt32(0) - 1;
                    }
                }

                if (IsMuteUsedCheckBox.Checked)
                {
                    DemarcateEnv.Instance.HardWare.SetUseMultimeter(true);
                }
                else
                {
                    DemarcateEnv.Instance.HardWare.SetUseMultimeter(false);
                }
                // The Agilent flag and its settings are written before the DH43019 source type is
                // selected below.
                DemarcateEnv.Instance.HardWare.SetUseAgilentStatus(true);

                DemarcateEnv.Instance.HardWare.SetSignalPortAndBoundRate(DORVAREN_SOURCE_ANGLIENT, nMute, nAgilent);
            }
            else
            {
                // Without Agilent both flags are cleared, so the multimeter cannot stay on for
                // this type.
                DemarcateEnv.Instance.HardWare.SetUseAgilentStatus(false);
                DemarcateEnv.Instance.HardWare.SetUseMultimeter(false);
            }

            List<int> lstPort = new List<int>();

            lstStrPorts.ForEach(F => { lstPort.Add(F.Substring(3).ToInt32(0) - 1); });

            // DH43019 (code 2) is selected whether or not Agilent is attached, and the Agilent
            // settings written above stay stored under their own code.
            DemarcateEnv.Instance.HardWare.SelectSinalSouceType(DORVAREN_SOURCE_DH43019);
            DemarcateEnv.Instance.HardWare.SetSignalPortAndBoundRate(DORVAREN_SOURCE_DH43019, lstPort, nBaudRate);
            return true;
        }

        /// <summary>
        /// Stand-alone Agilent source. It requires an IP and, if enabled, a multimeter port, then
        /// selects code 1. The multimeter value and the packed IP go into the port and baud-rate
        /// slots, as in the Agilent branch of SaveDH43019, but the multimeter port is not compared
        /// with the port boxes.
        /// </summary>
        protected bool SaveAgilent()
        {
            if (AnglientIpAddressTextBox.Text.Trim().Length < 1)
            {
                MessageBox.Show(MultiLanguage.GetText(35444),
                    MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                AnglientIpAddressTextBox.Focus();
                return false;
            }

            long lngIPAddress = TransIPAddress(AnglientIpAddressTextBox.Text.Trim());

            if (lngIPAddress < 1)
            {
                return false;
            }
            bool muteUsed = IsMuteUsedCheckBox.Checked;
            int nMutePort = -1;

            if (muteUsed)
            {
                if (DemarcateEnv.IsMultimeterLAN)
                {
                    if (string.IsNullOrEmpty(MutePortTextBox.Text))
                    {
                        MessageBox.Show(MultiLanguage.GetText(35447),
                            MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }

                    long lngMute = this.TransIPAddress(MutePortTextBox.Text.Trim());
                    if (lngMute < 0)
                    {
                        return false;
                    }
                    nMutePort = (int) lngMute;
                }
                else
                {
                    if (MutePortCombobox.SelectedIndex < 0)
                    {
                        MessageBox.Show(MultiLanguage.GetText(35447),
                            MultiLanguage.GetText(35348), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }

                    string strMute = MutePortCombobox.Items[MutePortCombobox.SelectedIndex].ToString();
                    nMutePort = strMute.Substring(3).ToInt32(0) - 1;
                }

            }

            // muteUsed is written as it stands, so an unchecked box clears the multimeter flag;
            // nMutePort is then -1.
            DemarcateEnv.Instance.HardWare.SetUseMultimeter(muteUsed);
            DemarcateEnv.Instance.HardWare.SelectSinalSouceType(DORVAREN_SOURCE_ANGLIENT);
            DemarcateEnv.Instance.HardWare.SetSignalPortAndBoundRate(DORVAREN_SOURCE_ANGLIENT, nMutePort,
                (int)lngIPAddress);

            return true;
        }

        /// <summary>
        /// 得到通道信号采集仪
        /// </summary>
        protected bool SaveChnSignal()
        {
            // Nothing to check here: the multimeter is switched off, source code 4 is selected,
            // and no ports or baud rate are written.
            DemarcateEnv.Instance.HardWare.SetUseMultimeter(false);
            DemarcateEnv.Instance.HardWare.SelectSinalSouceType(DORVAREN_SOURCE_CHNSIGNAL);
            return true;
        }

        /// <summary>
        /// 保存内部通用采集仪
        /// </summary>
        protected bool SaveInside()
        {
            // Like SaveChnSignal, but selects source code 5.
            DemarcateEnv.Instance.HardWare.SetUseMultimeter(false);
            DemarcateEnv.Instance.HardWare.SelectSinalSouceType(DORVAREN_SOURCE_INSIDE);
            return true;
        }

        protected bool SaveUnkown()
        {
            // Selects code 255. The standard subclass reaches this from the default branch of its
            // Save, including combo index 3.
            DemarcateEnv.Instance.HardWare.SetUseMultimeter(false);
            DemarcateEnv.Instance.HardWare.SelectSinalSouceType(DORVAREN_SOURCE_OTHER);
            return true;
        }

        #endregion

        #region utility methods

        /// <summary>
        /// Enables or disables all signal port boxes together without changing which ones are
        /// checked. UpdateControlState locks them for source types that use no serial ports.
        /// </summary>
        public void SetPortCheckBoxList(bool isEnabled)
        {
            foreach (CheckBox portCheckBox in ComPortsCheckBoxList)
            {
                portCheckBox.Enabled = isEnabled;
            }
        }

        #endregion
    }
}
