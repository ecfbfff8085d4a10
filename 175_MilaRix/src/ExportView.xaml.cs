/*
 * A WPF control where the user picks which signals to export, previews one checked signal, edits
 * the experiment name and input data folder held in ShockParam, and exports the checked signals to
 * CSV. SetParam must run before anything else. It builds the list with a "select all" entry, a
 * WpfSignal whose m_Signal is null, in front of the manager's export signals, and hooks
 * PropertyChanged on every entry. a_PropertyChanged keeps the select-all box and the individual
 * boxes consistent, detaching its own handler while it sets boxes so it does not run again on its
 * own changes. SaveSourceData exports using the preview's selection and records the name of the
 * newly created CSV file.
 */
using Algorithm;
using ObdeVio;
using ExportData;
using PreviewControl;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using ViewControl;

namespace MilaRix
{
    public partial class ExportView : UserControl, IShockView
    {
        /// <summary>
        /// Index 0 is the select-all entry; the rest are the same WpfSignal objects the manager
        /// returned, so check states changed here are changed on those objects.
        /// </summary>
        private ObservableCollection<WpfSignal> m_ExportSignals;

        private ShockManager m_ShockManager;
        private ShockParam m_ShockParam;
        public ExportView()
        {
            InitializeComponent();
            dhDataPreview.InitDataPreview(null);
            dhDataPreview.SetTopViewHeight(new GridLength(30));
            m_ExportSignals = new ObservableCollection<WpfSignal>();
            listSignalListBox.ItemsSource = m_ExportSignals;
        }

        public void SetParam(ShockManager shockManager)
        {
            // Detaches the text box handlers first so a repeated call does not subscribe them
            // twice.
            RemoveEvent();
            m_ShockManager = shockManager;
            m_ShockParam = shockManager.GetShockParam();
            List<WpfSignal> lstExports = shockManager.GetExportSignals();

            // The preview shows the first checked signal; if none is checked, the first signal is
            // checked and shown. This happens before handlers are attached, so it triggers no
            // handling.
            WpfSignal firstExport = null;
            foreach (WpfSignal signal in lstExports)
            {
                if (signal.IsChecked)
                {
                    firstExport = signal;
                    break;
                }
            }
            if (firstExport == null && lstExports.Count > 0)
            {
                firstExport = lstExports[0];
                firstExport.IsChecked = true;
            }
            if (firstExport != null)
            {
                dhDataPreview.ShowSignal(firstExport.m_Signal, new CursorInfo(), false);
            }

            // The null signal marks this entry as select-all; FindAllCheckBox and the handlers
            // recognise it by that null.
            WpfSignal allSignal = new WpfSignal(null);
            m_ExportSignals.Add(allSignal);
            foreach (WpfSignal signal in lstExports)
            {
                m_ExportSignals.Add(signal);
            }

            foreach (WpfSignal signal in m_ExportSignals)
            {
                AddPropertyChangedEvent(signal);
            }

            // Runs after handlers are attached; it detaches the select-all handler itself while
            // setting it.
            InitAllCheckBoxStatus();

            this.txtExperimentName.Text = m_ShockParam.GetExperimentName();
            this.txtDatafolder.Text = m_ShockParam.GetInputDataFolder();
            AddEvent();
        }

        /// <summary>
        /// Returns the first entry with a null m_Signal, or null while the list is empty.
        /// </summary>
        private WpfSignal FindAllCheckBox()
        {
            WpfSignal allCheckBox = null;
            foreach (WpfSignal signal in m_ExportSignals)
            {
                if (signal.m_Signal == null)
                {
                    allCheckBox = signal;
                    break;
                }
            }
            return allCheckBox;
        }

        /// <summary>
        /// Select-all ends up checked only if every other entry is checked; with no other entries
        /// it stays true. Its handler is detached around the assignment so setting it does not
        /// check or uncheck every signal.
        /// </summary>
        private void InitAllCheckBoxStatus()
        {
            WpfSignal allCheckBox = FindAllCheckBox();
            if (allCheckBox == null)
            {
                return;
            }
            bool allCheck = true;
            foreach (WpfSignal signal in m_ExportSignals)
            {
                if (signal != allCheckBox && !signal.IsChecked)
                {
                    allCheck = false;
                    break;
                }
            }
            RemovePropertyChangedEvent(allCheckBox);
            allCheckBox.IsChecked = allCheck;
            AddPropertyChangedEvent(allCheckBox);
        }

