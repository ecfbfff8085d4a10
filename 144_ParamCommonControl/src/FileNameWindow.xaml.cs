/*
 * Edits how stored run file names are built: a prefix, optional date and time parts with chosen
 * formats, and a start number for numbered files. SetHardWareUser supplies the controller and the
 * localized texts, and it must be called before the window loads. On load, InitParam copies the
 * current run parameters into a clone, and every control change writes the controls into that
 * clone through ShowDemo to refresh the preview label. Only btnSure_Click writes the values onto
 * the object returned by GetProjectRunParam; Cancel and the close button only close, leaving it
 * unchanged.
 */
using System.Windows;
using System;
using Common;
using System.Windows.Controls;
using FenbeVel;
using ObdeVio;
using Algorithm;
namespace ParamCommonControl
{
    /// <summary>
    /// 保存==>选项命名规则
    /// </summary>
    public partial class FileNameWindow : FenbeVel.DHWindow
    {
        /// <summary>
        /// 文件名不允许使用的关键字
        /// </summary>
        private const string FILENAMENOTALLOW = "Scope";
        /// <summary>
        /// 主控制器
        /// </summary>
        private IMainController m_MainControlQuery;
        /// <summary>
        /// Working copy that the controls edit and the preview uses; it stays null until InitParam
        /// runs with a controller.
        /// </summary>
        private ProjectRunParam m_ProjectParam;
        /// <summary>
        /// 构造函数
        /// </summary>
        public FileNameWindow()
        {
            InitializeComponent();
            this.Loaded += FileNameWindow_Loaded;
            // Attaches the "FileName" validation to txtPre; btnSure_Click checks its errors before
            // saving.
            ValidateBinding();
        }
        /// <summary>
        /// 绑定数据验证
        /// </summary>
        private void ValidateBinding()
        {
            FenbeVel.WpfExtFun.ValidateBinding(txtPre, "FileName");
        }
        /// <summary>
        /// 显示文字
        /// </summary>
        private void SetDisplay()
        {
            Title = MultiLanguage.GetText("Filei-Name");
            lbStart.Text = MultiLanguage.GetText("Nwx-Start");
            ckDate.Content = MultiLanguage.GetText("Data");
            ckTime.Content = MultiLanguage.GetText("Time");
            ckMoreFile.Content = MultiLanguage.GetText("More-File");
            btnOk.Content = MultiLanguage.GetText("OK");
            btnCancel.Content = MultiLanguage.GetText("Cancel");
        }
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="query"></param>
        public void SetHardWareUser(IMainController query)
        {
            m_MainControlQuery = query;
            SetDisplay();
        }
        /// <summary>
        /// 初始参数
        /// </summary>
        private void InitParam()
        {
            // Without a controller nothing is loaded and m_ProjectParam stays null, so
            // SetHardWareUser must be called before Loaded.
            if (m_MainControlQuery == null)
            {
                return;
            }
            ProjectRunParam tmp = m_MainControlQuery.GetProjectRunParam();
            // Editing a clone lets the preview change freely without touching the object returned
            // by GetProjectRunParam.
            m_ProjectParam = tmp.Clone();
            //文件名
            this.txtPre.Text = m_ProjectParam.RunName;
            //添加日期
            this.ckDate.IsChecked = m_ProjectParam.IsDateStoring;
            //添加时间
            this.ckTime.IsChecked = m_ProjectParam.IsTimeStoring;
            //存多个文件
            this.ckMoreFile.IsChecked = m_ProjectParam.IsNumStoring;
            cbxDate.Text = m_ProjectParam.DateStrFormat;
            cbxTime.Text = m_ProjectParam.TimeStrFormat;
            this.nbNum.Value = m_ProjectParam.StartNum;
            this.txtPre.Text = m_ProjectParam.RunName;
        }

