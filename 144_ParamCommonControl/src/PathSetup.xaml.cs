/*
 * A user control edits the project name, run name, stop-storage setting and sample interval held
 * in a ProjectRunParam. It fetches that object, the hardware control and the group channel manager
 * through SetParam, which must be called before use. Handlers are attached only by Refresh. Each
 * handler writes its control's value into ProjectRunParam, and most then call Refresh. Refresh
 * detaches every handler, copies the parameters back into the controls, recomputes which panels
 * are visible and reattaches the handlers, so its own writes never re-enter the handlers. The
 * AutoFile event lets a host react after the auto-create checkbox changes.
 */
using ObdeVio;
using FenbeVel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using Algorithm;
using Channel;

namespace ParamCommonControl
{
    /// <summary>
    /// PathSetup.xaml 的交互逻辑
    /// </summary>
    public partial class PathSetup : UserControl
    {
        /// <summary>
        /// Source of the other three references and of the query used for the interval tip.
        /// </summary>
        private IMainController m_MainController;
        private IHardWareCtrl m_HardWareCtrl;
        private GroupChannelManage m_InstrumentManage;
        /// <summary>
        /// Model that every handler in this control reads and writes.
        /// </summary>
        private ProjectRunParam m_ProjectRunParam;

        //提供给FourPartView，当自动生成Run复选框点击后的回调
        public event Action AutoFile;

        public PathSetup()
        {
            InitializeComponent();
            // Registers binding validation on the two numeric boxes; txtSampleInterval_LostFocus
            // checks those validation errors before committing.
            ValidateBinding();
        }

        /// <summary>
        /// 验证绑定的数据
        /// </summary>
        private void ValidateBinding()
        {
            WpfExtFun.ValidateBinding(txtStopStoreValue, "FileSize");
            WpfExtFun.ValidateBinding(txtSampleInterval, "SampleInterval");
        }

        /// <summary>
        /// 绑定后台数据
        /// </summary>
        /// <param name="mainController"></param>
        public void SetParam(IMainController mainController)
        {
            m_MainController = mainController;
            m_HardWareCtrl = mainController.GetHardWareCtrl();
            m_InstrumentManage = mainController.GetOnLineGroupChannelManage();
            // All three fetched objects are dereferenced without null checks in Refresh and the
            // handlers.
            m_ProjectRunParam = mainController.GetProjectRunParam();

            // The first Refresh is also what first attaches the event handlers.
            Refresh();
        }

        /// <summary>
        /// 添加事件
        /// </summary>
        private void AddEvent()
        {
            // AddEvent and RemoveEvent must list the same handlers, or Refresh would either stack
            // duplicate subscriptions or leave a handler attached during its programmatic updates.
            cmbSampleInterval.SelectionChanged += new SelectionChangedEventHandler(comBoSampleInterval_SelectionChanged);

            txtSampleInterval.PreviewKeyDown += new KeyEventHandler(textBox_PreviewKeyDown);
            txtSampleInterval.LostFocus += new RoutedEventHandler(txtSampleInterval_LostFocus);        

            cbSetStopStore.Click += new RoutedEventHandler(cbSetStopStore_Click);
            cmbStopStoreType.SelectionChanged += new SelectionChangedEventHandler(cmbStopStoreType_SelectionChanged);

            txtStopStoreValue.PreviewKeyDown += new KeyEventHandler(textBox_PreviewKeyDown);
            txtStopStoreValue.LostFocus += new RoutedEventHandler(txtStopStoreValue_LostFocus);

            btnFileSetup.Click += new RoutedEventHandler(btnFileSetup_Click);
            cbAutoFile.Click += new RoutedEventHandler(cbAutoFile_Click);

            txtProject.TextChanged += new TextChangedEventHandler(txtProject_TextChanged);
            txtRunName.TextChanged += new TextChangedEventHandler(txtRunName_TextChanged);
        }