        private void AddEvent()
        {
            txtExperimentName.KeyDown += new KeyEventHandler(txtExperimentName_keydown);
            txtExperimentName.LostFocus += new RoutedEventHandler(txtExperimentName_LostFocus);

            txtDatafolder.KeyDown += new KeyEventHandler(txtDatafolder_keydown);
            txtDatafolder.LostFocus += new RoutedEventHandler(txtDatafolder_LostFocus);
        }

        /// <summary>
        /// Removing a new delegate works because delegates compare equal by target and method.
        /// </summary>
        private void RemoveEvent()
        {
            txtExperimentName.KeyDown -= new KeyEventHandler(txtExperimentName_keydown);
            txtExperimentName.LostFocus -= new RoutedEventHandler(txtExperimentName_LostFocus);

            txtDatafolder.KeyDown -= new KeyEventHandler(txtDatafolder_keydown);
            txtDatafolder.LostFocus -= new RoutedEventHandler(txtDatafolder_LostFocus);
        }

        private void AddPropertyChangedEvent(WpfSignal item)
        {
            if (item != null)
            {
                item.PropertyChanged += new PropertyChangedEventHandler(a_PropertyChanged);
            }
        }

        private void RemovePropertyChangedEvent(WpfSignal item)
        {
            if (item != null)
            {
                item.PropertyChanged -= new PropertyChangedEventHandler(a_PropertyChanged);
            }
        }