        #region 事件函数
        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSure_Click(object sender, RoutedEventArgs e)
        {
            // Any validation error on the name box blocks saving and keeps the window open.
            if (Validation.GetErrors(txtPre).Count > 0)
            {
                return;
            }
            ProjectRunParam tmp = m_MainControlQuery.GetProjectRunParam();
            tmp.IsDateStoring =ckDate.IsChecked.Value;
            tmp.IsNumStoring = ckMoreFile.IsChecked.Value;
            tmp.IsTimeStoring = ckTime.IsChecked.Value;
            tmp.RunName = txtPre.Text;
            tmp.DateStrFormat = cbxDate.Text;
            // The stored digit count is the length of the number's text; for example, a start
            // number of 100 gives "100" and a length of 3.
            tmp.NumDefaultLength = nbNum.Value.ToString().Length;
            tmp.StartNum =(int) nbNum.Value;
            tmp.StoreValue = (int)nbNum.Value;
            tmp.TimeStrFormat = cbxTime.Text;
            tmp.IsUserChangeTestName = true;
            Close();
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 预览显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPre_TextChanged(object sender, EventArgs e)
        {
            if (!WpfExtFun.CheckNameValid(txtPre.Text))
            {
                // Reverting to the last accepted name raises TextChanged again with valid text,
                // which then refreshes the preview. RunName holds the last accepted name because
                // ShowDemo updates it on each valid change.
                txtPre.Text = m_ProjectParam.RunName;
                return;
            }
            ShowDemo();
        }

        private void ShowDemo()
        {
            // Date and time formats are read here from the content of the selected ComboBoxItem,
            // while btnSure_Click reads the combo boxes' Text.
            m_ProjectParam.RunName = txtPre.Text;
            m_ProjectParam.IsDateStoring = ckDate.IsChecked.Value;
            m_ProjectParam.DateStrFormat = (cbxDate.SelectedItem as ComboBoxItem).Content as string;
            m_ProjectParam.StartNum = (int)nbNum.Value;
            m_ProjectParam.NumDefaultLength = nbNum.Value.ToString().Length;
            m_ProjectParam.IsTimeStoring = ckTime.IsChecked.Value;
            m_ProjectParam.TimeStrFormat = (cbxTime.SelectedItem as ComboBoxItem).Content as string;
            m_ProjectParam.IsNumStoring = ckMoreFile.IsChecked.Value;
            labelname.Text = m_ProjectParam.GetShowRunName();
        }

        #endregion

        #region 事件绑定
        /// <summary>
        /// 事件绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileNameWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Handlers are attached only after InitParam has filled the controls, so loading the
            // initial values does not run ShowDemo or the name check before m_ProjectParam exists.
            InitParam();
            ShowDemo();
            //事件绑定
            cbxTime.SelectionChanged += cbxTime_SelectionChanged;
            // The date combo box shares the time handler because both only refresh the preview.
            cbxDate.SelectionChanged += cbxTime_SelectionChanged;
            nbNum.ValueChanged += txtNum_ValueChanged;
            txtPre.TextChanged += txtPre_TextChanged;
            ckDate.Click += ckDate_Click;
            ckTime.Click += ckTime_Click;
            ckMoreFile.Click += ckMoreFile_Click;
        }
        /// <summary>
        /// 实时存储单选功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ckMoreFile_Click(object sender, RoutedEventArgs e)
        {
            // Time and more-file are mutually exclusive: checking more-file clears time.
            if (ckMoreFile.IsChecked == true)
            {
                ckTime.IsChecked = false;
            }
            ShowDemo();
            // !IsChecked == true holds only when date is unchecked. If time is unchecked too,
            // more-file is checked again, so at least one of date, time or more-file stays
            // selected.
            if (!ckDate.IsChecked == true)
            {
                if (ckTime.IsChecked == true)
                {
                    return;
                }
                ckMoreFile.IsChecked = true;
            }
        }
        /// <summary>
        /// 手动存储单选功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ckTime_Click(object sender, RoutedEventArgs e)
        {
            // Mirror of ckMoreFile_Click: checking time clears more-file, and time is checked
            // again if the click would leave date, time and more-file all unchecked.
            if (ckTime.IsChecked == true)
            {
                ckMoreFile.IsChecked = false;
            }
            ShowDemo();
            if (!ckDate.IsChecked == true)
            {
                if (ckMoreFile.IsChecked == true)
                {
                    return;
                }
                ckTime.IsChecked = true;
            }
        }

        void ckDate_Click(object sender, RoutedEventArgs e)
        {
            ShowDemo();
            // Unchecking date is undone when neither time nor more-file is checked, so at least
            // one name part stays selected.
            if (ckTime.IsChecked == false)
            {
                if (ckMoreFile.IsChecked == true)
                {
                    return;
                }
                ckDate.IsChecked = true;
            }
        }

        void txtNum_ValueChanged(object sender, RoutedEventArgs e)
        {
            ShowDemo();
        }

        void cbxTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ShowDemo();
        }
        #endregion
    }
}