        /// <summary>
        /// 移除事件
        /// </summary> 
        private void RemoveEvent()
        {
            cmbSampleInterval.SelectionChanged -= new SelectionChangedEventHandler(comBoSampleInterval_SelectionChanged);

            txtSampleInterval.PreviewKeyDown -= new KeyEventHandler(textBox_PreviewKeyDown);
            txtSampleInterval.LostFocus -= new RoutedEventHandler(txtSampleInterval_LostFocus);

            cbSetStopStore.Click -= new RoutedEventHandler(cbSetStopStore_Click);
            cmbStopStoreType.SelectionChanged -= new SelectionChangedEventHandler(cmbStopStoreType_SelectionChanged);
            txtStopStoreValue.PreviewKeyDown -= new KeyEventHandler(textBox_PreviewKeyDown);
            txtStopStoreValue.LostFocus -= new RoutedEventHandler(txtStopStoreValue_LostFocus);

            btnFileSetup.Click -= new RoutedEventHandler(btnFileSetup_Click);
            cbAutoFile.Click -= new RoutedEventHandler(cbAutoFile_Click);

            txtProject.TextChanged -= new TextChangedEventHandler(txtProject_TextChanged);
            txtRunName.TextChanged -= new TextChangedEventHandler(txtRunName_TextChanged);
        }

        /// <summary>
        /// 测试目录改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtRunName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only a name that passes both checks reaches the model; otherwise the model keeps the
            // old name and no Refresh runs.
            string strNewRunName = txtRunName.Text;//获取 testRunName

            //检测是否有非法字符
            if (strNewRunName.CheckNameValid() && strNewRunName.IsRightRunName())
            {
                //更改Run命名，自动创建Run选项状态失效
                m_ProjectRunParam.IsUserChangeTestName = true;
                // Marking the name as user-changed comes before the assignment and Refresh, so the
                // refreshed display reflects the user's name.
                m_ProjectRunParam.RunName = strNewRunName;

                // Refresh recomputes the suffix and the existence colouring; the handlers are
                // detached during it, so rewriting txtRunName.Text does not loop back here.
                Refresh();
            }
        }

        /// <summary>
        /// 工程名改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtProject_TextChanged(object sender, TextChangedEventArgs e)
        {
            //检测是否有非法字符
            string strProjectName = txtProject.Text;

            // An invalid name is not stored, and the Refresh below writes the stored ProjectName
            // back into the box, reverting the edit.
            if (strProjectName.CheckNameValid())
            {
                m_ProjectRunParam.ProjectName = strProjectName;

                //更改Project命名
                m_ProjectRunParam.IsUserChangeProjectName = true;
            }

            // Also updates the displayed path, which is built from ProjectName.
            Refresh();
        }

        /// <summary>
        /// 自动生成 Run 复选框事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cbAutoFile_Click(object sender, RoutedEventArgs e)
        {
            // The model is updated before Refresh so the suffix text and the checkbox caption
            // follow the new state.
            m_ProjectRunParam.IsAutoCreateRun = cbAutoFile.IsChecked.Value;

            //更改是否自动生成有效
            m_ProjectRunParam.IsUserChangeTestName = true;

            Refresh();

            // This must follow Refresh, because it reads the sample-interval visibility that
            // Refresh has just recomputed.
            SetIsAutoGenerateRun();

            // Listeners are notified only after the model and the visibility-derived flag are both
            // up to date.
            if (AutoFile != null)
            {
                AutoFile();
            }
        }

        /// <summary>
        /// 设置停止触发的值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void txtStopStoreValue_LostFocus(object sender, RoutedEventArgs e)
        {
            float fltTrigTime;

            // Trimmed text that parses becomes the new value; anything else is replaced by the
            // current model value, so the box never keeps unparsed text.
            if (Single.TryParse(txtStopStoreValue.Text.Trim(), out fltTrigTime))
            {
                m_ProjectRunParam.StoreValue = fltTrigTime;
            }
            else
            {
                txtStopStoreValue.Text = m_ProjectRunParam.StoreValue.ToString();
            }
        }

        /// <summary>
        /// 点击跳转到测试文件及测试保存路径设置页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void btnFileSetup_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is modal and owned by the main window; afterwards Refresh shows whatever
            // it changed in ProjectRunParam.
            FileNameWindow fileWindow = new FileNameWindow();
            fileWindow.Owner = System.Windows.Application.Current.MainWindow;
            fileWindow.SetHardWareUser(m_MainController);
            fileWindow.ShowDialog();

