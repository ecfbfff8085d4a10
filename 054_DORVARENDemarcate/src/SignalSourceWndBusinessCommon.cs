/*
 * Standard variant of the signal-source wizard logic, translating between the hardware's
 * source-type codes and positions in the type combo box. InitSupportedSignalSource must run first,
 * because it reads the IsDynaticWave flag from the hardware ini file and fills the list. InitForm
 * then sets SelectedIndex from the stored code and loads ports, baud rate and Agilent or
 * multimeter addresses back into the controls. UpdateControlState enables, hides and resets
 * controls for the selected index, and Save dispatches on that index to the base class Save*
 * helpers. Indices and codes differ for DH43019 (index 1, code 2) and Agilent (index 2, code 1).
 */
using System.Windows.Forms;
using ObdeVio;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// 标准版
    /// </summary>
    internal sealed class SignalSourceWndBusinessCommon : SignalSourceWndBusiness
    {
        #region constants


        /// <summary>
        /// These are positions in SupportedSignalTypeCombobox in the order the six-entry list adds
        /// them, not the base class hardware codes.
        /// </summary>
        private const int SOURCE_INDEX_DH43018 = 0;
        private const int SOURCE_INDEX_DH43019 = 1;
        private const int SOURCE_INDEX_ANGLIENT = 2;

        private const int SOURCE_INDEX_OTHER = 3;
        
        private const int SOURCE_INDEX_CHNSIGNAL = 4;
        /// <summary>
        /// 通用型采集仪DH5956等
        /// </summary>
        protected const int SOURCE_INDEX_INSIDE = 5;

        #endregion

        #region us

        /// <summary>
        /// True when the ini value IsDynaticWave is 1. It is set in InitSupportedSignalSource, so
        /// InitForm run before that call sees false.
        /// </summary>
        private bool m_IsDynaticWave;

        #endregion

        #region override methods

        public override void InitSupportedSignalSource()
        {
            var iniFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            // Only a value of exactly 1 switches to the single-entry list.
            m_IsDynaticWave = iniFile.ReadInt("SystemParameter", "IsDynaticWave", 0) == 1;

            // The list is cleared first, so repeated calls do not duplicate entries.
            SupportedSignalTypeCombobox.Items.Clear();

            if (m_IsDynaticWave)
            {
                // One entry at index 0, which UpdateControlState and Save treat as DH43018.
                SupportedSignalTypeCombobox.Items.Add(MultiLanguage.GetText(35754));
            }
            else
            {
                // Six entries whose positions must match the SOURCE_INDEX_* constants 0 to 5.
                SupportedSignalTypeCombobox.Items.Add(MultiLanguage.GetText(35751));
                SupportedSignalTypeCombobox.Items.Add(MultiLanguage.GetText(35752));
                SupportedSignalTypeCombobox.Items.Add(MultiLanguage.GetText(35398));
                SupportedSignalTypeCombobox.Items.Add(MultiLanguage.GetText(35399));
                SupportedSignalTypeCombobox.Items.Add(MultiLanguage.GetText(35741));
                SupportedSignalTypeCombobox.Items.Add(MultiLanguage.GetText(41402));
            }
        }

        /// <summary>
        /// 设置信号设置框UI
        /// </summary>
        public override void InitForm()
        {
            // This is the stored hardware code, not a combo index, and it is also the key used
            // below to read back ports and baud rate.
            int nSourceIndex = DemarcateEnv.Instance.HardWare.GetSignalSourceType();
            // 端口
            int nPortFormat;
            // 波特率
            int nBaundRate;
            if (m_IsDynaticWave)
            {
                // In dynamic-wave mode the hardware is forced to code 0 on every load, whatever
                // was stored, so the form always shows and reads DH43018 settings.
                DemarcateEnv.Instance.HardWare.SelectSinalSouceType(0);
                nSourceIndex = 0;
                SupportedSignalTypeCombobox.SelectedIndex = 0;
            }
            else
            {
                // Translates code to index: for example, stored code 2 (DH43019) selects index 1
                // and code 1 (Agilent) selects index 2. Setting SelectedIndex needs the items
                // added by InitSupportedSignalSource, or it throws.
                switch (nSourceIndex)
                {
                    case DORVAREN_SOURCE_DH43018:
                        this.SupportedSignalTypeCombobox.SelectedIndex = 0;
                        break;
                    case DORVAREN_SOURCE_DH43019:
                        this.SupportedSignalTypeCombobox.SelectedIndex = 1;
                        break;
                    case DORVAREN_SOURCE_ANGLIENT:
                        this.SupportedSignalTypeCombobox.SelectedIndex = 2;
                        break;
                    case 255:
                        this.SupportedSignalTypeCombobox.SelectedIndex = 3;
                        break;
                    case DORVAREN_SOURCE_CHNSIGNAL:
                        this.SupportedSignalTypeCombobox.SelectedIndex = 4;
                        break;
                    case DORVAREN_SOURCE_INSIDE:
                        this.SupportedSignalTypeCombobox.SelectedIndex = 5;
                        break;
                    default:
                        // Any unknown code falls back to the DH43019 entry.
                        this.SupportedSignalTypeCombobox.SelectedIndex = 1;
                        break;
                }
            }

            #region get from source

            var postsConfigList = new System.Collections.Generic.List<int>();
            nPortFormat = 0;
            nBaundRate = 0;

            // Reads the list form for the stored code. The serial branch treats it as zero-based
            // ports, and the last branch uses its first element as the multimeter value.
            DemarcateEnv.Instance.HardWare.GetSignalPortAndBoundRate(nSourceIndex, out postsConfigList, out nBaundRate);
            IsUseMatchChn.Checked = DemarcateEnv.Instance.GetIsUseMatchChn();
            #endregion

            if (SupportedSignalTypeCombobox.SelectedIndex == SOURCE_INDEX_DH43018 || SupportedSignalTypeCombobox.SelectedIndex == SOURCE_INDEX_DH43019)
            {
                // 串口Com#
                string portIndex = string.Format("COM{0}", nPortFormat + 1);

                var choosedportnames = new System.Collections.Generic.List<string>();
                // Ports are stored zero-based, so a stored 2 re-checks the box labelled COM3.
                // Boxes not in the list are left as they are, not unchecked.
                postsConfigList.ForEach(F => { choosedportnames.Add(string.Format("COM{0}", F + 1)); });

                foreach (CheckBox portCheckBox in this.ComPortsCheckBoxList)
                {
                    if (choosedportnames.Contains(portCheckBox.Text))
                    {
                        portCheckBox.Checked = true;
                    }
                }

                BaudRateTextBox.Text = nBaundRate.ToString();

                // 安捷伦设备是否启用
                if (SupportedSignalTypeCombobox.SelectedIndex == SOURCE_INDEX_DH43019)
                {
                    if (DemarcateEnv.Instance.HardWare.IsUseAgilent())
                    {
                        IsAnglientUsedCheckBox.Checked = true;
                        // The Agilent settings sit under their own code, as SaveDH43019 writes
                        // them: the port slot holds the multimeter value and the baud-rate slot
                        // holds the packed Agilent IP.
                        DemarcateEnv.Instance.HardWare.GetSignalPortAndBoundRate(DORVAREN_SOURCE_ANGLIENT, out nPortFormat, out nBaundRate);
                        // The uint cast undoes the int wrap from saving: -939415360 becomes
                        // 3355551936, which displays as 192.168.1.200.
                        AnglientIpAddressTextBox.Text = TransIPAddress((uint)nBaundRate);

                        IsMuteUsedCheckBox.Checked = DemarcateEnv.Instance.HardWare.IsUseMultimeter();

                        if (IsMuteUsedCheckBox.Checked)
                        {
                            portIndex = string.Format("COM{0}", nPortFormat + 1);
                            // Both multimeter controls are filled from the same number, read once
                            // as a zero-based COM port and once as a packed IP. Only the one
                            // matching IsMultimeterLAN is read back on save.
                            MutePortCombobox.Text = portIndex;

                            MutePortTextBox.Text = TransIPAddress((uint)nPortFormat);
                        }
                    }
                    else
                    {
                        // 未启用安捷伦
                        IsAnglientUsedCheckBox.Checked = false;
                    }
                }
                else
                {
                    IsAnglientUsedCheckBox.Checked = false;
                    IsMuteUsedCheckBox.Checked = false;
                }
            }
            else if(SupportedSignalTypeCombobox.SelectedIndex == SOURCE_INDEX_OTHER)
            {
                AnglientIpAddressTextBox.Text = string.Empty;
                IsMuteUsedCheckBox.Checked = false;
            }
            else if(SupportedSignalTypeCombobox.SelectedIndex == SOURCE_INDEX_CHNSIGNAL)
            {
                AnglientIpAddressTextBox.Text = string.Empty;
                IsMuteUsedCheckBox.Checked = false;
            }
            else
            {
                // Reached for index 2 (Agilent) and 5 (inside), where the baud-rate value is shown
                // as the Agilent IP.
                AnglientIpAddressTextBox.Text = TransIPAddress((uint)nBaundRate);
                IsMuteUsedCheckBox.Checked = DemarcateEnv.Instance.HardWare.IsUseMultimeter();
                if (IsMuteUsedCheckBox.Checked)
                {
                    // When the multimeter is on, postsConfigList must hold at least one element or
                    // this indexing throws.
                    var portIndex = string.Format("COM{0}", postsConfigList[0] + 1);
                    MutePortCombobox.Text = portIndex;

                    MutePortTextBox.Text = TransIPAddress((uint)postsConfigList[0]);
                }
            }

            // Runs last, after every Checked value has been set, because it derives enabled and
            // visible states from them.
            UpdateControlState();
        }

        /// <summary>
        /// 更新UI显示状态
        /// </summary>
        public override void UpdateControlState()
        {
            // 不使用安捷伦
            if (SupportedSignalTypeCombobox.SelectedIndex == SOURCE_INDEX_DH43018)
            {
                #region DH43018
                // DH43018 never uses Agilent, so the box is cleared and hidden. Only this type
                // shows the channel-matching option.
                IsAnglientUsedCheckBox.Checked = false;
                IsAnglientUsedCheckBox.Visible = false;
                IsUseMatchChn.Visible = true;

                SetPortCheckBoxList(true);
                BaudRateTextBox.Enabled = true;

                MutePortCombobox.Enabled = false;
                MutePortTextBox.Enabled = false;
                IsAnglientUsedCheckBox.Enabled = false;
                AnglientIpAddressTextBox.Enabled = false;
                #endregion
            }
            else if(SupportedSignalTypeCombobox.SelectedIndex == SOURCE_INDEX_DH43019)
            {
                #region DH43019
                // Every other type hides and clears channel matching, so Save stores false for it.
                IsUseMatchChn.Visible = false;
                IsUseMatchChn.Checked = false;
                IsAnglientUsedCheckBox.Visible = true;

                SetPortCheckBoxList(true);
                BaudRateTextBox.Enabled = true;

                if (IsAnglientUsedCheckBox.Checked)
                {
                    AnglientIpAddressTextBox.Enabled = true;
                    IsMuteUsedCheckBox.Enabled = true;

                    // The multimeter port fields follow the multimeter box only while Agilent is
                    // on.
                    if (IsMuteUsedCheckBox.Enabled && IsMuteUsedCheckBox.Checked)
                    {
                        MutePortCombobox.Enabled = true;
                        MutePortTextBox.Enabled = true;
                    }
                    else
                    {
                        MutePortCombobox.Enabled = false;
                        MutePortTextBox.Enabled = false;
                    }
                }
                else
                {
                    AnglientIpAddressTextBox.Enabled = false;
                    IsMuteUsedCheckBox.Enabled = false;

                    // 重设
                    IsMuteUsedCheckBox.Checked = false;
                    MutePortCombobox.Enabled = false;
                    MutePortTextBox.Enabled = false;
                }
                #endregion
            }
            else if (SupportedSignalTypeCombobox.SelectedIndex == SOURCE_INDEX_ANGLIENT)
            {
                #region 安捷伦
                IsUseMatchChn.Visible = false; 
                IsUseMatchChn.Checked = false;
                IsAnglientUsedCheckBox.Visible = false;
                // Agilent-only mode forces the hidden Agilent box checked, and serial ports and
                // baud rate are locked.
                IsAnglientUsedCheckBox.Checked = true;
                IsUseMatchChn.Visible = false;
                IsUseMatchChn.Checked = false;

                AnglientIpAddressTextBox.Enabled = true;
                IsMuteUsedCheckBox.Enabled = true;

                SetPortCheckBoxList(false);
                BaudRateTextBox.Enabled = false;

                // Here the multimeter port controls follow the multimeter box directly.
                MutePortCombobox.Enabled = IsMuteUsedCheckBox.Checked;
                MutePortTextBox.Enabled = IsMuteUsedCheckBox.Checked;
                #endregion
            }
            else
            {
                #region 其它
                // The remaining indices (other, channel signal, inside) have no settings, so
                // everything is disabled and the boxes are cleared.
                IsAnglientUsedCheckBox.Visible = false;
                IsAnglientUsedCheckBox.Checked = false;
                IsUseMatchChn.Visible = false;
                IsUseMatchChn.Checked = false;

                SetPortCheckBoxList(false);
                BaudRateTextBox.Enabled = false;
                AnglientIpAddressTextBox.Enabled = false;
                IsMuteUsedCheckBox.Enabled = false;

                IsMuteUsedCheckBox.Checked = false;
                MutePortCombobox.Enabled = false;
                MutePortTextBox.Enabled = false;
                #endregion
            }
        }

        public override bool Save()
        {
            // Channel matching is stored before the type-specific checks, so it is kept even when
            // Save returns false.
            DemarcateEnv.Instance.SetIsUseMatchChn(IsUseMatchChn.Checked);
            bool resultstatus;
            switch (SupportedSignalTypeCombobox.SelectedIndex)
            {
                case SOURCE_INDEX_DH43018:
                    #region 43018
                    resultstatus = SaveDH43018();
                    #endregion
                    break;
                case SOURCE_INDEX_DH43019:
                    #region 43019
                    resultstatus = SaveDH43019();

                    #endregion
                    break;
                // Index 2 is the Agilent entry.
                case 2:
                    #region anglient

                    resultstatus = SaveAgilent();
                    #endregion
                    break;

                // These cases use base hardware codes 4 and 5, which equal combo indices 4 and 5.
                // Index 3 and any other value fall to the default and store code 255.
                case DORVAREN_SOURCE_CHNSIGNAL:
                    #region 通道信号采集仪
                    resultstatus = SaveChnSignal();

                    #endregion
                    break;

                case DORVAREN_SOURCE_INSIDE:
                    #region 内部通用型板卡DH5956多通道

                    resultstatus = SaveInside();

                    #endregion
                    break;
                default:
                    #region other

                    resultstatus = SaveUnkown();


                    #endregion
                    break;
            }
            return resultstatus;
        }

        #endregion
    }
}
