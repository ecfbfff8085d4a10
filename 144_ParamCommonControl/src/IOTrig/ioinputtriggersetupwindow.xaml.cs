/*
 * Modal dialog for choosing which IO input signal fires a start-storage or stop-storage trigger,
 * and whether it fires on high or low level. The caller must call SetSearchInstrument, set IsStart
 * and then call InitParam before showing it. InitParam collects the non-output IO signals and
 * wraps each one in an IOTriggerCondition, pre-checked when the relevant storage list already
 * holds a matching condition. It hides signals taken by other conditions and lists the rest as
 * checkboxes. Each click clears every other item, and the level combo stamps its type on the
 * checked one. After OK, SetChannelTrigger copies that choice into the caller's condition object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using FenbeVel;
using ObdeVio;
using Channel;
namespace ParamCommonControl.IOTrig
{
    /// <summary>
    /// IOInputTriggerSetupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class IOInputTriggerSetupWindow : DHWindow
    {
        private GroupChannelManage m_GroupChannelManage = null;
        private Algorithm.AnalysisTime m_analysis = null;

        /// <summary>
        /// IO输入的设置
        /// </summary>
        private IOInputTrig m_IOInputTrig;
        /// <summary>
        /// 所有可以触发的IO输入信号(没有过滤的)
        /// </summary>
        private List<Algorithm.IOBaseSignal> m_lstIOSignal = new List<Algorithm.IOBaseSignal>();
        /// <summary>
        /// 单个电平触发
        /// </summary>
        private Channel.IOInputTrigCondition m_ioInputTrigCondition;

        /// <summary>
        /// 是否为开始存储
        /// </summary>
        public bool IsStart { set; get; }

        /// <summary>
        /// 备份数据
        /// </summary>
        private Channel.IOInputTrigCondition m_backUplevelTrigCondition = null;

        /// <summary>
        /// 所有触发事件
        /// </summary>
        private List<IOTriggerCondition> m_lstTriggerCondition = null;

        private string ALL = ObdeVio.MultiLanguage.GetText((int)enText.eD4IOTrigger_IOoutput_All);

        public IOInputTriggerSetupWindow()
        {
            // Starts empty; FillListTriggerCondition refills it, and InitListBySignal then
            // replaces it with the filtered list.
            m_lstTriggerCondition = new List<IOTriggerCondition>();
            InitializeComponent();
            SetDisplay();
            this.DataContext = this;
        }

        private void SetDisplay()
        {
            Title = ObdeVio.MultiLanguage.GetText((int)enText.eDM_DHM_IDC_BTN_OUTPUT_SETUP);
            btnOk.Content = ObdeVio.MultiLanguage.GetText((int)enText.eDM_DHM_IDC_BTN_LIMIT_OK);
        }
        /// <summary>
        /// 设置搜索触发的通道、触发电平值
        /// </summary>
        public void SetSearchInstrument(Channel.GroupChannelManage manage, Algorithm.AnalysisTime _analysis, Channel.IOInputTrigCondition level, IOInputTrig _IOInputTrig)
        {
            m_analysis = _analysis;
            m_GroupChannelManage = manage;
            m_IOInputTrig = _IOInputTrig;
            m_ioInputTrigCondition = level;
            // The clone is a snapshot, but m_ioInputTrigCondition itself stays the caller's
            // object, so the writes made to it in SetChannelTrigger reach the caller.
            m_backUplevelTrigCondition = m_ioInputTrigCondition.Clone();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Closing with true is what makes the caller run SetChannelTrigger; this handler
            // itself changes no settings.
            this.DialogResult = true;
            this.Close();
        }

        #region  初始化界面的值
        /// <summary>
        /// 参数初始化
        /// </summary>
        public void InitParam()
        {
            // Detached while the initial level is written to the combo, so that change does not
            // run SetTriggerType before the list items are built; it is attached again afterwards.
            cmbTrigOut.SelectionChanged -= new SelectionChangedEventHandler(cmbTrigOut_SelectionChanged);
            SetCmbTrigOut(m_ioInputTrigCondition);
            GetSignals();
            cmbTrigOut.SelectionChanged += new SelectionChangedEventHandler(cmbTrigOut_SelectionChanged);
        }

        /// <summary>
        /// 设置ComBoxTrigOut
        /// </summary>
        /// <param name="trigCondition"></param>
        private void SetCmbTrigOut(Channel.IOInputTrigCondition trigCondition)
        {
            if (trigCondition == null)
            {
                // With no condition, the first combo item is selected.
                cmbTrigOut.SelectedIndex = 0;
                return;
            }
            // Any type other than high level, including unknown values, is shown as low level.
            if (trigCondition.m_TrigType == (int)enIOInputTrigType.eIOInputTrigType_HighLevel)
            {
                cmbTrigOut.Text = ObdeVio.MultiLanguage.GetText((int)enText.eD_IO_HighLevel);
            }
            else
            {
                cmbTrigOut.Text = ObdeVio.MultiLanguage.GetText((int)enText.eD_IO_LowLevel);
            }
        }

        private void cmbTrigOut_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = cmbTrigOut.SelectedItem as ComboBoxItem;
            // With no selection, or a selection that is not a ComboBoxItem, the level is left
            // unchanged.
            if (item == null)
                return;
            // The item's displayed text is passed on, so SetTriggerType must compare it against
            // the same localized strings used here.
            SetTriggerType(item.Content.ToString());
        }

        /// <summary>
        /// 获取信号
        /// </summary>
        private void GetSignals()
        {
            // Order matters: m_lstIOSignal and m_lstTriggerCondition must both be filled before
            // InitListBySignal joins them.
            GetAllIOInputSignal();

            FillListTriggerCondition();

            InitListBySignal();

        }

        /// <summary>
        /// 获取所有IO的信号
        /// </summary>
        private void GetAllIOInputSignal()
        {
            // Collects every signal on each IO hardware channel and keeps the inputs, those whose
            // IsOutSignal is false.
            List<HardChannel> lstChannl = m_GroupChannelManage.GetIOChannel();
            //获取所有的信号
            for (int i = 0; i < lstChannl.Count; i++)
            {
                HardChannel channel = lstChannl[i];
                List<Algorithm.Signal> lstSignal = m_analysis.GetSignalsBaseHardChannel(channel);
                for (int j = 0; j < lstSignal.Count; j++)
                {
                    Algorithm.IOBaseSignal ioSignal = lstSignal[j] as Algorithm.IOBaseSignal;
                    if (!ioSignal.IsOutSignal())
                    {
                        m_lstIOSignal.Add(ioSignal);
                    }
                }
            }
        }

        /// <summary>
        /// 填充
        /// </summary>
        private void FillListTriggerCondition()
        {
            m_lstTriggerCondition.Clear();

            List<Channel.IOInputTrigCondition> lstTrigCondition = new List<IOInputTrigCondition>();
            // IsStart picks which storage list is searched: the start-store IO input triggers or
            // the stop-store input triggers.
            if (IsStart)
            {
                lstTrigCondition = m_GroupChannelManage.m_SoftSampleParam.m_StartStoreParam.m_IOInputSignalTrig;
            }
            else
            {
                lstTrigCondition = m_GroupChannelManage.m_SoftSampleParam.m_StopStoreParam.m_InputTrigSignal;
            }

            List<HardChannel> lstChannl = m_GroupChannelManage.GetIOChannel();
            //获取所有的信号
            for (int i = 0; i < lstChannl.Count; i++)
            {
                HardChannel channel = lstChannl[i];
                List<Algorithm.Signal> lstSignal = m_analysis.GetSignalsBaseHardChannel(channel);
                // Channels with no signal list are skipped.
                if (lstSignal == null)
                {
                    continue;
                }
                for (int j = 0; j < lstSignal.Count; j++)
                {
                    Algorithm.IOBaseSignal ioSignal = lstSignal[j] as Algorithm.IOBaseSignal;
                    if (!ioSignal.IsOutSignal())
                    {
                        IOTriggerCondition trigCondition = new IOTriggerCondition();
                        trigCondition.m_Signal = ioSignal;

                        Channel.IOInputTrigCondition io = new IOInputTrigCondition();
                        // Matches by channel key and data index; io is overwritten with the first
                        // match, or null.
                        bool Isexist = IsHaveAnIOInputTrigConditionOfSignal(lstTrigCondition, ioSignal, ref io);
                        if (Isexist && io != null)
                        {
                            // A fresh copy of the stored match, so edits made in the dialog never
                            // write into the storage list's own entries.
                            IOInputTrigCondition ioTrigCondition = new IOInputTrigCondition();
                            ResetTriggerType(ref ioTrigCondition, io);
                            trigCondition.m_IOInputTrigCondition = ioTrigCondition;
                        }
                        // Signals with an existing condition start checked; the others start
                        // unchecked and hold no condition.
                        trigCondition.IsCheck = Isexist;
                        m_lstTriggerCondition.Add(trigCondition); ;
                    }

                }
            }
        }

        /// <summary>
        /// 根据设置信号来初始化列表
        /// </summary>
        private void InitListBySignal()
        {
            //清零
            listItem.Items.Clear();

            // With no input signals or no wrapped items, the list stays empty.
            if (m_lstIOSignal == null || m_lstIOSignal.Count == 0
                || m_lstTriggerCondition == null || m_lstTriggerCondition.Count == 0)
            {
                return;
            }

            // Keeps only the wrapped items whose signal equals one collected by
            // GetAllIOInputSignal.
            List<IOTriggerCondition> lstIOTrigCondition = (from s in m_lstTriggerCondition
                                                           join t in m_lstIOSignal on s.m_Signal equals t
                                                           select s).ToList();

            if (lstIOTrigCondition == null || lstIOTrigCondition.Count == 0)
            {
                return;
            }
 
            List<IOTriggerCondition> lstDel = new List<IOTriggerCondition>();  //删除数组
            List<IOInputTrigCondition> lstIOInputTrigCondition = new List<IOInputTrigCondition>();
            if (IsStart)
            {
                lstIOInputTrigCondition = m_GroupChannelManage.m_SoftSampleParam.m_StartStoreParam.m_IOInputSignalTrig;
            }
            else
            {
                lstIOInputTrigCondition = m_GroupChannelManage.m_SoftSampleParam.m_StopStoreParam.m_InputTrigSignal;
            }

            //查询被设置存储属性
            for (int i = 0; i < lstIOTrigCondition.Count; i++)
            {
                IOTriggerCondition trigCondition = lstIOTrigCondition[i];
                if (trigCondition != null && trigCondition.m_Signal != null)
                {
                    Algorithm.IOBaseSignal hardSig = trigCondition.m_Signal;
                    hardSig.GetIOAttri();
                    // Counts the conditions in the same storage list, other than
                    // m_ioInputTrigCondition, that already use this signal's channel key and data
                    // index. Example: if another start trigger uses the signal at index 2 of a
                    // channel, that signal is dropped here, while the signal used by the condition
                    // being edited stays.
                    int count = (from s in lstIOInputTrigCondition
                                 where s != m_ioInputTrigCondition && s.m_IOIndex == hardSig.GetDataIndex()
                                 && s.m_IOChn.IsSame(hardSig.GetChannelKey())
                                 select s).Count();
                    if (count > 0)
                    {
                        lstDel.Add(trigCondition);
                    }
                }
            }

            // Removed after the scan, so the list is not changed while it is being iterated.
            for (int k = 0; k < lstDel.Count; k++)
            {
                IOTriggerCondition io = lstDel[k];
                lstIOTrigCondition.Remove(io);
            }

            // From here on, ckitem_Click and SetTriggerType work only on the listed items.
            m_lstTriggerCondition = lstIOTrigCondition;
            foreach (IOTriggerCondition trigInfo in lstIOTrigCondition)
            {
                trigInfo.IsVisible = true;
                CheckBox ckitem = new CheckBox()
                {
                    Content = trigInfo.m_Signal.ToString(),
                    FocusVisualStyle = null,
                    DataContext = trigInfo,
                   
                };
                // Two-way binding with PropertyChanged updates keeps each item's IsCheck in step
                // with its checkbox as soon as it is clicked.
                Binding ckBind = new Binding("IsCheck");
                ckBind.Mode = BindingMode.TwoWay;
                ckBind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                ckitem.SetBinding(CheckBox.IsCheckedProperty, ckBind);
                ckitem.Click += ckitem_Click;
                listItem.Items.Add(ckitem);
 
            }
        }

        void ckitem_Click(object sender, RoutedEventArgs e)
        {
            CheckBox ck = sender as CheckBox;
            IOTriggerCondition info = ck.DataContext as IOTriggerCondition;
            if (info == null)
            {
                return;
            }
            Algorithm.IOBaseSignal conSingal = info.m_Signal;
            if (conSingal == null)
                return;
            // Every item is cleared first, so a click leaves the clicked item as the only one with
            // IsCheck set.
            foreach (IOTriggerCondition trigCondition in m_lstTriggerCondition)
            {
                trigCondition.IsCheck = false;
                trigCondition.m_IOInputTrigCondition = null;
            }
            info.IsCheck = true;

            if ((bool)ck.IsChecked)
            {
                // A checked box gets a new condition built from its signal's channel key and data
                // index; its trigger type is filled in below from the combo.
                Channel.IOInputTrigCondition io = new IOInputTrigCondition();
                ResetTriggerType(ref io, conSingal);

                info.m_IOInputTrigCondition = io;
            }
            else
            {
                // An unchecked box keeps no condition, so SetTriggerType and SetChannelTrigger
                // both skip it.
                info.m_IOInputTrigCondition = null;
            }
            // Applies the level currently shown in the combo to the new condition.
            SetTriggerType(cmbTrigOut.Text);
        }

        /// <summary>
        /// 是否存在IOInput触发条件
        /// </summary>
        /// <param name="trigCondition"></param>
        /// <param name="signal"></param>
        /// <returns></returns>
        private bool IsHaveAnIOInputTrigConditionOfSignal(List<Channel.IOInputTrigCondition> trigCondition, Algorithm.IOBaseSignal signal, ref IOInputTrigCondition io)
        {
            bool isExist = false;
            if (trigCondition != null && trigCondition.Count > 0 && signal != null)
            {
                // True when any condition shares the signal's channel key and data index; false
                // for a null or empty list or a null signal.
                isExist = (from s in trigCondition.ToList()
                           where s.m_IOChn.IsSame(signal.GetChannelKey())
                           && s.m_IOIndex == signal.GetDataIndex()
                           select s).ToList().Count() > 0;
            }
            // io receives the first such condition, or null when none matches.
            io = (from s in trigCondition
                  where s.m_IOChn.IsSame(signal.GetChannelKey())
                  && s.m_IOIndex == signal.GetDataIndex()
                  select s).FirstOrDefault();
            return isExist;
        }

        /// <summary>
        /// 重置信号
        /// </summary>
        /// <param name="trigCondition"></param>
        private void ResetTriggerType(ref IOInputTrigCondition trigCondition, Algorithm.IOBaseSignal signal)
        {
            // Does nothing when either argument is null; the trigger type is never touched by this
            // overload.
            if (trigCondition == null ||signal==null)
            {
                return;
            }
            trigCondition.m_IOChn = signal.GetChannelKey();
            trigCondition.m_IOIndex = signal.GetDataIndex();
        }


        /// <summary>
        /// Overload that copies all three fields: channel, index and trigger type.
        /// </summary>
        private void ResetTriggerType(ref IOInputTrigCondition trigCondition1, IOInputTrigCondition trigCondition2)
        {
            if (trigCondition1 == null || trigCondition2 == null)
            {
                return;
            }
            trigCondition1.m_IOChn = trigCondition2.m_IOChn;
            trigCondition1.m_IOIndex = trigCondition2.m_IOIndex;
            trigCondition1.m_TrigType = trigCondition2.m_TrigType;
        }

        /// <summary>
        /// 设置触发类型
        /// </summary>
        /// <param name="content"></param>
        private void SetTriggerType(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return;
            }

            // Any text other than the localized high-level caption maps to low level, e.g. the
            // low-level caption or an unknown string.
            int type = (int)enIOInputTrigType.eIOInputTrigType_HighLevel;
            if (content.Equals(ObdeVio.MultiLanguage.GetText((int)enText.eD_IO_HighLevel)))
            {
                type = (int)enIOInputTrigType.eIOInputTrigType_HighLevel;
            }
            else
            {
                type = (int)enIOInputTrigType.eIOInputTrigType_LowLevel;
            }
 
            // Only items that are checked and hold a condition are changed; with none, the call
            // does nothing.
            List<IOInputTrigCondition> lstIOInputTrigCondition = (from s in m_lstTriggerCondition
                                                                  where s.IsCheck && s.m_IOInputTrigCondition != null
                                                                  select s.m_IOInputTrigCondition).ToList();
            if (lstIOInputTrigCondition == null || lstIOInputTrigCondition.Count == 0)
            {
                return;
            }
            foreach (IOInputTrigCondition trigCondition in lstIOInputTrigCondition)
            {
                trigCondition.m_TrigType = type;
            }
        }
        #endregion

        /// <summary>
        /// 添加到严格参数设置
        /// </summary>
        public void SetChannelTrigger()
        {
            // Same filter as SetTriggerType: checked items that hold a condition.
            List<IOInputTrigCondition> lstIOInputTrigCondition = (from s in m_lstTriggerCondition
                                                                  where s.m_IOInputTrigCondition != null && s.IsCheck
                                                                  select s.m_IOInputTrigCondition).ToList();

            // Applied only when exactly one item qualifies; with zero or several, the caller's
            // condition is not changed and SetIOInputTrigger is not called.
            if (lstIOInputTrigCondition.Count == 1)
            {
                IOInputTrigCondition io = lstIOInputTrigCondition[0];

                // Copies into the object the caller passed in, so DHIOInputTrigger sees the new
                // values without any return value.
                ResetTriggerType(ref m_ioInputTrigCondition, io);

                // Called after the copy, so it sees the updated condition; IsStart is passed
                // through.
                m_IOInputTrig.SetIOInputTrigger(IsStart);
            }
        }
        private void btnCancle_Click(object sender, RoutedEventArgs e)
        {
            // False makes the caller restore its saved condition fields.
            this.DialogResult = false;
            this.Close();
        }
    }
}