            Refresh();
        }

        /// <summary>
        /// 设置停止触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cbSetStopStore_Click(object sender, RoutedEventArgs e)
        {
            // The same order as in cbAutoFile_Click applies: update, Refresh, then derive
            // IsAutoGenerateRun from the new visibility.
            m_ProjectRunParam.IsSetStop = cbSetStopStore.IsChecked.Value;

            Refresh();

            SetIsAutoGenerateRun();
        }

        /// <summary>
        /// 预览键盘按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys outside the allowed set are swallowed before they reach the box; Return is then
            // treated separately below.
            if (!NumberInputKey.FloatGreaterZeroNumKeys.Contains(e.Key))
            {
                e.Handled = true;
            }

            // 进行文本框的值确认
            if (e.Key == Key.Return)
            {
                // Dispatches on the control name, so renaming either box in XAML silently disables
                // commit-on-Return for it.
                string strName = (sender as TextBox).Name;

                switch (strName)
                {
                    case "txtStopStoreValue":
                        // Return commits the value the same way losing focus does; the handlers
                        // ignore their event arguments, so passing null is fine.
                        txtStopStoreValue_LostFocus(sender, null);
                        break;

                    case "txtSampleInterval":
                        txtSampleInterval_LostFocus(sender, null);
                        break;

                    default:
                        break;
                }

                // Marking Return as handled keeps it from reaching other handlers.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 停止触发类型改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbStopStoreType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Guard for a selection change that arrives before SetParam has supplied the model.
            if (m_ProjectRunParam == null)
            {
                return;
            }

            // The stored store type is the combo index, so item order in XAML defines its meaning.
            m_ProjectRunParam.StoreType = cmbStopStoreType.SelectedIndex;
        }


        /// <summary>
        /// 采样间隔类型改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void comBoSampleInterval_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int SampleIntervalType = cmbSampleInterval.SelectedIndex;

            // An index of -1 (no selection) is ignored, so the model keeps its last valid type.
            if (m_ProjectRunParam == null || SampleIntervalType == -1)
            {
                return;
            }

            m_ProjectRunParam.SampleIntervalType = SampleIntervalType;
        }

        /// <summary>
        /// 采样间隔值改变后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSampleInterval_LostFocus(object sender, RoutedEventArgs e)
        {
            // 如果控件的值不合法，不再抛出事件
            if (Validation.GetErrors(txtSampleInterval).Count > 0)
            {
                // The value is left uncommitted while the binding reports errors, and the invalid
                // text stays in the box for the user to see.
                return;
            }

            Single fltSampleInterval;
            // Parsed with the current culture; unparsable text is reset to the model value below.
            if (Single.TryParse(txtSampleInterval.Text, out fltSampleInterval))
            {
                m_ProjectRunParam.SampleIntervalValue = fltSampleInterval;
            }
            else
            {
                txtSampleInterval.Text = m_ProjectRunParam.SampleIntervalValue.ToString();
            }
        }

        /// <summary>
        /// 是否显示连续触发的控件
        /// </summary>
        private void IsShowStopSave()
        {
            // The stop-storage panel is hidden unless both the hardware and the store-type checks
            // below pass.
            Visibility visibility = Visibility.Collapsed;

            //只有满足一下条件才显示下列控件
            bool isExistContinueSample = m_HardWareCtrl.IsExistContinueSample();
            // A store type of 0 from the channel manager is one of the two conditions for showing
            // the panel.
            bool storeTypeByManual = m_InstrumentManage.GetStoreType() == 0;
            if (isExistContinueSample && storeTypeByManual)
            {
                visibility = Visibility.Visible;
            }

            setStopSavePanel.Visibility = visibility;
        }

        /// <summary>
        /// 采样间隔判定显示
        /// </summary>
        private void IsShowSampleInterval()
        {
            Visibility visibility = Visibility.Collapsed;

            //自动生成Run且连续触发条件显示并勾选时，才显示采样间隔
            if (cbAutoFile.IsChecked.Value)
            {
                // Reads setStopSavePanel's visibility, so IsShowStopSave must run before this in
                // Refresh.
                if (cbSetStopStore.IsChecked.Value && setStopSavePanel.Visibility == Visibility.Visible)
                {
                    visibility = Visibility.Visible;
                }
            }

            sampleIntervalSp.Visibility = visibility;
        }

        /// <summary>
        /// 判定SampleInterval提示显示
        /// </summary>
        private void IsShowIntervalTipTextBlock()
        {
            Visibility visibility = Visibility.Collapsed;

            // The tip depends on a string value from the controller's query being exactly "1",
            // plus the same stop-storage conditions as the sample interval.
            bool isIVM = m_MainController.GetQuery().GetDataValue("IsZHYSoftWare") == "1";

            if (isIVM)
            {
                if (cbSetStopStore.IsChecked.Value && setStopSavePanel.Visibility == Visibility.Visible)
                {
                    visibility = Visibility.Visible;
                }
            }

            m_IntervalTipTextBlock.Visibility = visibility;
        }

        /// <summary>
        /// 设置是否要自动生成Run
        /// </summary>
        private void SetIsAutoGenerateRun()
        {
            // The flag mirrors the sample-interval panel's visibility, so it is true only when
            // auto-create is checked, stop-storage is checked and the stop-storage panel is shown.
            m_ProjectRunParam.IsAutoGenerateRun = (sampleIntervalSp.Visibility == Visibility.Visible);
        }


        /// <summary>
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            // Handlers are detached for the whole refresh so that setting Text, IsChecked and
            // SelectedIndex below does not write back into the model or recurse into Refresh.
            RemoveEvent();

            txtRunName.Text = m_ProjectRunParam.RunName;
            txtProject.Text = m_ProjectRunParam.ProjectName;
            // The path is CreateProjectDir followed by ProjectName and a trailing backslash, so
            // CreateProjectDir is expected to end with its own separator.
            tbFilePath.Text = string.Format(@"{0}{1}\", m_ProjectRunParam.CreateProjectDir, m_ProjectRunParam.ProjectName);
            cbSetStopStore.IsChecked = m_ProjectRunParam.IsSetStop;

            cmbStopStoreType.SelectedIndex = m_ProjectRunParam.StoreType;
            txtStopStoreValue.Text = m_ProjectRunParam.StoreValue.ToString();

            //选择是否自动保存
            cbAutoFile.IsChecked = m_ProjectRunParam.IsAutoCreateRun;

            //显示采样间隔时间
            cmbSampleInterval.SelectedIndex = m_ProjectRunParam.SampleIntervalType;
            txtSampleInterval.Text = m_ProjectRunParam.SampleIntervalValue.ToString();

            //默认文件名生成下method后缀，否则修改工作文件名。
            string strMethodName = m_ProjectRunParam.GetShowRunName();
            if (m_ProjectRunParam.IsAutoCreateRun)
            {
                // Shows only the part of the display name after the run name. For example, a
                // display name "Run1_001" with RunName "Run1" gives "_001". This requires the
                // display name to be at least as long as RunName.
                tbSuffix.Text = strMethodName.Remove(0, m_ProjectRunParam.RunName.Length);
                cbSetStopStore.Content = MultiLanguage.GetText(214);
                tbSuffix.Visibility = Visibility.Visible;
            }
            else
            {
                // Without auto-create the whole display name is stored in the hidden suffix block.
                tbSuffix.Text = strMethodName;
                cbSetStopStore.Content = MultiLanguage.GetText(503);
                tbSuffix.Visibility = Visibility.Collapsed;
            }

            //Project字体
            txtProject.Foreground = CtrlExtFun.GetBrushByFileIsExist(m_ProjectRunParam.CheckProjectFileNameExist());

            //Run字体
            txtRunName.Foreground = CtrlExtFun.GetBrushByFileIsExist(m_ProjectRunParam.CheckRunFileNameExist());

            //判定连续触发显示
            IsShowStopSave();

            //采样间隔判定显示
            IsShowSampleInterval();

            //判定SampleInterval提示显示
            IsShowIntervalTipTextBlock();

            // Reattaching last means only user actions made after the refresh reach the handlers.
            AddEvent();
        }

        public void SetPathSetVisible(bool isNeed)
        {
            // Collapsed rather than Hidden, so the block frees its layout space.
            TextBlock1.Visibility = isNeed ? Visibility.Visible : Visibility.Collapsed;
        }

        public void Dispose()
        {
            // Detaches the control's handlers; the model and controller references are kept.
            RemoveEvent();
        }
    }
}
