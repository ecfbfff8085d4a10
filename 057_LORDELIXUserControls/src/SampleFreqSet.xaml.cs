/*
 * Provides a WPF panel for setting up a sampling run: it edits the project name, run name, project
 * directory and auto-create-run flag held in a ProjectRunParam, hosts the analog setup panel, and,
 * when hardware grouping is on, shows one radio button per channel team. SetParam must be called
 * before anything else, because it supplies the controller, hardware control and run parameters
 * that the handlers and Refresh dereference. Refresh then re-reads file info, the keep-sample
 * flag, the analog panel and the team buttons, and it runs again when a replay ends. Edits to
 * names and paths are written back to ProjectRunParam, and the name boxes are recoloured by
 * whether the matching file already exists. The selected team reaches the analog helper through
 * the GetTeamId callback, and the last selected team name is kept in a static field shared by all
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.IO;

using Channel;
using Algorithm;
using ObdeVio;
using FenbeVel;

using Common;

namespace LORDELIX.UserControls
{
    /// <summary>
    /// 运行文件信息设置
    /// </summary>
    public partial class SampleFreqSet : UserControl, IDisposable
    {
        /// <summary>
        /// Every team radio button gets this group name, so WPF treats them as one mutually
        /// exclusive set.
        /// </summary>
        private const string GroupName = "aa";//控制多个RadioButton单选的一组单选按钮组的名称

        IMainController m_IMainController;
        IHardWareCtrl m_IHardWareCtrl = null;
        private ParamCommonControl.AnalogSetupHelper m_AnalogSetupHelper;
        private Style CmmCheckBtnStyle;
        private ProjectRunParam m_ProjectRunParam;
        IProject m_DHProject;

        /// <summary>
        /// Static, so the chosen team survives the control being rebuilt or recreated. It is
        /// matched against button display text, so a renamed team falls back to the first button.
        /// </summary>
        private static string m_LastSelectGroupName;
        /// <summary>
        /// 标记第一次打开界面
        /// </summary>
        private bool isFirst;

        /// <summary>
        /// Looked up once at construction and used as the question asked when a typed project path
        /// does not exist.
        /// </summary>
        string InputStr = ObdeVio.MultiLanguage.GetText(1759);

        public SampleFreqSet()
        {
            InitializeComponent();

            Init();
            isFirst = true;

            //多语言 - 自定义翻译字符串
            ObdeVio.MultiLanguage._In.Translate(this);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Reads MultiFreq from the hardware config, defaulting to 0 when the key is missing,
            // so the grouping area is shown only when the value is exactly 1.
            ObdeVio.CommonIniFile fileIni = new ObdeVio.CommonIniFile(ObdeVio.ValteRio.HardWareCfgPath);
            int iMultiFreq = fileIni.ReadInt("SystemParameter", "MultiFreq", 0);

            cbMultiFreq.Content = ObdeVio.MultiLanguage.GetText(661);
            Application app = Application.Current;
            CmmCheckBtnStyle = app.FindResource("CmmCheckBtnStyle") as Style;

            //设置路径控件控件提示
            SetTextBoxToolTip();
            //多导放大通道组分组功能
            grid2.Visibility = iMultiFreq == 1 ? Visibility.Visible : Visibility.Collapsed;
            fileIni = null;

            //补采暂停采集功能
            cbKeepSample.Content = MultiLanguage.GetText(665);
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public void SetParam(IMainController maincontroller)
        {

            // The helper is created with GetTeamId before AddPanel runs, because the panel comes
            // from the helper and asks this control which team is selected.
            m_IMainController = maincontroller;

            m_AnalogSetupHelper = new ParamCommonControl.AnalogSetupHelper();
            m_AnalogSetupHelper.SetParam(maincontroller, new ParamCommonControl.AnalogSetupHelper.GetCurrentTeamIdDelegate(GetTeamId));
            AddPanel();

            m_DHProject = m_IMainController.GetIProject();


            // Removing before adding keeps the replay-end handler from being attached twice when
            // SetParam is called again with the same project.
            RemoveRebackEndEvent();
            AddRebackEndEvent();

            // Both of these must be set before Refresh, which reads the hardware grouping state
            // and the run parameters.
            m_IHardWareCtrl = m_IMainController.GetHardWareCtrl();
            m_ProjectRunParam = m_IMainController.GetProjectRunParam();
            Refresh();
            InitFileInfo();
        }


        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="isSampleStartStop">是否由采集启停触发</param>
        public void Refresh(bool isSampleStartStop = false)
        {
            bool isEnbaled = false;

            // A start/stop-triggered refresh is skipped while the control is hidden; the next
            // plain Refresh brings it up to date.
            if (isSampleStartStop && !IsVisible)
            {
                return;
            }
            // Editing is allowed when idle or when only scope sampling runs; during real recording
            // the whole root is disabled.
            if ((!m_IMainController.IsSampling()) || (m_IMainController.IsScopeSample()))
            {
                isEnbaled = true;
            }
            root.IsEnabled = isEnbaled;
            freqSetPannel.IsEnabled = m_IMainController.IsCSCanModifyParam();

            InitFileInfo();

            RefreshKeepSampleStatus();

            m_AnalogSetupHelper.InitUI();

            // The team buttons are rebuilt last; restoring a checked button raises btn_Checked,
            // which calls InitUI again with the selected team.
            GroupMachines();
        }

        /// <summary>
        /// 补采暂停采集状态刷新
        /// </summary>
        private void RefreshKeepSampleStatus()
        {
            // Visibility comes from the project, while the checked state mirrors the system
            // parameter that cbKeepSample_Click writes back.
            cbKeepSample.Visibility = m_IMainController.GetIProject().IsAllowKeepSample() ? Visibility.Visible : Visibility.Collapsed;
            cbKeepSample.IsChecked = m_IMainController.GetSystemParam().IsAllowContinueSample;
        }

        /// <summary>
        /// 增加面板
        /// </summary>
        private void AddPanel()
        {
            // Cleared first so that calling SetParam more than once does not stack several analog
            // panels.
            grid1.Children.Clear();
            var panel = m_AnalogSetupHelper.GetPanel(false);
            grid1.Children.Add(panel);
        }

        /// <summary>
        /// 将机箱分组
        /// </summary>
        private void GroupMachines()
        {
            // Buttons are always removed with their handlers detached, and rebuilt only when the
            // hardware reports grouping in use; the checkbox mirrors that hardware state.
            CleatMachines();
            var multiFreq = m_IHardWareCtrl.IsUseGrouping();
            cbMultiFreq.IsChecked = multiFreq;

            if (!multiFreq)
            {
                return;
            }
            AddMachines();
        }
        /// <summary>
        /// 将机箱分组或恢复到未分组前
        /// </summary>
        private void cbMultiFreq_Click(object sender, RoutedEventArgs e)
        {
            // Sampling is stopped before the grouping flag is changed and scope sampling restarted
            // after it; only then are the buttons and analog panel rebuilt to match the new
            // grouping.
            m_IMainController.StopSample(false);//停止采集
            m_IHardWareCtrl.SetUseGrouping((bool)cbMultiFreq.IsChecked);
            m_IMainController.ScopSample();//开始示波
            GroupMachines();
            m_AnalogSetupHelper.InitUI();
        }

        /// <summary>
        ///  卸载事件
        /// </summary>
        private void UnRegisterEvent()
        {
            // Every child is a RadioButton added by AddMachines, so the cast in the foreach holds.
            foreach (RadioButton btn in instrumentsGrid.Children)
            {
                if (btn != null)
                {
                    btn.Checked -= btn_Checked;
                }
            }
        }
        /// <summary>
        /// 清除机箱
        /// </summary>
        private void CleatMachines()
        {
            UnRegisterEvent();
            instrumentsGrid.Children.Clear();
        }

        /// <summary>
        /// 增加机箱
        /// </summary>
        private void AddMachines()
        {
            Dictionary<int, List<Channel.ChannelGroup>> dic = null;

            List<Channel.MapTeam> teamName = null;

            RadioButton rBtn = null;

            // Team info is keyed by team id; with no teams the grid stays empty and GetTeamId
            // reports no selection.
            dic = m_IMainController.GetOnLineGroupChannelManage().GetTeamInfo();
            if (dic == null || dic.Count == 0)
            {
                return;
            }
            // A missing id-to-name mapping is treated as empty, so every team gets a default name.
            teamName = m_IHardWareCtrl.GetMapTeamID();

            if (teamName == null)
            {
                teamName = new List<MapTeam>();
            }
            string strTeamName = ObdeVio.MultiLanguage.GetText(7308);
            // Teams without channel groups get no button. A team with no mapped name is shown as
            // the localized prefix plus id+1, so team 0 appears as prefix+"1".
            foreach (int teamId in dic.Keys)
            {
                if (dic[teamId].Count == 0)
                {
                    continue;
                }
                string temp = "";
                foreach (MapTeam t in teamName)
                {
                    if (teamId == t.m_TeamID)
                    {
                        temp = t.m_TeamName;
                        break;
                    }
                }
                if (string.IsNullOrEmpty(temp))
                {
                    temp = strTeamName + (teamId + 1);
                }
                // The team id is stored in Tag as a boxed int, which GetTeamId unboxes.
                RadioButton btn = CreateRadioButton(temp, teamId);
                instrumentsGrid.Children.Add(btn);
            }
            if (instrumentsGrid.Children != null)
            {
                if (instrumentsGrid.Children.Count <= 0)
                {
                    return;
                }
                // Restores the previous choice by matching display text; if nothing matches, the
                // first button is used. Setting IsChecked raises btn_Checked, which stores the
                // name and refreshes the analog panel.
                if (!string.IsNullOrEmpty(m_LastSelectGroupName))
                {
                    foreach (RadioButton btn in instrumentsGrid.Children)
                    {
                        if (btn.Content.ToString() == m_LastSelectGroupName)
                        {
                            rBtn = btn;
                            break;
                        }
                    }
                }
                if (rBtn == null)
                {
                    rBtn = instrumentsGrid.Children[0] as RadioButton;
                }
                rBtn.IsChecked = true;
            }
        }

        /// <summary>
        /// 创建机箱选择的RadioButton
        /// </summary>
        /// <returns></returns>
        private RadioButton CreateRadioButton(string strContent, object tagObj)
        {
            var radioButton = new RadioButton();
            radioButton.GroupName = GroupName;//设置multiFreqPanel中所有的RadioButton按钮为单选
            // The style is applied only when the resource looked up in Init is a Style.
            if (CmmCheckBtnStyle != null)
            {
                radioButton.Style = CmmCheckBtnStyle;
            }
            radioButton.Tag = tagObj;
            radioButton.Checked += btn_Checked;
            radioButton.Content = strContent;
            return radioButton;
        }

        /// <summary>
        /// 事件 - 项改变
        /// </summary>
        private void btn_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton btn = sender as RadioButton;
            if (btn != null)
            {
                // Saved into the static field so AddMachines can reselect this team after a
                // rebuild.
                m_LastSelectGroupName = btn.Content.ToString();
            }
            // InitUI asks GetTeamId for the team, so the analog panel now shows the newly checked
            // team's channels.
            m_AnalogSetupHelper.InitUI();
        }

        /// <summary>
        /// 当前选中机箱Id
        /// </summary>
        /// <param name="teamId"></param>
        /// <returns></returns>
        private bool GetTeamId(out int teamId)
        {
            // Returns false with teamId 0 when there are no buttons or none is checked; otherwise
            // returns true with the Tag of the first checked button.
            bool bIsGroup = false;
            teamId = 0;
            UIElementCollection instList = instrumentsGrid.Children;
            if (instList == null)
            {
                return false;
            }
            if (instList.Count <= 0)
            {
                return false;
            }
            foreach (RadioButton item in instList)
            {
                if (item == null) { continue; }
                // IsChecked is a nullable bool; comparing with true treats both null and false as
                // unchecked.
                var bFlag = item.IsChecked;
                if (bFlag != true)
                {
                    continue;
                }
                bIsGroup = true;
                teamId = (int)item.Tag;
                break;
            }
            return bIsGroup;
        }

        /// <summary>
        /// 初始化文件信息
        /// </summary>
        private void InitFileInfo()
        {
            // While isFirst is true, SetTxtProjPath does not reattach handlers, so the
            // programmatic text assignments below raise no TextChanged work; all handlers are
            // attached once at the end.
            isFirst = true;
            RemoveEvent();

            txtProjName.Text = m_ProjectRunParam.ProjectName;
            this.txtRunName.Text = m_ProjectRunParam.RunName;
            SetTxtProjPath();
            cbAutoFile.IsChecked = m_ProjectRunParam.IsAutoCreateRun;

            // ShowDemo also writes txtRunName.Text, so it must run while the handlers are
            // detached.
            ShowDemo();
            CheckProjectFileNameExist();
            CheckRunFileNameExist();

            AddEvent();
            isFirst = false;
        }

        /// <summary>
        /// 增加事件
        /// </summary>
        private void AddEvent()
        {
            this.txtRunName.TextChanged += txtRunName_TextChanged;
            this.txtProjName.TextChanged += txtProjName_TextChanged;
            this.btnFileSetup.Click += btnFileSetup_Click;

            this.txtProjPath.LostFocus += txtProjPath_LostFocus;
            this.txtProjPath.KeyDown += txtProjPath_KeyDown;

            cbAutoFile.Click += cbAutoFile_Click;
            cbKeepSample.Click += cbKeepSample_Click;
        }
        /// <summary>
        /// 卸载事件
        /// </summary>
        private void RemoveEvent()
        {
            txtProjName.TextChanged -= txtProjName_TextChanged;
            txtRunName.TextChanged -= txtRunName_TextChanged;
            this.txtProjPath.LostFocus -= txtProjPath_LostFocus;
            this.txtProjPath.KeyDown -= txtProjPath_KeyDown;
            this.btnFileSetup.Click -= btnFileSetup_Click;

            cbAutoFile.Click -= cbAutoFile_Click;
            cbKeepSample.Click -= cbKeepSample_Click;
        }

        /// <summary>
        /// 事件 - txtProjName TextChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtProjName_TextChanged(object sender, TextChangedEventArgs e)
        {
            string strProjName = txtProjName.Text;
            // An invalid name is ignored: the box keeps the typed text, but the stored project
            // name stays unchanged.
            if (!FenbeVel.WpfExtFun.CheckNameValid(strProjName))
            {
                return;
            }
            m_ProjectRunParam.ProjectName = strProjName;
            m_ProjectRunParam.IsUserChangeProjectName = true;
            // The path box and the existence colours are refreshed from the parameters after the
            // new name is stored.
            SetTxtProjPath();
            ShowDemo();
            CheckProjectFileNameExist();
            CheckRunFileNameExist();
        }
        /// <summary>
        /// 事件 - txtRunName TextChanged
        /// </summary>
        private void txtRunName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (m_ProjectRunParam == null)
            {
                return;
            }
            string strRunName = txtRunName.Text;
            if (!FenbeVel.WpfExtFun.CheckNameValid(strRunName))
            {
                return;
            }
            m_ProjectRunParam.IsUserChangeTestName = true;
            // A run name that passes the basic check but is rejected here is reverted by writing
            // back the stored name; that assignment raises TextChanged again with the stored
            // value.
            if (FenbeVel.CtrlExtFun.IsRightRunName(strRunName))
            {
                m_ProjectRunParam.RunName = strRunName;
            }
            else
            {
                txtRunName.Text = m_ProjectRunParam.RunName;
                return;
            }

            ShowDemo();
            CheckRunFileNameExist();
        }
        /// <summary>
        /// 设置文件路径
        /// </summary>
        private void SetTxtProjPath()
        {
            // All handlers are detached while the path text is written, and reattached only once
            // the initial load has finished.
            RemoveEvent();
            txtProjPath.Text = GetProjPath();
            if (isFirst == false)
            {
                AddEvent();
            }
        }
        /// <summary>
        /// 获取当前项目路径
        /// </summary>
        /// <returns></returns>
        private string GetProjPath()
        {
            return m_ProjectRunParam.CreateProjectDir;
        }

        /// <summary>
        /// 事件 自动创建文件
        /// </summary>
        private void cbAutoFile_Click(object sender, RoutedEventArgs e)
        {
            // Toggling auto-create changes the displayed suffix and possibly keep-sample
            // visibility, so the preview, name colour and keep-sample state are refreshed.
            m_ProjectRunParam.IsAutoCreateRun = (bool)cbAutoFile.IsChecked;
            m_ProjectRunParam.IsUserChangeTestName = true;
            ShowDemo();
            CheckRunFileNameExist();
            RefreshKeepSampleStatus();
        }

        /// <summary>
        /// 事件 -- 文件命名设置按钮
        /// </summary>
        private void btnFileSetup_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the naming window closes; only then is the run name preview
            // refreshed.
            ParamCommonControl.FileNameWindow win = new ParamCommonControl.FileNameWindow();
            win.Owner = Application.Current.MainWindow;

            win.SetHardWareUser( m_IMainController);
            win.ShowDialog();
            ShowDemo();

        }
        /// <summary>
        /// 事件 - 选择文件路径按钮
        /// </summary>
        private void btnSelectProjPathClick(object sender, RoutedEventArgs e)
        {
            // Cancelling the folder dialog leaves the directory and both name colours unchanged.
            System.Windows.Forms.FolderBrowserDialog dia = new System.Windows.Forms.FolderBrowserDialog();
            dia.SelectedPath = m_ProjectRunParam.CreateProjectDir;
            if (dia.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            m_ProjectRunParam.CreateProjectDir = dia.SelectedPath;
            m_ProjectRunParam.IsUserChangeProjectName = true;
            SetTxtProjPath();
            CheckProjectFileNameExist();
            CheckRunFileNameExist();
        }


        /// <summary>
        /// 事件 - 文件夹路径回车确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtProjPath_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same validation as losing focus. Null is passed for the event args
            // because that handler does not read them.
            if (e.Key == Key.Return)
            {
                txtProjPath_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// 事件 - 失去焦点
        /// </summary>
        private void txtProjPath_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            string curPathName;
            string path;
            if (textBox == null)
            {
                return;
            }

            curPathName = textBox.Text;

            if (curPathName == null)
            {
                curPathName = "";
            }

            // Both the typed and the stored paths get a trailing backslash, so "D:\Data" and
            // "D:\Data\" compare equal and an unchanged path returns early.
            if (!curPathName.EndsWith(@"\"))
            {
                curPathName = curPathName + @"\";
            }

            path = GetProjPath();
            if (path == null)
            {
                path = "";
            }

            if (!path.EndsWith(@"\"))
            {
                path = path + @"\";
            }
            if (curPathName == path)
            {
                return;
            }
            else if (!Directory.Exists(curPathName))
            {
                // If the user agrees, the directory is created, and a failure only shows a
                // warning. If the user declines, trailing segments are cut until an existing
                // directory remains: "D:\a\b\" becomes "D:\a\b" and then "D:\a" when only that
                // exists.
                if (FenbeVel.WpfUtil.WinMsgBox(InputStr, DHMsgBoxIcon.Question))
                {
                    try
                    {
                        Directory.CreateDirectory(curPathName);
                    }
                    catch
                    {
                        FenbeVel.WpfUtil.WinMsgBox(288, DHMsgBoxIcon.Warning);
                    }
                }
                else
                {
                    while (!Directory.Exists(curPathName) && curPathName.Contains(@"\"))
                    {
                        curPathName = curPathName.Substring(0, curPathName.LastIndexOf(@"\"));
                    }
                }
            }

            // Only an existing directory is stored; otherwise the stored directory is kept.
            if (Directory.Exists(curPathName))
            {
                m_ProjectRunParam.CreateProjectDir = curPathName;
            }

            // Rewrites the box from the stored directory, so a rejected path is replaced by the
            // previous one.
            SetTxtProjPath();
            CheckProjectFileNameExist();
            CheckRunFileNameExist();

        }


        /// <summary>
        /// 校验文件名称是否存在
        /// </summary>
        private void CheckProjectFileNameExist()
        {
            if (m_ProjectRunParam == null)
            {
                return;
            }
            var bFlag = m_ProjectRunParam.CheckProjectFileNameExist();
            // The brush depends on whether a project file with the current name already exists.
            txtProjName.Foreground = FenbeVel.CtrlExtFun.GetBrushByFileIsExist(bFlag);
        }

        /// <summary>
        /// 校验文件名称是否存在
        /// </summary>
        private void CheckRunFileNameExist()
        {
            bool bFlag = m_ProjectRunParam.CheckRunFileNameExist();
            txtRunName.Foreground = FenbeVel.CtrlExtFun.GetBrushByFileIsExist(bFlag);
        }

        /// <summary>
        /// Builds the run name preview. During real recording with an open project, the active
        /// run's name is shown instead. With auto-create on, the first RunName.Length characters
        /// are dropped: RunName "Test" and description "Test_001" give the suffix "_001". An empty
        /// description leaves both boxes unchanged.
        /// </summary>
        private void ShowDemo()
        {
            string strDesc = m_ProjectRunParam.GetShowRunName();
            if (m_IMainController.IsSampling() && !m_IMainController.IsScopeSample())
            {
                if (m_DHProject != null && m_DHProject.IsOpen())
                {
                    RunInfo info = m_DHProject.GetActiveRunInfo();
                    strDesc = info.Name;
                }
            }
            if (string.IsNullOrEmpty(strDesc))
            {
                return;
            }
            if (m_ProjectRunParam.IsAutoCreateRun)
            {
                tbSuffix.Text = strDesc.Remove(0, m_ProjectRunParam.RunName.Length);
            }
            else
            {
                tbSuffix.Text = strDesc;
            }

            // Keeps the run name box in step with the stored run name after any revert or dialog
            // change.
            txtRunName.Text = m_ProjectRunParam.RunName;
        }

        /// <summary>
        /// 设置TextBox的控件的提示
        /// </summary>
        private void SetTextBoxToolTip()
        {
            ToolTip toolTip = new ToolTip();
            // The tooltip shows a localized heading above a TextBlock bound to txtProjPath.Text,
            // so it always shows the full current path. It appears below the box without delay.
            toolTip.FontFamily = new FontFamily("Microsoft YaHei");
            toolTip.Style = (Style)this.TryFindResource("toolTipNormalStyle1");
            Binding toolTipBinding = new Binding("Text");
            toolTipBinding.Source = this.txtProjPath;
            toolTipBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            StackPanel toolTipPanel = new StackPanel();
            TextBlock infoElement = new TextBlock();
            infoElement.Text = ObdeVio.MultiLanguage.GetText(1708);
            infoElement.Margin = new Thickness(0,0,0,7);
            infoElement.FontSize = 13;
            infoElement.FontWeight = FontWeights.Bold;
            toolTipPanel.Children.Add(infoElement);
 
            TextBlock toolTipElement = new TextBlock();
            toolTipElement.FontSize = 12;
            toolTipElement.TextWrapping = TextWrapping.Wrap;
            toolTipElement.SetBinding(TextBlock.TextProperty, toolTipBinding);
            toolTipPanel.Children.Add(toolTipElement);
            toolTip.Content = toolTipPanel;
            this.txtProjPath.ToolTip = toolTip;
            ToolTipService.SetPlacement(this.txtProjPath, System.Windows.Controls.Primitives.PlacementMode.Bottom);
            ToolTipService.SetInitialShowDelay(this.txtProjPath, 0);
        }


        /// <summary>
        /// 补采暂停采集开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbKeepSample_Click(object sender, RoutedEventArgs e)
        {
            if (m_ProjectRunParam == null)
            {
                return;
            }
            // IsChecked.Value reads the checkbox's nullable state directly into the system
            // parameter that RefreshKeepSampleStatus reads back.
            m_IMainController.GetSystemParam().IsAllowContinueSample = cbKeepSample.IsChecked.Value;
        }

        #region 重演工程

        /// <summary>
        /// 注册重放结束事件
        /// </summary>
        private void AddRebackEndEvent()
        {
            if (m_DHProject != null)
            {
                m_DHProject.RebackDataEnd += m_DHProject_RebackDataEnd;
            }
        }

        /// <summary>
        /// 解除重放结束事件
        /// </summary>
        private void RemoveRebackEndEvent()
        {
            if (m_DHProject != null)
            {
                m_DHProject.RebackDataEnd -= m_DHProject_RebackDataEnd;
            }
        }

        /// <summary>
        /// 重放结束时刷新界面
        /// </summary>
        private void m_DHProject_RebackDataEnd(object sender, EventPrj e)
        {
            // The replay-end event may be raised off the UI thread, so Refresh is run
            // synchronously through the Dispatcher there and called directly otherwise.
            if (!this.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(delegate()
                {
                    Refresh();
                }));

                return;
            }
            Refresh();
        }

        #endregion

        /// <summary>
        /// Detaches the team button handlers and the replay-end subscription; while that event
        /// holds the handler delegate, the project keeps a reference to this control.
        /// </summary>
        public void Dispose()
        {
            UnRegisterEvent();
            RemoveRebackEndEvent();
        }
    }

}
