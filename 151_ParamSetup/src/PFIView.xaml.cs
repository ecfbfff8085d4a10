/*
 * Shows and edits the settings of a PFI unit through the IPFIControl that SetParam takes from the
 * hardware controller. InitUI reads the unit's enabled flag, host and port back into the form, and
 * splits its channel list by card type and measure type into four sub-views. Buttons apply the
 * status, run zero balance or constant-current adjustment, and export each channel's gains to a
 * file. Another button fetches initial voltage and resistance readings, writes them into an
 * existing file, and applies them to matching temperature and NI channels through the hardware
 * controller. SetParam must run before InitUI or any handler, since every one of them uses the
 * stored controllers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.ComponentModel;
using Common;
using ParamSetup;
using Channel;
using System.Collections.Generic;
using Algorithm;
using ObdeVio;

namespace ParamSetup
{
    /// <summary>
    /// PFIView.xaml 的交互逻辑
    /// </summary>
    public partial class PFIView : UserControl, IParamSetup, INotifyPropertyChanged, IChat
    {
        public PFIView()
        {
            InitializeComponent();
        }

        #region IParamSetup 成员
        private IHardWareCtrl m_HardWareCtrl;
        private IMainController m_MainController;
        private IPFIControl m_IPFIControl;

        /// <summary>
        /// Stores both controllers and caches the PFI interface, which every later method reads
        /// without a null check.
        /// </summary>
        public void SetParam(IMainController maincontroller, IHardWareCtrl hardctrl)
        {
            m_MainController = maincontroller;
            m_HardWareCtrl = hardctrl;
            m_IPFIControl = hardctrl.GetPFIControl();
        }

        /// <summary>
        /// Rebuilds the whole view from the unit's current state, so the handlers call it after
        /// each change to show what the unit actually holds.
        /// </summary>
        public void InitUI(bool isLoad)
        {
            string ip = "";
            int port;
            // The host and port are written into the text boxes whether or not the unit reports
            // itself enabled.
            bool isPFI = m_IPFIControl.GetStatus(out ip, out port);
            cbUsePFI.IsChecked = isPFI;
            txtTargetHostIP.Text = ip;
            txtTargetPort.Text = port.ToString();

            List<ChannelInfo28000> lstAllChn = m_IPFIControl.GetGroupChannel().m_lstChn;
            List<ChannelParamList28000> lstAllChanParam = m_IPFIControl.GetChannelParamList().m_lstChn;
            // The outer panel is collapsed only when the unit reports no channels at all.
            spAllView.Visibility = (lstAllChn.Count > 0) ? Visibility.Visible : Visibility.Collapsed;

            List<ChannelInfo28000> lstChn;

            //28144I
            lstChn = lstAllChn.FindAll(F => F.m_nCardType == 1 && F.m_nMeasureType == 0);// 28144I
            // SetParam runs only when the filter found channels, and it receives the full
            // parameter list rather than a filtered one. With no matches the view is collapsed and
            // keeps whatever it was given on an earlier call.
            if (lstChn.Count > 0)
            {
                m_View28144I.SetParam(lstChn, lstAllChanParam, m_IPFIControl);
            }
            m_View28144I.Visibility = (lstChn.Count > 0) ? Visibility.Visible : Visibility.Collapsed;

            //28144V
            lstChn = lstAllChn.FindAll(F => F.m_nCardType == 1 && F.m_nMeasureType == 1);// 28144V
            if (lstChn.Count > 0)
            {
                m_View28144V.SetParam(lstChn, lstAllChanParam, m_IPFIControl);
            }
            m_View28144V.Visibility = (lstChn.Count > 0) ? Visibility.Visible : Visibility.Collapsed;

            // 28314C
            lstChn = lstAllChn.FindAll(F => F.m_nCardType == 0 && F.m_nMeasureType == 2);// 28314C
            if (lstChn.Count > 0)
            {
                m_View28314C.SetParam(lstChn, lstAllChanParam, m_IPFIControl);
            }
            m_View28314C.Visibility = (lstChn.Count > 0) ? Visibility.Visible : Visibility.Collapsed;

            //28314I
            lstChn = lstAllChn.FindAll(F => F.m_nCardType == 0 && F.m_nMeasureType == 3);// 28314I
            if (lstChn.Count > 0)
            {
                m_View28314I.SetParam(lstChn, lstAllChanParam, m_IPFIControl);
            }
            m_View28314I.Visibility = (lstChn.Count > 0) ? Visibility.Visible : Visibility.Collapsed;

        }
        #endregion

        #region IChat 成员

        public void UpdateDataSource(object sender, DataChangedEventArgs args)
        {
        }

        public void RefreshChat()
        {
        }

        public void WaitChatRefresh()
        {
        }

        #endregion

        #region IParamSetup 成员

        /// <summary>
        /// Always reports success, so starting a sample is never blocked by this view.
        /// </summary>
        public bool PrepareSample(Sample_Info sampleinfo)
        {
            SetIsCanModifyParam();
            return true;
        }

        public bool EndSample()
        {
            return true;
        }

        public void StartReCal(List<string> ListRunNumber)
        {
        }

        public void EndReCal(List<string> ListRunNumber)
        {
        }

        public void GetMinContinueDataCount(ref int nBlockSize)
        {
        }

        #endregion

        #region 是否可以更改参数

        private bool _IsCanModifyParam = true;
        private void SetIsCanModifyParam()
        {
        }
        private bool IsCanModifyParam
        {
            get { return _IsCanModifyParam; }
            // The backing field is assigned only when the value changes, and no PropertyChanged
            // event is raised.
            set
            {
                if (_IsCanModifyParam != value)
                {
                    _IsCanModifyParam = value;
                }
            }
        }
        #endregion

        #region IParamSetup 成员

        public System.Windows.Controls.UserControl GetUserControl()
        {
            return this;
        }

        #endregion

        #region IParamSetup 成员

        public void DisposeControl()
        {
            // If any sub-view flags m_NeedFullPulse, the gains are exported before teardown; the
            // result and the message are discarded.
            if (m_View28144I.m_NeedFullPulse || m_View28144V.m_NeedFullPulse ||
                            m_View28314C.m_NeedFullPulse || m_View28314I.m_NeedFullPulse)
            {
                string message;
                FillPluse(out message);
            }
            // All four sub-views are disposed, including those collapsed because no channel
            // matched.
            m_View28144I.Dispose();
            m_View28144V.Dispose();
            m_View28314C.Dispose();
            m_View28314I.Dispose();
        }

        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// The tip stays up through the status write and the reload, and is hidden only after
        /// InitUI returns.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            int nPort;
            if (!int.TryParse(txtTargetPort.Text, out nPort))
            {
                FenbeVel.DHMsgBox.Show(MultiLanguage.GetText(52587), FenbeVel.DHMsgBoxIcon.Information, null, false, 9);// 设置失败
                return;
            }
            m_MainController.ShowTip(MultiLanguage.GetText(52535));
            // A port that is not a number is reported before the tip is shown. The new
            // status is applied first so that InitUI reads back the unit's resulting state.
            m_IPFIControl.SetStatus(cbUsePFI.IsChecked == true, txtTargetHostIP.Text, nPort);
            InitUI(false);
            m_MainController.HideTip();
        }

        /// <summary>
        /// Sampling is stopped first and resumed with ScopSample at the end. In between, the
        /// readings are fetched as one string, parsed, written to the file, applied to channels,
        /// and the view is reloaded.
        /// </summary>
        private void btnInitialVolAndRes_Click(object sender, RoutedEventArgs e)
        {
            m_MainController.StopSample(false);
            m_MainController.ShowTip(MultiLanguage.GetText(52593));// 正在初始化电压和电阻值，请稍候....
            string strKeyValues = "";
            // 正在初始化电压和电阻数值，请稍后...
            m_IPFIControl.GetInitialVolAndRes(out strKeyValues);
            List<Channel_Key_Value> lstKeyValue;
            // When the parsed list is empty, the file and channel steps are skipped, but the view
            // is still reloaded and the same completion message is shown.
            Channel_Key_Value.ConvertXMLToString(strKeyValues, out lstKeyValue);
            if (lstKeyValue.Count > 0)
            {
                List<Channel_Key_Value> lstFeachAnalogChn, lstFreachNIChn;
                WriteInitVolResToFile(lstKeyValue, out lstFeachAnalogChn, out lstFreachNIChn);
                SetInitVolResToChannel(lstFeachAnalogChn, lstFreachNIChn);
            }
            InitUI(false);
            m_MainController.HideTip();
            FenbeVel.DHMsgBox.Show(MultiLanguage.GetText(52586));
            m_MainController.ScopSample();
        }
        /// <summary>
        /// 把初始化电压和电阻的值写入文件
        /// </summary>
        private void WriteInitVolResToFile(List<Channel_Key_Value> lstKeyValue, out List<Channel_Key_Value> lstFeachAnalogChn, out List<Channel_Key_Value> lstFreachNIChn)
        {
            // Both output lists start empty, so when the file step is skipped the caller receives
            // empty lists and applies nothing.
            lstFeachAnalogChn = new List<Channel_Key_Value>();
            lstFreachNIChn = new List<Channel_Key_Value>();
            // 请稍候...
            m_MainController.ShowTip(MultiLanguage.GetText(7185));
            //把所有通道的电压和电阻转化成MeasureTempChanInfo
            List<MSOffice.MeasureTempChanInfo> lstMeasureTempChanInfo = new List<MSOffice.MeasureTempChanInfo>();
            foreach (Channel_Key_Value chanKeyValue in lstKeyValue)
            {
                // The rounding is written back into the caller's Channel_Key_Value objects. The
                // values later sent to channels are therefore the rounded ones, not only those
                // written to the file.
                chanKeyValue.m_fltValue = ExtFun.Round(chanKeyValue.m_fltValue, 2);
                chanKeyValue.m_fltValue2 = ExtFun.Round(chanKeyValue.m_fltValue2, 2);
                MSOffice.MeasureTempChanInfo meatem = new MSOffice.MeasureTempChanInfo();
                meatem.InitPressure = (float)chanKeyValue.m_fltValue;
                meatem.InitResis = (float)chanKeyValue.m_fltValue2;
                string blowUpChannelName = MSOffice.MeasureTempChanInfo.GetBlowUpChannelNameByRepairId(chanKeyValue.m_nChannelID);
                meatem.BlowUpChannelName = blowUpChannelName;
                lstMeasureTempChanInfo.Add(meatem);
            }
            //根据已有的第二套放大器Examples文件更新初始压力和电阻并写入Examples
            string[] files = MSOffice.HeatFlowParamHelper.Get8301Files(MSOffice.HeatFlowParamHelper.SecondAmpExcelFilePath);
            // The step continues only when the helper returns exactly five paths; element 4 is
            // passed as the path and element 1 as the name. Any other result leaves both lists
            // empty.
            if (files != null && files.Length == 5)
            {
                string filePath = files[4];
                string fileName = files[1];
                bool isSuc = MSOffice.HeatFlowParamHelper.RefreshPressResisInfoByBlowUpChannelName(
                    lstMeasureTempChanInfo, filePath, fileName);
                if (isSuc)
                {
                    // 把所有通道分成电压通道和电流通道
                    for (int i = 0; i < lstMeasureTempChanInfo.Count; i++)
                    {
                        MSOffice.MeasureTempChanInfo measure = lstMeasureTempChanInfo[i];
                        string chn = measure.ChannelName;
                        if (!string.IsNullOrEmpty(chn))
                        {
                            Channel_Key_Value chanKeyValue = lstKeyValue[i];
                            // The machine and channel ids taken from the file are what
                            // SetInitVolResToChannel later uses to find the hardware channel.
                            chanKeyValue.m_nMachineID = measure.MachineID;
                            chanKeyValue.m_nMacChnID = measure.ChanID;
                            if (MSOffice.MeasureTempChanInfo.GetIsNIChannel(chn))
                            {
                                lstFreachNIChn.Add(chanKeyValue);
                            }
                            else
                            {
                                lstFeachAnalogChn.Add(chanKeyValue);
                            }
                        }
                    }
                }
            }
            m_MainController.HideTip();
        }

        /// <summary>
        /// 把初始化的压力和电阻更新到模拟通道和NI通道
        /// </summary>
        private void SetInitVolResToChannel(List<Channel_Key_Value> lstFeachAnalogChn, List<Channel_Key_Value> lstFreachNIChn)
        {
            // Returning here also skips the tip and the GetNIAndPFIParam call when nothing was
            // sorted into either list.
            if (lstFeachAnalogChn.Count == 0 && lstFreachNIChn.Count == 0)
            {
                return;
            }
            // 请稍候...
            m_MainController.ShowTip(MultiLanguage.GetText(1331));
            List<HardChannel> lstAllFeachChn;
            if (lstFeachAnalogChn.Count > 0)
            {
                // 获取所有温度通道(包括电压和电流通道)
                lstAllFeachChn = m_MainController.GetOnLineGroupChannelManage().GetChannelBaseChannelStyle(CHANNEL_STYLE.TEMPSTYLE);
                // 根据机箱ID和通道ID，查找各自通道
                foreach (Channel_Key_Value mea in lstFeachAnalogChn)
                {
                    HardChannel hardchn = null;
                    // Linear search where the first match wins; analog channels are matched with
                    // the flag false, NI channels with true.
                    foreach (HardChannel temp in lstAllFeachChn)
                    {
                        if (MSOffice.MeasureTempChanInfo.IsFeachMachineIdChannelId(false, mea.m_nMachineID, mea.m_nMacChnID, temp.m_nMachineID, temp.m_nMacChnID))
                        {
                            hardchn = temp;
                            break;
                        }
                    }
                    if (hardchn != null)
                    {
                        // The first value is sent with id 97 and the second with id 98, each in
                        // its default string form. A reading with no matching temperature channel
                        // is skipped without notice.
                        m_HardWareCtrl.ModifyParam(hardchn, 97, mea.m_fltValue.ToString(), false, true);
                        m_HardWareCtrl.ModifyParam(hardchn, 98, mea.m_fltValue2.ToString(), false, true);
                    }
                }
            }
            if (lstFreachNIChn.Count > 0)
            {
                // 获取所有NI外测量道
                List<HardChannel> lstAllNomChn = m_MainController.GetOnLineGroupChannelManage().GetAllOutDataChannel();
                List<Channel_Key> lstModifyNomChn = new List<Channel_Key>();
                List<HardChannel> lstNomHardChn = new List<HardChannel>();
                // 根据机箱ID和通道ID，查找各自通道
                foreach (Channel_Key_Value mea in lstFreachNIChn)
                {
                    HardChannel hardchn = null;
                    foreach (HardChannel temp in lstAllNomChn)
                    {
                        if (MSOffice.MeasureTempChanInfo.IsFeachMachineIdChannelId(true, mea.m_nMachineID, mea.m_nMacChnID, temp.m_nMachineID, temp.m_nMacChnID))
                        {
                            hardchn = temp;
                            break;
                        }
                    }
                    if (hardchn != null)
                    {
                        // Matched channels whose m_MeasureInfo is not an OutMeasureChnParam are
                        // skipped. Others have their initial values changed in place on the
                        // channel object before the hardware is told.
                        OutMeasureChnParam param = hardchn.m_MeasureInfo as OutMeasureChnParam;
                        if (param != null)
                        {
                            param.m_fltInitalVlt = (float)mea.m_fltValue;
                            param.m_fltInitalResistance = (float)mea.m_fltValue2;
                            lstNomHardChn.Add(hardchn);
                            lstModifyNomChn.Add(mea);
                        }
                    }
                }
                // Both lists grow together, so they always have the same length. The hardware is
                // updated once for the whole batch: first the channel info, then the setup for
                // those keys.
                if (lstModifyNomChn.Count > 0)
                {
                    m_HardWareCtrl.ChangeOutChannelInfo(lstNomHardChn);
                    m_HardWareCtrl.SetupHardWare(lstModifyNomChn);
                }
            }
            // This runs whenever either list was non-empty, even if no hardware channel matched.
            m_HardWareCtrl.GetNIAndPFIParam();
            m_MainController.HideTip();
        }

        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            string strEx;
            // A true result shows the fixed success text; false shows the helper's own error
            // message as the warning.
            if (FillPluse(out strEx))
            {
                FenbeVel.WpfUtil.WinMsgBox(16193, FenbeVel.DHMsgBoxIcon.Information);
                return;
            }
            FenbeVel.WpfUtil.WinMsgBox(strEx, FenbeVel.DHMsgBoxIcon.Warning);
        }

        /// <summary>
        /// 把倍率写入文件
        /// </summary>
        private bool FillPluse(out string errorMessage)
        {
            // With no PFI channels the method returns true and an empty message, so Export reports
            // success without writing anything.
            errorMessage = "";
            List<ChannelInfo28000> pfiChannels = m_IPFIControl.GetGroupChannel().m_lstChn;
            if (pfiChannels.Count == 0)
            {
                return true;
            }
            List<MSOffice.MeasureTempChanInfo> lstMeasureTempChanInfo = new List<MSOffice.MeasureTempChanInfo>();
            // Each channel becomes one record, keyed by the name derived from its channel ID,
            // carrying the gain, PRG and POG values from its parameter block.
            foreach (ChannelInfo28000 tempPFIChann in pfiChannels)
            {
                MSOffice.MeasureTempChanInfo measureChanInfo = new MSOffice.MeasureTempChanInfo();
                measureChanInfo.BlowUpChannelName = MSOffice.MeasureTempChanInfo.GetBlowUpChannelNameByRepairId(tempPFIChann.m_nChnID);
                measureChanInfo.Pluse = tempPFIChann.m_pChannelParam.m_fltGain;
                measureChanInfo.PrefixPlus = tempPFIChann.m_pChannelParam.m_fltPRG;
                measureChanInfo.PostPlus = tempPFIChann.m_pChannelParam.m_fltPOG;
                lstMeasureTempChanInfo.Add(measureChanInfo);
            }

            bool bSuccess = MSOffice.HeatFlowParamHelper.FillPluseByBlowUpChannelName(lstMeasureTempChanInfo, out errorMessage);
            return bSuccess;
        }

        private void cbUsePFI_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking turns the unit off at once without Refresh; a port that is not a number
            // is reported and the view shows the unit's state again.
            int nPort;
            if (!int.TryParse(txtTargetPort.Text, out nPort))
            {
                FenbeVel.DHMsgBox.Show(MultiLanguage.GetText(52587), FenbeVel.DHMsgBoxIcon.Information, null, false, 9);// 设置失败
                InitUI(false);
                return;
            }
            m_IPFIControl.SetStatus(false, txtTargetHostIP.Text, nPort);
            InitUI(false);
        }

        private void btnAdjustZero_Click(object sender, RoutedEventArgs e)
        {
            m_MainController.ShowTip(MultiLanguage.GetText(52594));// 正在零点平衡，请稍后。。。
            int ret;
            // Only a result of 1 counts as success; any other value reports failure. The view is
            // reloaded only on success, and in both branches the tip is hidden before the message
            // box appears.
            m_IPFIControl.PFIAmpBalance(out ret);
            if(ret == 1)
            {
                InitUI(false);
                m_MainController.HideTip();
                FenbeVel.DHMsgBox.Show(MultiLanguage.GetText(52586), FenbeVel.DHMsgBoxIcon.Information, null, false, 9);// 设置成功
            }
            else
            {
                m_MainController.HideTip();
                FenbeVel.DHMsgBox.Show(MultiLanguage.GetText(52587), FenbeVel.DHMsgBoxIcon.Information, null, false, 9);// 设置失败
            }
            
        }
        private void btnStableCurrent_Click(object sender, RoutedEventArgs e)
        {
            m_MainController.ShowTip(MultiLanguage.GetText(52595));// 正在恒流调整，请稍后。。。
            int ret;
            // Follows the zero-balance handler: a result of 1 reloads the view and reports
            // success, and any other value reports failure without a reload.
            m_IPFIControl.PFIConstCurrentRegulate(out ret);
            if (ret == 1)
            {
                InitUI(false);
                m_MainController.HideTip();
                FenbeVel.DHMsgBox.Show(MultiLanguage.GetText(52586), FenbeVel.DHMsgBoxIcon.Information, null, false, 9);// 设置成功
            }
            else
            {
                m_MainController.HideTip();
                FenbeVel.DHMsgBox.Show(MultiLanguage.GetText(52587), FenbeVel.DHMsgBoxIcon.Information, null, false, 9);// 设置失败
            }
        }
    }
}
