/*
 * Builds a two-column grid of radio buttons, one per semicolon-separated entry of localized text
 * 5106, each paired by index with a TrialType value. Checking a button raises ButtonEvent and
 * sends command 407 over the chat given to SetChat. SetChat and ResetParam rebuild the buttons,
 * query command 60 and check the button whose type matches the reply. The export button asks for a
 * save path, passes it and two radio states to ExportResult, and treats an empty reply as success.
 */
using FenbeVel;
using Display;
using ObdeVio;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
namespace ViewControl
{
    public partial class MaterialView : UserControl, IParamControl
    {
        public MaterialView()
        {
            InitializeComponent();
        }

        public delegate void ButtonHanlder(KeyValuePair<TrialType, string> sender);

        public event ButtonHanlder ButtonEvent;
        public event Func<string, bool, bool, string> ExportResult;

        private void LoadTrialType()
        {
            try
            {
                // Enum values in declaration order; text entry h is paired with array[h].
                TrialType[] array = (TrialType[])Enum.GetValues(typeof(TrialType));

                string[] texts = MultiLanguage.GetText(5106).Split(';');
                uGridContainer.Children.Clear();
                uGridContainer.RowDefinitions.Clear();
                if (texts == null)
                {
                    return;
                }
                int h = 0;

                if (texts.Length > 0)
                {
                    // Rounds the row count up for two buttons per row, e.g. 5 entries give 2 + 1 =
                    // 3 rows of 25 pixels.
                    int t = texts.Length % 2 == 0 ? texts.Length / 2 : texts.Length / 2 + 1;

                    for (int j = 0; j < t; j++)
                    {
                        RowDefinition rowDefinition = new RowDefinition();
                        rowDefinition.Height = new System.Windows.GridLength(25);
                        uGridContainer.RowDefinitions.Add(rowDefinition);
                    }

                    for (; h < texts.Length; h++)
                    {
                        RadioButton rbtn = new RadioButton();
                        rbtn.DataContext = new KeyValuePair<TrialType, string>(array[h], texts[h]);
                        rbtn.Margin = new Thickness(5);
                        rbtn.Content = texts[h];
                        rbtn.Tag = array[h];
                        // Fills rows left to right, e.g. h = 3 lands in column 1, row 1.
                        rbtn.SetValue(Grid.ColumnProperty, (h) % 2);
                        rbtn.SetValue(Grid.RowProperty, (h) / 2);
                        // Checked also fires when IsChecked is set in code, so ReloadParam's
                        // selection raises this handler too.
                        rbtn.Checked += Type_Click;
                        uGridContainer.Children.Add(rbtn);
                    }
                }
            }
            catch
            {
            }
        }
        private void Type_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rbtn = sender as RadioButton;
            if (ButtonEvent == null || rbtn == null)
            {
                return;
            }
            // Ignores any button whose DataContext is not the pair set in LoadTrialType.
            if (!(rbtn.DataContext is KeyValuePair<TrialType, string>))
            {
                return;
            }
            ButtonEvent((KeyValuePair<TrialType, string>)rbtn.DataContext);
            // Subscribers are notified first, then the TrialType stored in Tag is sent as command
            // 407.
            ExtFun.SendCmd(_chat, 407, rbtn.Tag, null);

        }

        #region IParamControl 成员

        public UserControl GetParamControl()
        {
            return this;
        }

        private Chat _chat;
        public void SetChat(Chat chat, CommonControl control)
        {
            this._chat = chat;
            ReloadParam();
        }

        public void ResetParam()
        {
            ReloadParam();
        }
        //获取数据
        private void ReloadParam()
        {
            // Detaching before attaching keeps one export click handler however many times the
            // view reloads.
            RemoveEvent();
            LoadTrialType();
            if (_chat != null)
            {
                QueryCommand qc = new QueryCommand(60);
                ExtFun.QueryCmd(_chat, qc, 60, null, null);
                // The current trial type comes back in m_wParam of the query.
                TrialType type = (TrialType)qc.m_wParam;
                foreach (RadioButton rbtn in uGridContainer.Children)
                {
                    if ((TrialType)rbtn.Tag == type)
                    {
                        // This raises Type_Click, so ButtonEvent fires and command 407 is resent
                        // for the current type.
                        rbtn.IsChecked = true;
                        break;
                    }
                }
            }
            AddEvent();
        }
        public void SetViewSync(bool bSync)
        {
        }

        public void AddChildControl(UserControl control)
        {
        }

        public CheckBox GetViewSyncCheckBox()
        {
            // Returns a new checkbox that is not part of this view.
            return new CheckBox();
        }
        public void DisposeControl()
        {

        }
        #endregion
        private void AddEvent()
        {
            this.btnExport.Click += btnExport_Click;
        }
        private void RemoveEvent()
        {
            this.btnExport.Click -= btnExport_Click;
        }
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            string ZipTemp = "";
            var export = new
            {
                filePath = ""
            };
            if (ExportResult == null)
            {
                return;
            }
            // The callback replaces the anonymous object; if it is never called, filePath stays
            // empty and export stops.
            WpfUtil.SaveFile(32158, ValteRio.Desktop, (str) => export = new { filePath = str }, 4066, false);
            if (string.IsNullOrEmpty(export.filePath))
            {
                return;
            }
            ZipTemp = ExportResult(export.filePath, rbPartData.IsChecked.Value, rbRelative.IsChecked.Value);

            // An empty reply means success; any other text is shown as the error message.
            if (string.IsNullOrEmpty(ZipTemp))
            {
                // If the message box returns true, the exported file is opened through the shell.
                if (DHMsgBox.Show(3711, DHMsgBoxIcon.Information, null, false, 9))
                {
                    System.Diagnostics.Process.Start(export.filePath);
                }
            }
            else
            {
                DHMsgBox.Show(ZipTemp, DHMsgBoxIcon.Error, null, false, 9);
            }
        }
    }
}
