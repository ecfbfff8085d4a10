/*
 * A window that edits an MDExportParam. InitUI copies its values into the controls, and each
 * control's handler writes changes straight back to the same object as the user clicks, selects,
 * leaves a box or presses Enter. Handlers are detached while InitUI fills the controls and
 * attached again at the end, so filling causes no write-back and a second InitUI call does not
 * attach them twice. The seven file-name boxes share one pair of handlers that saves all of them
 * at once, matched by control name. There is no separate apply or cancel step.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CommonInterface;

namespace MilaRix
{
    /// <summary>
    /// Interaction logic for ExportPropertiesView.xaml
    /// </summary>
    public partial class ExportPropertiesView : Window
    {
        /// <summary>
        /// The parameter object every handler reads and writes. InitUI sets it before AddEvent
        /// attaches the handlers that write to it.
        /// </summary>
        private MDExportParam m_ExportParam;
        /// <summary>
        /// The seven file-name boxes. The use-MD-names checkbox enables or disables them together,
        /// and TextBoxlst_LostFocus reads them together.
        /// </summary>
        private List<TextBox> TextBoxlst;
        private ValrolorProject m_Project;

        /// <summary>
        /// InitTextBoxlst runs after InitializeComponent because it needs the named controls to
        /// exist.
        /// </summary>
        public ExportPropertiesView()
        {
            InitializeComponent();
            InitTextBoxlst();
        }

        private void InitTextBoxlst()
        {
            TextBoxlst = new List<TextBox>();
            TextBoxlst.Add(tbStoredData);
            TextBoxlst.Add(tbSnapshot);
            TextBoxlst.Add(tbStrainSurvey);
            TextBoxlst.Add(tbFastData);

            TextBoxlst.Add(tbHandStoredData);
            TextBoxlst.Add(tbHandSnapshot);
            TextBoxlst.Add(tbHandStrainSurvey);
        }

        /// <summary>
        /// Stores the project and parameters, then sets every control from the parameters. It runs
        /// with handlers detached so that setting control values writes nothing back.
        /// </summary>
        public void InitUI(ValrolorProject project, MDExportParam mdExportParam)
        {
            m_Project = project;
            m_ExportParam = mdExportParam;
            // Detaching first matters because Items.Clear and setting cbSeparator.Text below
            // change the selection, which would otherwise write a separator value back. It also
            // stops repeated calls from stacking duplicate handlers, since removing a handler that
            // is not attached does nothing.
            RemoveEvent();
            filefolder.Text = m_ExportParam.CreateExportDir;
            // The stored output type is an int compared with the ExportType values. If it matches
            // none of them, no radio button is checked.
            if (m_ExportParam.OutputType == (int)MDExportParam.ExportType.DataFile_ASCII)
            {
                rbASCII.IsChecked = true;
            }
            if (m_ExportParam.OutputType == (int)MDExportParam.ExportType.DataFile_Execl)
            {
                rbEXCEL.IsChecked = true;
            }
            if (m_ExportParam.OutputType == (int)MDExportParam.ExportType.DataFile_CSV)
            {
                rbCSV.IsChecked = true;
            }
            cbUseMDName.IsChecked = m_ExportParam.IsUseMDFileNames;
            filefolder.Text = m_ExportParam.CreateExportDir;

            UnitTextBoxlst();
            foreach (TextBox tb in TextBoxlst)
            {
                // The name boxes can be edited only when MD file names are not used.
                tb.IsEnabled = !(m_ExportParam.IsUseMDFileNames);
            }
            tbComment.Text = m_ExportParam.MDServerComment;
            cbMDServer.IsChecked = m_ExportParam.IsUseMDServerComment;
            tbComment.IsEnabled = !(m_ExportParam.IsUseMDServerComment);
            // Items are added in the order Tab, comma, semicolon. cbSeparator_SelectionChanged
            // casts the selected position straight to SeparatorType, so this order must match the
            // enum's numeric values.
            cbSeparator.Items.Clear();
            cbSeparator.Items.Add("Tab");
            cbSeparator.Items.Add(",");
            cbSeparator.Items.Add(";");
            // Setting Text selects the item with that text. A separator type that matches none of
            // the checks leaves no item selected.
            if (m_ExportParam.ASCIISeparatorType == MDExportParam.SeparatorType.Separator_TAB)
            {
                cbSeparator.Text = "Tab";
            }
            if (m_ExportParam.ASCIISeparatorType == MDExportParam.SeparatorType.Separator_Comma)
            {
                cbSeparator.Text = ",";
            }
            if (m_ExportParam.ASCIISeparatorType == MDExportParam.SeparatorType.Separator_Semicolon)
            {
                cbSeparator.Text = ";";
            }
            // The separator applies only to ASCII output, so it is disabled for Excel and CSV. For
            // any other output type, the enabled state is left as it was.
            if (m_ExportParam.OutputType == (int)MDExportParam.ExportType.DataFile_ASCII)
            {
                cbSeparator.IsEnabled = true;
            }
            else if (m_ExportParam.OutputType == (int)MDExportParam.ExportType.DataFile_Execl || m_ExportParam.OutputType == (int)MDExportParam.ExportType.DataFile_CSV)
            {
                cbSeparator.IsEnabled = false;
            }
            cbChanelsIntoRows.IsChecked = m_ExportParam.IsExcelChannelsIntoRows;
            cbIncludeInformation.IsChecked = m_ExportParam.IsExcelIncludeChannelInformation;
            // The index is shown as text, and tbStartRow_LostFocus parses it back.
            tbStartRow.Text = m_ExportParam.DataStartColumnOrRowIndex.ToString();

            AddEvent();
        }

        private void UnitTextBoxlst()
        {
            tbStoredData.Text = m_ExportParam.ValrolorStoredDataFileName;
            tbSnapshot.Text = m_ExportParam.ValrolorSnapshotDataFileName;
            tbStrainSurvey.Text = m_ExportParam.ValrolorStrainSurveyDataFileName;
            tbFastData.Text = m_ExportParam.FastDataFileName;

            tbHandStoredData.Text = m_ExportParam.HandStoredDataFileName;
            tbHandSnapshot.Text = m_ExportParam.HandSnapshotDataFileName;
            tbHandStrainSurvey.Text = m_ExportParam.HandStrainSurveyDataFileName;
        }

        /// <summary>
        /// Opens the Windows Forms folder dialog. On OK the chosen folder is stored and shown; on
        /// cancel nothing changes.
        /// </summary>
        private void btnFilefolder_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialig = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialig.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string FileFolder = folderBrowserDialig.SelectedPath;
                m_ExportParam.CreateExportDir = FileFolder;
                filefolder.Text = FileFolder;
            }
        }

        /// <summary>
        /// Must list every handler that AddEvent attaches. A handler missing here would be attached
        /// once more on each InitUI call.
        /// </summary>
        private void RemoveEvent()
        {
            btnFilefolder.Click -= new RoutedEventHandler(btnFilefolder_Click);
            filefolder.LostFocus -= new RoutedEventHandler(filefolder_LostFocus);
            filefolder.KeyDown -= new System.Windows.Input.KeyEventHandler(filefolder_KeyDown);
            rbASCII.Click -= new RoutedEventHandler(rbASCII_rbEXCEL_rbCSV_Click);
            rbEXCEL.Click -= new RoutedEventHandler(rbASCII_rbEXCEL_rbCSV_Click);
            rbCSV.Click -= new RoutedEventHandler(rbASCII_rbEXCEL_rbCSV_Click);
            cbUseMDName.Click -= new RoutedEventHandler(cbUseMDName_Click);
            TextBoxRemove();
            cbMDServer.Click -= new RoutedEventHandler(cbMDServer_Click);
            tbComment.LostFocus -= new RoutedEventHandler(tbComment_LostFocus);
            tbComment.KeyDown -= new System.Windows.Input.KeyEventHandler(tbComment_KeyDown);
            
            cbSeparator.SelectionChanged -= new SelectionChangedEventHandler(cbSeparator_SelectionChanged);
            cbChanelsIntoRows.Click -= new RoutedEventHandler(cbChanelsIntoRows_Click);
            cbIncludeInformation.Click -= new RoutedEventHandler(cbIncludeInformation_Click);
            tbStartRow.LostFocus -= new RoutedEventHandler(tbStartRow_LostFocus);
            tbStartRow.KeyDown -= new System.Windows.Input.KeyEventHandler(tbStartRow_KeyDown);
        }

        private void AddEvent()
        {
            btnFilefolder.Click += new RoutedEventHandler(btnFilefolder_Click);
            filefolder.LostFocus += new RoutedEventHandler(filefolder_LostFocus);
            filefolder.KeyDown += new System.Windows.Input.KeyEventHandler(filefolder_KeyDown);
            rbASCII.Click += new RoutedEventHandler(rbASCII_rbEXCEL_rbCSV_Click);
            rbEXCEL.Click += new RoutedEventHandler(rbASCII_rbEXCEL_rbCSV_Click);
            rbCSV.Click += new RoutedEventHandler(rbASCII_rbEXCEL_rbCSV_Click);
            cbUseMDName.Click += new RoutedEventHandler(cbUseMDName_Click);
            cbMDServer.Click += new RoutedEventHandler(cbMDServer_Click);
            TextBoxAdd();
            tbComment.LostFocus += new RoutedEventHandler(tbComment_LostFocus);
            tbComment.KeyDown += new System.Windows.Input.KeyEventHandler(tbComment_KeyDown);
            cbSeparator.SelectionChanged += new SelectionChangedEventHandler(cbSeparator_SelectionChanged);
            cbChanelsIntoRows.Click += new RoutedEventHandler(cbChanelsIntoRows_Click);
            cbIncludeInformation.Click += new RoutedEventHandler(cbIncludeInformation_Click);
            tbStartRow.LostFocus += new RoutedEventHandler(tbStartRow_LostFocus);
            tbStartRow.KeyDown += new System.Windows.Input.KeyEventHandler(tbStartRow_KeyDown);
        }

        /// <summary>
        /// Every name box gets the same two shared handlers. A box added to TextBoxlst also needs
        /// matching lines here, in TextBoxRemove and in the switch of TextBoxlst_LostFocus.
        /// </summary>
        private void TextBoxAdd()
        {
            tbStoredData.LostFocus += new RoutedEventHandler(TextBoxlst_LostFocus);
            tbStoredData.KeyDown += new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);
            tbSnapshot.LostFocus += new RoutedEventHandler(TextBoxlst_LostFocus);
            tbSnapshot.KeyDown += new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);
            tbStrainSurvey.LostFocus += new RoutedEventHandler(TextBoxlst_LostFocus);
            tbStrainSurvey.KeyDown += new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);

            tbHandSnapshot.LostFocus += new RoutedEventHandler(TextBoxlst_LostFocus);
            tbHandSnapshot.KeyDown += new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);
            tbHandStoredData.LostFocus += new RoutedEventHandler(TextBoxlst_LostFocus);
            tbHandStoredData.KeyDown += new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);
            tbHandStrainSurvey.LostFocus += new RoutedEventHandler(TextBoxlst_LostFocus);
            tbHandStrainSurvey.KeyDown += new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);

            tbFastData.LostFocus += new RoutedEventHandler(TextBoxlst_LostFocus);
            tbFastData.KeyDown += new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);
        }

        private void TextBoxRemove()
        {
            tbStoredData.LostFocus -= new RoutedEventHandler(TextBoxlst_LostFocus);
            tbStoredData.KeyDown -= new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);
            tbSnapshot.LostFocus -= new RoutedEventHandler(TextBoxlst_LostFocus);
            tbSnapshot.KeyDown -= new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);
            tbStrainSurvey.LostFocus -= new RoutedEventHandler(TextBoxlst_LostFocus);
            tbStrainSurvey.KeyDown -= new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);

            tbHandSnapshot.LostFocus -= new RoutedEventHandler(TextBoxlst_LostFocus);
            tbHandSnapshot.KeyDown -= new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);
            tbHandStoredData.LostFocus -= new RoutedEventHandler(TextBoxlst_LostFocus);
            tbHandStoredData.KeyDown -= new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);
            tbHandStrainSurvey.LostFocus -= new RoutedEventHandler(TextBoxlst_LostFocus);
            tbHandStrainSurvey.KeyDown -= new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);

            tbFastData.LostFocus -= new RoutedEventHandler(TextBoxlst_LostFocus);
            tbFastData.KeyDown -= new System.Windows.Input.KeyEventHandler(TextBoxlst_KeyDown);
        }

        /// <summary>
        /// Enter saves the path at once, just as leaving the box does. The event arguments are not
        /// read, so null is passed.
        /// </summary>
        private void filefolder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.filefolder_LostFocus(sender, null);
            }
        }

        private void filefolder_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = filefolder.Text;
            // The typed path is stored exactly as entered, without checking that the folder
            // exists.
            m_ExportParam.CreateExportDir = text;
        }

        /// <summary>
        /// One handler serves all three radio buttons. Whichever button is checked sets the output
        /// type, and only ASCII enables the separator choice.
        /// </summary>
        private void rbASCII_rbEXCEL_rbCSV_Click(object sender, RoutedEventArgs e)
        {
            if (rbASCII.IsChecked == true)
            {
                m_ExportParam.OutputType = (int)MDExportParam.ExportType.DataFile_ASCII;
                cbSeparator.IsEnabled = true;
            }
            if (rbEXCEL.IsChecked == true)
            {
                m_ExportParam.OutputType = (int)MDExportParam.ExportType.DataFile_Execl;
                cbSeparator.IsEnabled = false;
            }
            if (rbCSV.IsChecked == true)
            {
                m_ExportParam.OutputType = (int)MDExportParam.ExportType.DataFile_CSV;
                cbSeparator.IsEnabled = false;
            }
        }

        private void cbUseMDName_Click(object sender, RoutedEventArgs e)
        {
            // The nullable IsChecked is cast to bool. The name boxes are then enabled only when MD
            // names are off.
            m_ExportParam.IsUseMDFileNames = (bool)cbUseMDName.IsChecked;
            foreach (TextBox tb in TextBoxlst)
            {
                tb.IsEnabled = !(bool)(cbUseMDName.IsChecked);
            }
        }

        private void cbMDServer_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsUseMDServerComment = (bool)cbMDServer.IsChecked;
            // The free-text comment box is disabled while the MD server comment is used instead.
            tbComment.IsEnabled = !(bool)(cbMDServer.IsChecked);
        }

        private void tbComment_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.tbComment_LostFocus(sender, null);
            }
        }

        private void tbComment_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = tbComment.Text;
            m_ExportParam.MDServerComment = text;
        }

        /// <summary>
        /// Enter commits the stored-data name the same way leaving the box does.
        /// </summary>
        public void tbStoredData_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.tbStoredData_LostFocus(sender, null);
            }
        }

        private void tbStoredData_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = tbStoredData.Text;
            m_ExportParam.ValrolorStoredDataFileName = text;
        }

        private void tbSnapshot_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.tbSnapshot_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// Saves only the snapshot name, unlike the shared handler, which saves all seven boxes.
        /// </summary>
        private void tbSnapshot_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = tbSnapshot.Text;
            m_ExportParam.ValrolorSnapshotDataFileName = text;
        }

        private void TextBoxlst_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.TextBoxlst_LostFocus(sender, null);
            }
        }

        /// <summary>
        /// Saves all seven name boxes whenever any one of them loses focus or gets Enter, choosing
        /// the target field by control Name. A box whose Name matches no case is skipped, so
        /// renaming a control in XAML also needs its case updated here.
        /// </summary>
        private void TextBoxlst_LostFocus(object sender, RoutedEventArgs e)
        {
            foreach (TextBox tb in TextBoxlst)
            {
                string text = tb.Text;
                switch (tb.Name)
                {
                    case "tbStoredData":
                        m_ExportParam.ValrolorStoredDataFileName = text;
                        break;
                    case "tbSnapshot":
                        m_ExportParam.ValrolorSnapshotDataFileName = text;
                        break;
                    case "tbStrainSurvey":
                        m_ExportParam.ValrolorStrainSurveyDataFileName = text;
                        break;
                    case "tbFastData":
                        m_ExportParam.FastDataFileName = text;
                        break;
                    case "tbHandStoredData":
                        m_ExportParam.HandStoredDataFileName = text;
                        break;
                    case "tbHandSnapshot":
                        m_ExportParam.HandSnapshotDataFileName = text;
                        break;
                    case "tbHandStrainSurvey":
                        m_ExportParam.HandStrainSurveyDataFileName = text;
                        break;
                }
            }

        }

        private void cbSeparator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selected position maps directly to the enum. For example, choosing ";" gives
            // index 2 and (SeparatorType)2. Clearing the items gives index -1, which is why InitUI
            // detaches this handler before refilling the list.
            m_ExportParam.ASCIISeparatorType = (MDExportParam.SeparatorType)(cbSeparator.SelectedIndex);
        }

        private void cbChanelsIntoRows_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsExcelChannelsIntoRows = (bool)(cbChanelsIntoRows.IsChecked);
        }

        private void cbIncludeInformation_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsExcelIncludeChannelInformation = (bool)(cbIncludeInformation.IsChecked);
        }

        /// <summary>
        /// Only a non-empty whole number is stored. For example, "3" sets the index to 3, while
        /// "abc" or "" leaves the stored value unchanged and the box keeps showing the rejected
        /// text.
        /// </summary>
        private void tbStartRow_LostFocus(object sender, RoutedEventArgs e)
        {
            string text = tbStartRow.Text;
            int res;
            if (string.IsNullOrEmpty(text) || !int.TryParse(text, out res))
            {
                return;
            }

            // TryParse has already confirmed that the text is an int before it is converted here.
            m_ExportParam.DataStartColumnOrRowIndex = ObdeVio.ExtFun.ToInt(text);
            return;
        }

        /// <summary>
        /// Enter applies the start index at once, just as leaving the box does.
        /// </summary>
        private void tbStartRow_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.tbStartRow_LostFocus(sender, null);
            }
            return;
        }

        /// <summary>
        /// Closing writes nothing itself; values reach m_ExportParam only through the handlers
        /// above.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
