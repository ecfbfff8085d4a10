/*
 * A dialog that collects a label, a content name and, optionally, a save type picked from a
 * "|"-separated multilanguage text. The caller sets LabelName, ContentName and IsAnalysisContent,
 * shows the window, then reads ReturnResult once it closes. OK sets ReturnResult to true only when
 * the content passes validation; Cancel sets it to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;

using ObdeVio;

namespace FenbeVel
{
    /// <summary>
    /// 文件名窗口
    /// </summary>
    public partial class DHFileName : DHWindow
    {
        public DHFileName() : this(0)
        {
        }

        /// <summary>
        /// filter 为 0 时不提供保存类型选择；否则以该多语言文本（以“|”分隔）列出可选保存类型
        /// </summary>
        public DHFileName(int filter)
        {
            InitializeComponent();
            if (filter == 0)
            {
                // With no filter the save-type row is hidden and the combo box gets no items.
                saveType.Visibility = Visibility.Collapsed;
            }
            else
            {
                // For example, a text of "A|B" lists "A" and "B", and the next line preselects
                // "A".
                cmbType.ItemsSource = MultiLanguage.GetText(filter).Split('|');
                cmbType.SelectedIndex = 0;
            }
        }

        #region Property： ReturnResult
        /// <summary>
        /// ReturnResult: 是否返回窗口成功操作的结果
        /// </summary>
        public Boolean ReturnResult { get; set; }
        #endregion

        #region Property： IsAnalysisContent
        /// <summary>
        /// IsAnalysisContent: 是否对内保存容进行分析
        /// </summary>
        public Boolean IsAnalysisContent { get; set; }
        #endregion

        #region Property： LabelName
        /// <summary>
        /// LabelName: 标签名称
        /// </summary>
        public String LabelName
        {
            get
            {
                return tbName.Text;
            }
            set
            {
                tbName.Text = value;
            }
        }
        #endregion

        #region Property： ContentName
        /// <summary>
        /// ContentName: 内容
        /// </summary>
        public String ContentName
        {
            get
            {
                // The content is trimmed on read, but the label is returned as typed.
                return tbContent.Text.Trim();
            }
            set
            {
                tbContent.Text = value;
            }
        }
        #endregion

        #region Property： SaveType
        /// <summary>
        /// SaveType: 保存类型
        /// </summary>
        public String SaveType
        {
            get
            {
                // Read this only when the dialog was built with a nonzero filter, since otherwise
                // no item is selected.
                return cmbType.SelectedItem.ToString();
            }
            // The setter does nothing, so the value comes only from the combo box selection.
            private set { }
        }
        #endregion

        #region btnOK_Click():确定按扭事件
        /// <summary>
        /// btnOK_Click():确定按扭事件
        /// </summary>
        /// <param name="sender">事件源对象</param>
        /// <param name="e">事件参数</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Empty or whitespace-only content shows an error and keeps the dialog open.
            if(tbContent.Text.Trim() == "")
            {
                WpfUtil.WinMsgBox(4061, DHMsgBoxIcon.Error);
            }
            else if(IsAnalysisContent && tbContent.Text.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
            {
                // Reached only when IsAnalysisContent is set and the untrimmed text contains a
                // character that is invalid in file names.
                WpfUtil.WinMsgBox(4058, DHMsgBoxIcon.Error);
            }
            else
            {
                // This is set before Close so the caller sees it once the window has closed.
                ReturnResult = true;
                Close();
            }
        }
        #endregion

        #region btnCancel_Click():取消按扭窗口关闭事件
        /// <summary>
        /// btnCancel_Click():取消按扭窗口关闭事件
        /// </summary>
        /// <param name="sender">事件源对象</param>
        /// <param name="e">事件参数</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ReturnResult = false;
            this.Close();
        }
        #endregion
    }
}
