/*
 * A WPF user control that edits the group list of an ACSpecialityGlobal. It fetches that object
 * through a query on the chat passed to SetChat and binds the object's group collection to the
 * items control. Buttons add, delete, export and import groups, and GroupChanged is raised after
 * an add, a confirmed delete or the import dialog. Each group row has combo boxes whose Tag 0 to 5
 * picks one of the AC or electric A/B/C signal slots. The choices are rebuilt each time a
 * drop-down opens, from signals no group uses, and the selection handler is attached only while
 * the drop-down is open. WpfSignal wraps a signal for display, and a wrapper with a null signal
 * serves as the blank choice.
 */
namespace ViewControl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using Common;
    using Algorithm;
    using ObdeVio;
    using Display;
    using FenbeVel;
    using Microsoft.Win32;
    using System.ComponentModel;
    
    /// <summary>
    /// acspecialityview.xaml 的交互逻辑
    /// </summary>
    public partial class ACSpecialityView : UserControl, IParamControl
    {
        /// <summary>
        /// This is set by SetChat; until then ReloadParam does nothing.
        /// </summary>
        Chat chat;
        /// <summary>
        /// This holds the group last clicked, or the one chosen after a delete; it is null until
        /// then. Delete asks the user to choose a group while it is null.
        /// </summary>
        private WpfGroupInfo m_SelectGroupInfo;
        private ACSpecialityGlobal m_ACSpecialityGlobal = null;
        /// <summary>
        /// Raised after an add, after a confirmed delete, and after the import dialog returns.
        /// </summary>
        public event Action GroupChanged;
        public ACSpecialityView()
        {
            InitializeComponent();
            // Button handlers are attached once here and removed in DisposeControl.
            Init();
        }

        public void ResetParam() {
        }

        public UserControl GetParamControl()
        {
            return this;
        }

        public void SetChat(Chat chat, CommonControl control)
        {
            this.chat = chat;
            ReloadParam();
        }

        private void ReloadParam()
        {
            if (chat == null) return;
            // The query returns the shared ACSpecialityGlobal in m_wParam; the cast expects
            // exactly that type.
            QueryCommand command = new QueryCommand(QUERY_ID.OPERATE_QUERY_SIGNAL_ENTITY);
            chat.Query(command);
            m_ACSpecialityGlobal = (ACSpecialityGlobal)command.m_wParam;
            // The collection itself is bound, so later Clear and Add calls on it show up without
            // rebinding.
            itemsControl.ItemsSource = m_ACSpecialityGlobal.m_lstGroupInfo;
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

        public void DisposeControl()
        {
            RemoveEvent();
        }


        private void Init()
        {
            AddEvent();
        }

        private void AddEvent()
        {
            btnAddGroup.Click += new RoutedEventHandler(btnAddGroup_Click);
            btnDelGroup.Click += new RoutedEventHandler(btnDelGroup_Click);
            btnExportGroup.Click += new RoutedEventHandler(btnExportGroup_Click);
            btnImportGroup.Click += new RoutedEventHandler(btnImportGroup_Click);
        }

        private void RemoveEvent()
        {
            // Removing through a new delegate instance works because delegates compare equal by
            // target and method.
            btnAddGroup.Click -= new RoutedEventHandler(btnAddGroup_Click);
            btnDelGroup.Click -= new RoutedEventHandler(btnDelGroup_Click);
            btnExportGroup.Click -= new RoutedEventHandler(btnExportGroup_Click);
            btnImportGroup.Click -= new RoutedEventHandler(btnImportGroup_Click);
        }

        private void btnAddGroup_Click(object sender, RoutedEventArgs e)
        {
            m_ACSpecialityGlobal.AddGroupInfo();

            if (GroupChanged != null)
            {
                GroupChanged();
            }
        }

        private void btnDelGroup_Click(object sender, RoutedEventArgs e)
        {
            if (m_SelectGroupInfo == null)
            {
                DHMsgBox.Show(
                          (int)(MsgText.Msg_PleaseChoosedGroup),
                          DHMsgBoxIcon.Info);
            }
            else
            {
                // Show returns true only when the user confirms the question.
                bool bDowork = DHMsgBox.Show(
                          (int)(MsgText.Msg_AffirmDelGroup),
                          DHMsgBoxIcon.Question);
                if (bDowork)
                {
                    // Deleting renumbers the remaining groups, so the selection moves to the last
                    // group afterwards. Its new Index is then stored as the current group index.
                    m_ACSpecialityGlobal.DelGroupInfo(m_SelectGroupInfo.Index);

                    if (m_ACSpecialityGlobal.m_lstGroupInfo.Count > 0)
                    {
                        m_SelectGroupInfo = m_ACSpecialityGlobal.m_lstGroupInfo[m_ACSpecialityGlobal.m_lstGroupInfo.Count - 1];
                        m_SelectGroupInfo.Background = Brushes.Yellow;
                        m_ACSpecialityGlobal.m_nGroupIndex = m_SelectGroupInfo.Index ;
                    }
                    if (GroupChanged != null)
                    {
                        GroupChanged();
                    }
                }
            }
        }

        private void btnExportGroup_Click(object sender, RoutedEventArgs e)
        {
            string filePath = "";
            // The chosen path arrives through the callback; filePath stays empty unless the
            // callback runs with a path.
            WpfUtil.SaveFile(
                (int)MsgText.Msg_SaveControlLayout,
                ValteRio.Desktop,
                c => { filePath = c; },
                (int)MsgText.Msg_DHXmlFile);
            if (!string.IsNullOrEmpty(filePath))
            {
                m_ACSpecialityGlobal.Export(filePath);
                DHMsgBox.Show((int)MsgText.Msg_ExportSettingOK, DHMsgBoxIcon.Info);
            }
        }

        private void btnImportGroup_Click(object sender, RoutedEventArgs e)
        {
            // LoadParam is passed as the callback that receives the chosen file path.
            WpfUtil.OpenFile((int)MsgText.Msg_SaveControlLayout,
                                     ValteRio.Desktop,
                                     LoadParam,
                                     MsgCommon.edtXml);
            // GroupChanged is raised once OpenFile returns, whether or not a file was imported.
            if (GroupChanged != null)
            {
                GroupChanged();
            }
        }
        /// <summary>
        /// 导入配置
        /// </summary>
        /// <param name="filepath"></param>
        private void LoadParam(string filepath)
        {

            if (!string.IsNullOrEmpty(filepath))
            {
                m_ACSpecialityGlobal.Import(filepath);
            }
        }

        /// <summary>
        /// 更新信号组合框，这样可以使组合框中的信号只包含左右信号，以及已选信号
        /// 需要先去掉选择变化的委托，设置数据源后，选中原信号
        /// 这些工作都需要在DropDownOpened中完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb == null) return;

            //当Opened时，去掉这个委托，这个委托可以保证下拉完成后，数据源刷新
            //如果不去掉，会变成在第一次选择后，这个委托就被触发，数据源是旧的，则会导致已选择项无法显示
            cmb.SelectionChanged -= new SelectionChangedEventHandler(cmbSignal_SelectionChanged);

            if (cmb.DataContext == null) return;

            // The choices are rebuilt on every open. GetLeftRightWpfSignals also reloads the
            // candidate signals from the lookup.
            List<WpfSignal> lstSignal = GetLeftRightWpfSignals();

            //把已经选择的工况增加到下拉框中。解决左右信号切换后已选择工况被删除的问题
            if (cmb.SelectedItem != null)
            {
                // The current selection is used by this very group, so it was filtered out above.
                // It is put back first so it stays in the source and remains displayed.
                lstSignal.Insert(0, cmb.SelectedItem as WpfSignal);
            }

            //再加一个空项
            WpfSignal signal = new WpfSignal(null);
            // The blank item goes at position 0, ahead of the current selection. Picking it stores
            // a null signal and -1 ids in the slot.
            lstSignal.Insert(0, signal);

            // Setting ItemsSource can change the selection. The handler is still detached at this
            // point, so such a change does not write into the group.
            cmb.ItemsSource = lstSignal;

            cmb.SelectionChanged += new SelectionChangedEventHandler(cmbSignal_SelectionChanged);
        }
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb != null)
            {
                // Detaching on close means selection changes made at other times, such as in
                // ComboBox_Loaded, do not update the group.
                cmb.SelectionChanged -= new SelectionChangedEventHandler(cmbSignal_SelectionChanged);
            }
        }

        private void cmbSignal_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = e.OriginalSource as ComboBox;

            if (cmb.DataContext == null || cmb.SelectedItem == null) return;


            WpfSignal wpfSignal = cmb.SelectedItem as WpfSignal;

            // All three ids stay -1 when the blank item is chosen.
            int nMachineID = -1;
            int nMacChnID = -1;
            int nSignalType = -1;
            if (wpfSignal.Signal != null)
            {
                nSignalType = wpfSignal.Signal.GetSignalType();
                nMacChnID = wpfSignal.Signal.GetMacChnID();
                nMachineID = wpfSignal.Signal.GetMachineID();
            }
            WpfGroupInfo wpfGroupInfo = cmb.DataContext as WpfGroupInfo;
            // Tags 0 to 2 map to AC phases A to C and tags 3 to 5 to electric phases A to C; any
            // other value changes nothing.
            switch (ObdeVio.ExtFun.ToInt(cmb.Tag.ToString()))
            {
                case 0://交流A相
                    wpfGroupInfo.ACSignalA = wpfSignal.Signal;
                    wpfGroupInfo.ACSignalTypeA = nSignalType;
                    wpfGroupInfo.ACMachineIdA = nMachineID;
                    wpfGroupInfo.ACChnIdA = nMacChnID;
                    break;
                case 1:
                    wpfGroupInfo.ACSignalB = wpfSignal.Signal;
                    wpfGroupInfo.ACSignalTypeB = nSignalType;
                    wpfGroupInfo.ACMachineIdB = nMachineID;
                    wpfGroupInfo.ACChnIdB = nMacChnID;
                    break;
                case 2:
                    wpfGroupInfo.ACSignalC = wpfSignal.Signal;
                    wpfGroupInfo.ACSignalTypeC = nSignalType;
                    wpfGroupInfo.ACMachineIdC = nMachineID;
                    wpfGroupInfo.ACChnIdC = nMacChnID;
                    break;
                case 3:
                    wpfGroupInfo.ElectricSignalA = wpfSignal.Signal;
                    wpfGroupInfo.ElectricSignalTypeA = nSignalType;
                    wpfGroupInfo.ElectricMachineIdA = nMachineID;
                    wpfGroupInfo.ElectricChnIdA = nMacChnID;
                    break;
                case 4:
                    wpfGroupInfo.ElectricSignalB = wpfSignal.Signal;
                    wpfGroupInfo.ElectricSignalTypeB = nSignalType;
                    wpfGroupInfo.ElectricMachineIdB = nMachineID;
                    wpfGroupInfo.ElectricChnIdB = nMacChnID;
                    break;
                case 5:
                    wpfGroupInfo.ElectricSignalC = wpfSignal.Signal;
                    wpfGroupInfo.ElectricSignalTypeC = nSignalType;
                    wpfGroupInfo.ElectricMachineIdC = nMachineID;
                    wpfGroupInfo.ElectricChnIdC = nMacChnID;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取尚未被任何组使用的信号
        /// </summary>
        /// <returns></returns>
        private List<WpfSignal> GetLeftRightWpfSignals()
        {
            List<Signal> lstLeftSignal = new List<Signal>();
            // A signal is kept only if no group's IsUsedSignal returns true for it.
            m_ACSpecialityGlobal.ResetSignal();
            for (int i = 0; i < m_ACSpecialityGlobal.m_lstSignal.Count; i++)
            {
                Signal signal = m_ACSpecialityGlobal.m_lstSignal[i];
                bool bUsed = false;
                for (int j = 0; j < m_ACSpecialityGlobal.m_lstGroupInfo.Count; j++)
                {
                    WpfGroupInfo groupInfo = m_ACSpecialityGlobal.m_lstGroupInfo[j];
                    // The || short-circuits, so once a signal is found in use, later groups are
                    // not asked.
                    bUsed = bUsed || groupInfo.IsUsedSignal(signal);
                }
                if (!bUsed)
                {
                    lstLeftSignal.Add(signal);
                }
            }

            List<WpfSignal> lstWpfSignal = new List<WpfSignal>();
            foreach (Signal signal in lstLeftSignal)
            {
                lstWpfSignal.Add(new WpfSignal(signal));
            }
            return lstWpfSignal;
        }

        /// <summary>
        /// 未加载前先做一遍Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Before a drop-down is ever opened, the combo box gets a one-item source holding the
            // group's stored signal so that it shows. A slot with no signal keeps its existing
            // source.
            ComboBox cmb = e.OriginalSource as ComboBox;


            WpfGroupInfo wpfGroupInfo = cmb.DataContext as WpfGroupInfo;
            WpfSignal wpfSignal = null;
            switch (ObdeVio.ExtFun.ToInt(cmb.Tag.ToString()))
            {
                case 0://交流A相
                    if(wpfGroupInfo.ACSignalA !=null)                                      
                        wpfSignal = new WpfSignal(wpfGroupInfo.ACSignalA);
                    break;
                case 1:
                    if (wpfGroupInfo.ACSignalB != null)                                      
                        wpfSignal = new WpfSignal(wpfGroupInfo.ACSignalB);
                    break;
                case 2:
                    if (wpfGroupInfo.ACSignalC != null)                                      
                        wpfSignal = new WpfSignal(wpfGroupInfo.ACSignalC);
                    break;
                case 3:
                    if (wpfGroupInfo.ElectricSignalA != null) 
                        wpfSignal = new WpfSignal(wpfGroupInfo.ElectricSignalA);
                    break;
                case 4:
                    if (wpfGroupInfo.ElectricSignalB != null)                                      
                        wpfSignal = new WpfSignal(wpfGroupInfo.ElectricSignalB);
                    break;
                case 5:
                    if (wpfGroupInfo.ElectricSignalC != null)                                      
                        wpfSignal = new WpfSignal(wpfGroupInfo.ElectricSignalC);
                    break;
                default:
                    break;
            }

            if (wpfSignal != null)
            {
                // This wrapper is a separate object from the ones built later. DropDownOpened
                // reinserts SelectedItem, so the wrapper stays in the list when the drop-down
                // opens.
                cmb.ItemsSource = new List<WpfSignal>() { wpfSignal };
                cmb.SelectedItem = wpfSignal;
            }
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Border bd = sender as Border;
            // All backgrounds are reset to white first so that only the clicked group is
            // highlighted yellow.
            foreach (WpfGroupInfo groupInfo in m_ACSpecialityGlobal.m_lstGroupInfo)
            {
                groupInfo.Background = Brushes.White;
            }
            m_SelectGroupInfo = bd.DataContext as WpfGroupInfo;
            m_SelectGroupInfo.Background = Brushes.Yellow;
        }
        /// <summary>
        /// 设置控制面板的状态
        /// </summary>
        /// <param name="IsEnabled"></param>
        public void SetControlStatus(bool IsEnabled)
        {
            // Dispatcher.Invoke runs the body on the control's UI thread and blocks the caller
            // until it finishes, so this can be called from another thread.
            this.Dispatcher.Invoke(new Action(
                () =>
                {
                    itemsControl.IsEnabled=IsEnabled;
                    btnAddGroup.IsEnabled = IsEnabled;
                    btnDelGroup.IsEnabled = IsEnabled;
                    btnImportGroup.IsEnabled = IsEnabled;
                    btnExportGroup.IsEnabled = IsEnabled;
                    
                }), 
                null);
        }
   
    }
    /// <summary>
    /// 组合框中包含的信号对象
    /// </summary>
    class WpfSignal : INotifyPropertyChanged
    {
        private string _SignalName;
        public string SignalName
        {
            get { return _SignalName; }
            set
            {
                _SignalName = value;
                OnPropertyChanged("SignalName");
            }
        }

        public Signal Signal { get; set; }

        public WpfSignal(Signal signal)
        {
            // The display name is set as soon as the wrapper is built.
            SetSignal(signal);
        }

        public void SetSignal(Signal signal)
        {
            Signal = signal;
            ChangeSignalName();
        }

        //改变信号名称
        protected void ChangeSignalName()
        {
            Signal signal = Signal;
            // A null signal shows the language-table text for Msg_Space; this is how the blank
            // combo item gets its label.
            if (signal == null)
            {
                SignalName = MultiLanguage.GetText((int)MsgAlg.Msg_Space);
            }
            else
            {
                SignalName = signal.GetName();
            }
        }

        public static string GetSignalName(Signal signal)
        {
            return signal.GetName();
        }


        //是否是右边的信号，右边的信号光SIGNAL不为NULL
        public bool IsRightSignal
        {
            get
            {
                // This is true whenever a signal is attached and false for the blank item.
                return Signal != null;
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // The event is raised only when there are subscribers. The SignalName setter calls
            // this even when the value is unchanged.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
