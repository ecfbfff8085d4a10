/*
 * Code-behind for the editable file combo box, which renames a file in place. The first non-Enter
 * key press opens a rename session and remembers the original name. Pressing Enter, or losing
 * focus during a session, runs Rename. Rename validates the typed text and rejects names already
 * in the list, restoring the shown name when either check fails. A valid new name is passed to the
 * view model's RenameFile.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenbeVel;

namespace MilaRix
{
    /// <summary>
    /// FileView.xaml 的交互逻辑
    /// </summary>
    public partial class FileView : UserControl
    {
        public FileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Name that was selected when the current rename session started; the rename is sent as
        /// from this name.
        /// </summary>
        private string srcName;

        /// <summary>
        /// True from the first edit key press until Rename runs.
        /// </summary>
        private bool isRenaming = false;
        private void cbFiles_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the typed name right away.
            if (e.Key == Key.Return)
            {
                Rename();
            }
            else
            {
                // Only the first key press of a session captures srcName, so later keystrokes
                // don't overwrite the original name.
                if (!isRenaming)
                {
                    isRenaming = true;
                    srcName = cbFiles.SelectedItem as string;
                }
            }
        }

        private void cbFiles_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus renames only when an edit is in progress, so a plain focus change does
            // nothing.
            if (isRenaming)
            {
                Rename();
                isRenaming = false;
            }
        }

        /// <summary>
        /// 改文件名称
        /// </summary>
        private void Rename()
        {
            ModalDataViewModel viewModel = DataContext as ModalDataViewModel;
            if (viewModel == null)
            {
                return;
            }
            // SelectedValue is null if nothing is selected.
            string currentName = cbFiles.SelectedValue?.ToString();
            // The session ends before validation, so rejected input doesn't leave it open.
            isRenaming = false;
            string newRenameName = cbFiles.Text.Trim();
            // Invalid text is discarded by restoring the currently selected name.
            if (!CheckNameValid(newRenameName))
            {
                cbFiles.Text = currentName;
                return;
            }
            
            var files = viewModel.Files;
            // Duplicate check: with Files {A, B}, current A and text B, an error is shown and the
            // text reverts to A; retyping the unchanged name is not a duplicate.
            for (int i = 0; i < files.Count; i++)
            {
                if (newRenameName != currentName)
                {
                    if (newRenameName == files[i])
                    {
                        //如果已经存在这个名称
                        WpfUtil.WinMsgBox(19976, DHMsgBoxIcon.Error);
                        cbFiles.Text = currentName;
                        return;
                    }
                }
            }

            // Nothing is sent unless the new name differs from the session's original name and
            // that original name is known.
            if (!string.IsNullOrEmpty(newRenameName) && !string.IsNullOrWhiteSpace(srcName) && newRenameName != srcName)
            {
                viewModel.RenameFile(srcName, newRenameName);
            }
        }

        /// <summary>
        /// 名称是否有效检测（无非法字符）
        /// </summary>
        /// <returns>true（有效）false（无效）</returns>
        public bool CheckNameValid(string fileName)
        {
            bool valid = true;
            // Rejects null, empty or whitespace-only names and any name containing a character
            // from Path.GetInvalidFileNameChars, e.g. "a/b".
            if (string.IsNullOrEmpty(fileName) || fileName.Trim() == "" || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
            {
                valid = false;
            }

            return valid;
        }
    }
}