        /// <summary>
        /// Example with [All, A, B], where A and B are checked: unchecking A previews B and clears
        /// All. Checking All checks A and B and previews A. Unchecking All clears every box and
        /// passes null to the preview.
        /// </summary>
        private void a_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            WpfSignal wpfItem = sender as WpfSignal;
            string propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "IsChecked":
                    {
                        Signal signal = null;
                        WpfSignal allCheckBox = FindAllCheckBox();
                        if (wpfItem.m_Signal == null)//“全选”复选框变化
                        {
                            if (allCheckBox != null)
                            {
                                foreach (WpfSignal wpfSignal in m_ExportSignals)
                                {
                                    if (wpfSignal != allCheckBox)
                                    {
                                        // Detached so each forced change does not re-enter this
                                        // handler and recompute select-all.
                                        RemovePropertyChangedEvent(wpfSignal);
                                        wpfSignal.IsChecked = wpfItem.IsChecked;
                                        AddPropertyChangedEvent(wpfSignal);
                                    }
                                }
                                if (wpfItem.IsChecked)
                                {
                                    if (m_ExportSignals.Count >= 2)
                                    {
                                        // Index 1 is the first real signal, because index 0 is the
                                        // select-all entry.
                                        signal = m_ExportSignals[1].m_Signal;
                                    }
                                }
                            }
                        }
                        else//单个选择框
                        {
                            if (wpfItem.IsChecked)
                            {
                                signal = wpfItem.m_Signal;
                            }
                            else
                            {
                                foreach (WpfSignal wpfSignal in m_ExportSignals)
                                {
                                    if (wpfSignal != allCheckBox && wpfSignal.IsChecked)
                                    {
                                        signal = wpfSignal.m_Signal;
                                        break;
                                    }
                                }
                            }
                            // Recomputes select-all after an individual change, for example
                            // rechecking it once the last box is checked.
                            InitAllCheckBoxStatus();
                        }
                        // The signal is null when nothing is left checked.
                        dhDataPreview.ShowSignal(signal, new CursorInfo(), false);
                    }
                    break;
                default:
                    break;

            }
        }

        #region shockView实现
        public void Dispose()
        {
            dhDataPreview.Dispose();
            foreach (WpfSignal signal in m_ExportSignals)
            {
                RemovePropertyChangedEvent(signal);
            }
            // All handlers are removed so the shared WpfSignal objects no longer call into this
            // view.
            RemoveEvent();
        }

        public UserControl GetUserControl()
        {
            return this;
        }
        #endregion

        /// <summary>
        /// Pressing Enter commits the text the same way leaving the box does.
        /// </summary>
        private void txtExperimentName_keydown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtExperimentName_LostFocus(sender, e);
            }
        }

        private void txtExperimentName_LostFocus(object sender, RoutedEventArgs e)
        {
            string newName = this.txtExperimentName.Text;
            // An empty name is not saved, but the box keeps showing the empty text.
            if (!string.IsNullOrEmpty(newName))
            {
                m_ShockParam.SetExperimentName(newName);
            }
        }

        private void ChangeInputDataFolder(string str)
        {
            m_ShockParam.SetInputDataFolder(str);
            // Refreshes the box from ShockParam so it shows the value ShockParam actually holds.
            this.txtDatafolder.Text = m_ShockParam.GetInputDataFolder();
        }

        private void txtDatafolder_keydown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtDatafolder_LostFocus(sender, e);
            }
        }

        private void txtDatafolder_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = this.txtDatafolder.Text;
            ChangeInputDataFolder(str);
        }

        private void browserButton_Clicked(object sender, RoutedEventArgs e)
        {
            // Windows Forms folder dialog, opened at the current input folder.
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.SelectedPath = m_ShockParam.GetInputDataFolder();
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ChangeInputDataFolder(dialog.SelectedPath);
            }
        }

        /// <summary>
        /// Exports the checked signals over the preview's selected time range into the input data
        /// folder and remembers the new CSV file's name.
        /// </summary>
        public void SaveSourceData()
        {
            int index;
            double beginTime;
            double endTime;
            double cursor;
            dhDataPreview.GetUseSelectPreviewInfo(out index, out beginTime, out endTime, out cursor);

            // Used when there are no time signals. ShockParam's end time is pulled back by ten
            // samples: at 1000 Hz, an end of 5.0 s is stored as 4.99 s, while the export selection
            // keeps 5.0 s.
            float sampleFreq = 1000;
            List<Signal> lstSignal = m_ShockManager.GetAllTimeSignals();
            if (lstSignal.Count > 0)
            {
                sampleFreq = lstSignal[0].GetSampleFreq();
            }
            ShockParam shockParam = m_ShockManager.GetShockParam();
            shockParam.SetStartTime(beginTime);
            shockParam.SetEndTime(endTime - 10.0f / sampleFreq);
            // The null-signal filter keeps the select-all entry out of the export.
            List<Signal> lstSaveSignal = m_ExportSignals.Where(s => s.m_Signal != null && s.IsChecked).Select(s => s.m_Signal).ToList();
            ExportDataPlugin.ExportUserSelTmpParam selPara = new ExportDataPlugin.ExportUserSelTmpParam();
            selPara.m_SaveSignal = lstSaveSignal;
            selPara.m_nInstantIndex = index;
            selPara.m_dbBeginTime = beginTime;
            selPara.m_dbEndTime = endTime;
            selPara.m_dbYellowLine = cursor;

            ExportParam param = new ExportParam();
            param.OutputType = 0;//csv
            param.DigitalCount = 3;
            param.IsRelativeTime = true;
            param.IsSaveInOneFile = true;
            param.CreateExportDir = shockParam.GetInputDataFolder();
            // Lists the CSV files before exporting, so that a file appearing afterwards can be
            // identified as the new one.
            DirectoryInfo subFolder = new DirectoryInfo(param.CreateExportDir);
            FileInfo[] beforefiles = subFolder.GetFiles("*.csv");
            Export export = new Export();
            export.OutPut(param, selPara, null);

            FileInfo[] afterfiles = subFolder.GetFiles("*.csv");
            if (afterfiles != null && afterfiles.Length > 0)
            {
                string fileFullName = "";
                // The first file absent from the earlier listing wins. If no new name appears, for
                // example because an existing file was overwritten, the stored source file name is
                // left unchanged.
                foreach (FileInfo fi in afterfiles)
                {
                    bool existed = false;
                    if (beforefiles != null && beforefiles.Length > 0)
                    {
                        foreach (FileInfo fi2 in beforefiles)
                        {
                            if (fi2.FullName == fi.FullName)
                            {
                                existed = true;
                                break;
                            }
                        }
                    }
                    if (!existed)
                    {
                        fileFullName = fi.FullName;
                        break;
                    }
                }
                if (!string.IsNullOrEmpty(fileFullName))
                {
                    // Only the file name is stored, without its directory.
                    m_ShockParam.SetSourceDataFileName(Path.GetFileName(fileFullName));
                }
            }
        }
    }
}
