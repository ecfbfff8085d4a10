/*
 * Hosts the settings panel for a strain-alarm analysis. SetInterface receives the analysis, the
 * signal lookup and the project, makes sure the analysis has a first StrainAlarmLogGroup, reads
 * the alarm-light switch from the hardware INI file and then fills the controls from that group.
 * The signal list mirrors the group's input signals, and checking or unchecking an entry creates
 * or deletes a StrainAlarmLogAlgorithm linked to that signal. The grid shows one WpfSignal per
 * algorithm, and edits to a row's alarm type or limit text are parsed back into its algorithm. The
 * checkboxes, file browsers and log-path box write their values straight into the group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using ObdeVio;
using Algorithm.Source;
using Algorithm.StrainAlarm;
namespace Algorithm
{
    /// <summary>
    /// MainPanel.xaml 的交互逻辑
    /// </summary>
    public partial class MainPanel : UserControl, AnalysisMainForm
    {

        /// <summary>
        /// Rows of lbSignalSelect, one per input signal of the group, cleared and refilled by
        /// RefreshSignallst.
        /// </summary>
        List<SignalSelect> m_Signallst = new List<SignalSelect>();
        /// <summary>
        /// Rows of m_DataGrid; it is observable, so the Clear and Add calls in ResetShowChannels
        /// reach the grid.
        /// </summary>
        ObservableCollection<WpfSignal> m_ShowChannels = new ObservableCollection<WpfSignal>();
        AnalysisStrainLogAlarm m_StrainAlarmAnalysis;
        ILookupSignal m_lookupSignal;
        IProject m_Project;
        /// <summary>
        /// The analysis's first group; every handler reads and writes settings through it, so
        /// SetInterface must run before any of them.
        /// </summary>
        StrainAlarmLogGroup m_StrainAlarmLogGroup;
        /// <summary>
        /// True only when SystemParameter/AlarmLightControl in the hardware INI file equals 1; it
        /// decides whether the auto-reset checkbox is shown.
        /// </summary>
        bool IsAlarmLightControl;
        

        /// <summary>
        /// Both ItemsSource bindings are set once here; later refreshes change these same
        /// collections instead of replacing them.
        /// </summary>
        public MainPanel()
        {
            InitializeComponent();
            lbSignalSelect.ItemsSource = m_Signallst;
            this.m_DataGrid.ItemsSource = m_ShowChannels;
        }
        #region AnalysisMainForm 成员

        public UserControl GetUserControl()
        {
            return this;
        }

        /// <summary>
        /// InitGroup must come first because both SetIsAlarmLightCOntrol and InitUI dereference
        /// m_StrainAlarmLogGroup; a missing INI entry reads as 0, which turns light control off.
        /// </summary>
        public void SetInterface(Analysis _analysis, ILookupSignal _ilookupSignal, IProject _iproject)
        {
            m_StrainAlarmAnalysis = _analysis as AnalysisStrainLogAlarm;
            m_lookupSignal = _ilookupSignal;
            m_Project = _iproject;
            InitGroup();
            CommonIniFile configFile = new CommonIniFile(ValteRio.HardWareCfgPath);
            IsAlarmLightControl = configFile.ReadInt("SystemParameter", "AlarmLightControl", 0) == 1;
            this.m_StrainAlarmLogGroup.SetIsAlarmLightCOntrol(IsAlarmLightControl);
            InitUI();

        }
        /// <summary>
        /// A group is created only when the analysis has none, and Groups[0] is then always taken;
        /// the as-cast yields null if that group is not a StrainAlarmLogGroup.
        /// </summary>
        private void InitGroup()
        {
            if (m_StrainAlarmAnalysis.Groups.Count == 0)
            {
                CreateStrainAlarmGroup();
            }
            m_StrainAlarmLogGroup = m_StrainAlarmAnalysis.Groups[0] as StrainAlarmLogGroup;
        }
        /// <summary>
        /// Only a newly created group gets m_Project assigned here; an existing group keeps
        /// whatever project it already holds.
        /// </summary>
        private void CreateStrainAlarmGroup()
        {
            m_StrainAlarmLogGroup = m_StrainAlarmAnalysis.CreateGroup(0) as StrainAlarmLogGroup;
            m_StrainAlarmLogGroup.m_Project = m_Project;
        }
        /// <summary>
        /// Handlers are removed first and added back at the end, so calling InitUI again still
        /// leaves exactly one subscription for each event.
        /// </summary>
        private void InitUI()
        {
            RemoveEvent();
            RefreshSignallst();
            cbStartChannelAlarm.IsChecked = this.m_StrainAlarmLogGroup.GetIsStartChannelAlarm();
            cbOutPutAlarmDialog.IsChecked = m_StrainAlarmLogGroup.GetIsOutPutAlarmLog();
            cbStartSoundAlarm.IsChecked = m_StrainAlarmLogGroup.GetIsStartSoundAlarm();
            tbOutPutDatafolder.Text = m_StrainAlarmLogGroup.GetAlarmLogPath();
            tbSoundFilefolder.Text = m_StrainAlarmLogGroup.GetSoundFliePath();
            // The auto-reset option only has a meaning with light control, so otherwise the box is
            // collapsed and its stored value is not shown.
            if (IsAlarmLightControl)
            {
                this.cbIsAutoReset.Visibility = Visibility.Visible;
                cbIsAutoReset.IsChecked = m_StrainAlarmLogGroup.GetIsAutoReset();
            }
            else
            {
                this.cbIsAutoReset.Visibility = Visibility.Collapsed;
            }
            // This must follow RefreshSignallst, because ResetShowChannels keeps existing rows
            // only when their names are found in m_Signallst.
            ResetShowChannels();

            AddEvent();
        }
        /// <summary>
        /// Removing a handler that was never added does nothing, so the first InitUI call can run
        /// this without any error.
        /// </summary>
        private void RemoveEvent()
        {
            this.cbStartChannelAlarm.Click -= new RoutedEventHandler(cbStartChannelAlarm_Click);
            this.cbStartSoundAlarm.Click -= new RoutedEventHandler(cbStartSoundAlarm_Click);
            this.cbOutPutAlarmDialog.Click -= new RoutedEventHandler(cbOutPutAlarmDialog_Click);
            this.browserSoundButton.Click -= new RoutedEventHandler(browserSoundButton_Clicked);
            this.browserDialogButton.Click -= new RoutedEventHandler(browserDialogButton_Clicked);
            this.tbOutPutDatafolder.LostFocus -= new RoutedEventHandler(tbOutPutDatafolder_LostFocus);
            this.tbOutPutDatafolder.KeyDown -=new KeyEventHandler(tbOutPutDatafolder_KeyDown);
            this.cbIsAutoReset.Click -= new RoutedEventHandler(cbIsAutoReset_Clicked);


        }
        private void AddEvent()
        {
            this.cbStartChannelAlarm.Click += new RoutedEventHandler(cbStartChannelAlarm_Click);
            this.cbStartSoundAlarm.Click += new RoutedEventHandler(cbStartSoundAlarm_Click);
            this.cbOutPutAlarmDialog.Click += new RoutedEventHandler(cbOutPutAlarmDialog_Click);
            this.browserSoundButton.Click += new RoutedEventHandler(browserSoundButton_Clicked);
            this.browserDialogButton.Click += new RoutedEventHandler(browserDialogButton_Clicked);
            this.tbOutPutDatafolder.LostFocus += new RoutedEventHandler(tbOutPutDatafolder_LostFocus);
            this.tbOutPutDatafolder.KeyDown += new KeyEventHandler(tbOutPutDatafolder_KeyDown);
            this.cbIsAutoReset.Click += new RoutedEventHandler(cbIsAutoReset_Clicked);
        }
        #endregion
        #region 通道选择

        /// <summary>
        /// Rebuilds the list from the group's input signal IDs in slot 0. An entry is checked when
        /// any algorithm of the group already has that signal among its sources. For example,
        /// inputs A, B and C with algorithms on A and C give A and C checked and B unchecked, so
        /// ckAll ends up unchecked.
        /// </summary>
        private void RefreshSignallst()
        {
            m_Signallst.Clear();

            List<Signal> sourceSignals = new List<Signal>();
            foreach (DHAlgorithm alg in this.m_StrainAlarmLogGroup.Algorithms)
            {
                // Algorithms with no source signal, or whose first source has an empty name, add
                // nothing to the checked set.
                if (alg.SourceSignals.Count > 0 && !string.IsNullOrEmpty(alg.SourceSignals[0].GetName()))
                {
                    sourceSignals.AddRange(alg.SourceSignals);
                }
            }

            List<int> signalIDs = this.m_StrainAlarmLogGroup.GetInputSignalID(0);
            List<Signal> curAnalysisSignals = new List<Signal>();
            m_lookupSignal.FindSignal(signalIDs, ref curAnalysisSignals, true, false);
            // FindSignal fills the list by ref; the null guard lets the loop below run over an
            // empty list instead.
            if (curAnalysisSignals == null)
                curAnalysisSignals = new List<Signal>();
            foreach (Signal signal in curAnalysisSignals)
            {
                SignalSelect item = new SignalSelect();
                item.signal = signal;
                item.SignalName = signal.GetName();
                 // Membership is decided by Signal.Equals on the signal objects, not by comparing
                 // names.
                 bool isins = sourceSignals.Contains(signal);
                item.IsChecked = isins;
                m_Signallst.Add(item);
            }
            SetCkAllStatus();
        }
        /// <summary>
        /// ckAll is checked only when the list is non-empty and every entry is checked; an empty
        /// list leaves it unchecked.
        /// </summary>
        private void SetCkAllStatus()
        {
            bool isAllChecked = true;
            if (m_Signallst.Count > 0)
            {
                for (int n = 0; n < m_Signallst.Count; n++)
                {
                    if (!m_Signallst[n].IsChecked)
                    {
                        isAllChecked = false;
                        break;
                    }
                }
            }
            else
            {
                isAllChecked = false;
            }
            ckAll.IsChecked = isAllChecked;
        }

       

        /// <summary>
        /// Only entries whose state differs from ckAll are assigned, so entries already in the
        /// target state are not touched.
        /// </summary>
        private void ckAll_Click(object sender, RoutedEventArgs e)
        {
            bool ischecked = ckAll.IsChecked.Value;
            for (int n = 0; n < m_Signallst.Count; n++)
            {
                SignalSelect item = m_Signallst[n]; 
                if (item.IsChecked!=ischecked)
                {
                    item.IsChecked = ischecked;
                }
            }
        }

        /// <summary>
        /// Deletes the algorithm the group finds for this row's signal, then rebuilds the grid and
        /// the ckAll state; a sender that is not bound to a SignalSelect is ignored.
        /// </summary>
        private void cb_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null || !(cb.DataContext is SignalSelect))
            {
                return;
            }
            SignalSelect selectsignal = cb.DataContext as SignalSelect;
            Signal signal = selectsignal.signal;
            DHAlgorithm deleteAlg = m_StrainAlarmLogGroup.FindAlgBaseSourceSignal(signal);         
            m_StrainAlarmLogGroup.DeleteAlgorithm(deleteAlg);
            ResetShowChannels();
            SetCkAllStatus();
        }

        /// <summary>
        /// Creates a new StrainAlarmLogAlgorithm in the group and links it to the row's signal,
        /// then rebuilds the grid so that a WpfSignal row appears for it.
        /// </summary>
        private void cb_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null || !(cb.DataContext is SignalSelect))
            {
                return;
            }
            SignalSelect selectsignal = cb.DataContext as SignalSelect;
            Signal signal = selectsignal.signal;
            StrainAlarmLogAlgorithm alg =  this.m_StrainAlarmLogGroup.CreateStrainAlarmAlgorithm();
          
            alg.LinkSignal(signal);
            ResetShowChannels();
            SetCkAllStatus();
        }

        /// <summary>
        /// Rebuilds the grid from the group's algorithms. An algorithm without a WpfSignal gets a
        /// new one whose AlarmInfo is formatted from its limits and is always shown. An algorithm
        /// whose existing WpfSignal names a signal no longer in m_Signallst is skipped and then
        /// deleted from the group.
        /// </summary>
        private void ResetShowChannels()
        {
            m_ShowChannels.Clear();
            if (this.m_StrainAlarmLogGroup.Algorithms == null || this.m_StrainAlarmLogGroup.Algorithms.Count == 0)
            {
                return;
            }
            List<DHAlgorithm> deleteChangells = new List<DHAlgorithm>();
            foreach (DHAlgorithm item in this.m_StrainAlarmLogGroup.Algorithms)
            {
                StrainAlarmLogAlgorithm algorithm = item as StrainAlarmLogAlgorithm;
                WpfSignal WpfSignal = algorithm.GetWpfSignal();
                if (WpfSignal == null)
                {
                    WpfSignal = new WpfSignal(algorithm);
                    WpfSignal.AlarmInfo = GetWpfSignalAlarmInfo(WpfSignal);
                    algorithm.SetWpfSignal(WpfSignal);
                }
                else
                {
                    bool isexit = IsExitThisSignal(WpfSignal.SelectSignalName);
                    if (!isexit)
                    {
                        deleteChangells.Add(item);
                        continue; 
                    }
                }
                m_ShowChannels.Add(WpfSignal);
            }
            // Deletion waits until after the loop so that the Algorithms collection is not changed
            // while the foreach is enumerating it.
            foreach (DHAlgorithm deleteAlg in deleteChangells)
            {
                this.m_StrainAlarmLogGroup.DeleteAlgorithm(deleteAlg);
            }
        }
       
        /// <summary>
        /// Makes an exact, case-sensitive name comparison against the current list; it returns
        /// false when the list is empty.
        /// </summary>
        private bool IsExitThisSignal(string signalName)
        {
            foreach (SignalSelect item in m_Signallst)
            {
                if (item.SignalName.Equals(signalName))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region 修改报警参数

        private void cbStartChannelAlarm_Click(object sender, RoutedEventArgs e)
        {
            this.m_StrainAlarmLogGroup.SetIsUseChannelAlarm(cbStartChannelAlarm.IsChecked.Value);
        }
        /// <summary>
        /// If the group has no audio path, the box is forced back to unchecked and a message is
        /// shown, so the value stored below is false.
        /// </summary>
        private void cbStartSoundAlarm_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.m_StrainAlarmLogGroup.GetAudioPath()))
            {
                this.cbStartSoundAlarm.IsChecked = false;
                MessageBox.Show(MultiLanguage.GetText(MultiLanguageCode.Src_CanNotFindSoundFile));
            }
            this.m_StrainAlarmLogGroup.SetIsUseAudioAlarm(cbStartSoundAlarm.IsChecked.Value);
        }
        private void cbOutPutAlarmDialog_Click(object sender, RoutedEventArgs e)
        {
            this.m_StrainAlarmLogGroup.SetIsOutPutAlarmLog(cbOutPutAlarmDialog.IsChecked.Value);

        }
        /// <summary>
        /// 设置是否自动重置报警
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbIsAutoReset_Clicked(object sender, RoutedEventArgs e)
        {
            this.m_StrainAlarmLogGroup.SetIsAutoReset(cbIsAutoReset.IsChecked.Value);
        }
       

        /// <summary>
        /// Enter runs the same validation as leaving the box; that handler ignores its sender and
        /// event arguments, so passing nulls is acceptable.
        /// </summary>
        private void tbOutPutDatafolder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                tbOutPutDatafolder_LostFocus(null, null);


        }
        /// <summary>
        /// On invalid text a message is shown and the cell is reset to the default text for the
        /// type; only the displayed text changes, and the algorithm keeps its previous limits.
        /// </summary>
        private void AlarmInfo_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null || !(tb.DataContext is WpfSignal))
            {
                return;
            }
            WpfSignal wpfsignal = tb.DataContext as WpfSignal;
            string AlarmInfo = tb.Text;
            bool isvalid = isValid(wpfsignal, AlarmInfo);
            if (!isvalid)
            {
                MessageBox.Show(MultiLanguage.GetText(MultiLanguageCode.AlarmInfoEror));
                wpfsignal.AlarmInfo = CreateDefaultValue(wpfsignal);
            }
        }
        /// <summary>
        /// Splits the text on commas and checks it against the current alarm type. On success it
        /// writes the values into the algorithm and reformats AlarmInfo from the stored values.
        /// Types above HIGH_ALARM_TYPE need exactly two floats with min &lt; max: "2.5,10" sets
        /// LowLimite 2.5 and UpLimite 10, while "10,2.5" or "5" returns false. Every other type,
        /// including -1, needs one float: "7" sets YuZhi 7.
        /// </summary>
        private bool isValid(WpfSignal wpfSignal, string strAllInfo)
        {
            if (wpfSignal == null)
            {
                Utility.WriteLog("wpfSignal is null", Utility.LogLevel.Error);
                return false;
            }
            try
            {
                string[] infos = strAllInfo .Split(',');
                int alarmType = wpfSignal.GetAlarmTypeVal();
                float min;
                float max;
                float val;
                if (alarmType > WpfSignal.HIGH_ALARM_TYPE)
                {
                    if (infos.Length != 2)
                    {
                        return false;
                    }
                    // float.TryParse here uses the current culture's number format.
                    bool ismin = float.TryParse(infos[0], out min);
                    if (!ismin)
                    {
                        return false;
                    }
                    bool ismax = float.TryParse(infos[1], out max);
                    if (!ismax || min >= max)
                    {
                        return false;
                    }
                    wpfSignal.m_StrainAlarmAlgorithm.LowLimite = min;
                    wpfSignal.m_StrainAlarmAlgorithm.UpLimite = max;
                }
                else
                {
                    if (infos.Length != 1)
                    {
                        return false;
                    }
                    bool isval = float.TryParse(infos[0], out val);
                    if (!isval)
                    {
                        return false;
                    }
                    wpfSignal.m_StrainAlarmAlgorithm.YuZhi = val;
                }
            }
            catch (Exception ex)
            {
                Utility.WriteLog(ex.Message + ex.StackTrace, Utility.LogLevel.Error);
            }
            wpfSignal.AlarmInfo = GetWpfSignalAlarmInfo(wpfSignal);
            return true;
        }
      

        #endregion


        #region 输出文件

        /// <summary>
        /// Stores the chosen audio file in the group and shows it in the box; a cancelled dialog
        /// leaves both unchanged.
        /// </summary>
        private void browserSoundButton_Clicked(object sender, RoutedEventArgs e)
        {

            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = MultiLanguage.GetText(MultiLanguageCode.FilterAudio);
            dlg.Title = MultiLanguage.GetText(MultiLanguageCode.OpenSoundFile);
            dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
               this.m_StrainAlarmLogGroup.SetAudioPath(dlg.FileName);
                tbSoundFilefolder.Text = dlg.FileName;
            }
        }
        /// <summary>
        /// Refills the items each time the drop-down opens, in the order low limit, high limit,
        /// over-limit window, limit window; a box without a DataContext is left as it is.
        /// </summary>
        private void SelectAlarmTypeOpened(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb == null || cb.DataContext == null)
                return;

             List<string>lls  = new List<string>();
             lls.Add(MultiLanguage.GetText(MultiLanguageCode.LowLimitAlarm));
             lls.Add(MultiLanguage.GetText(MultiLanguageCode.HighLimitAlarm));
             lls.Add(MultiLanguage.GetText(MultiLanguageCode.OverLimitWindowAlarm));
             lls.Add(MultiLanguage.GetText(MultiLanguageCode.LimitWindowAlarm));
             cb.ItemsSource = lls;
        }
     

        /// <summary>
        /// Passes the chosen name, the filter index and the filter through Utility.CheckFilePath,
        /// and stores and displays the result.
        /// </summary>
        private void browserDialogButton_Clicked(object sender, RoutedEventArgs e)
        {
         
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = MultiLanguage.GetText(MultiLanguageCode.FilterTxt);
            dlg.Title = MultiLanguage.GetText(MultiLanguageCode.SaveReport);
            dlg.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string path = Utility.CheckFilePath(dlg.FilterIndex,dlg.Filter ,dlg.FileName);
                this.m_StrainAlarmLogGroup.SetOutPutLogPath(path);
                tbOutPutDatafolder.Text = path;
            }
        }
       

        /// <summary>
        /// Empty text clears the log path. Any other text is accepted only if it ends in .txt (in
        /// any letter case) and its directory exists. A bare name such as a.txt has an empty
        /// directory part, so Directory.Exists fails and the box reverts to the group's current
        /// path. Exceptions from the path handling are swallowed and count as a rejection.
        /// </summary>
        private void tbOutPutDatafolder_LostFocus(object sender, RoutedEventArgs e)
        {
            string path = tbOutPutDatafolder.Text;
            if (string.IsNullOrEmpty(path))
            {
                this.m_StrainAlarmLogGroup.SetOutPutLogPath("");
                return;
            }

            bool isRight = false;
            try
            {
                string tpath = path.ToLower();
                if (tpath.EndsWith(".txt") )
                {
                    string tfolderpath = System.IO.Path.GetDirectoryName(path);
                    if (System.IO.Directory.Exists(tfolderpath))
                    {
                        isRight = true;
                    }
                }
            }
            catch (Exception)
            {

            }
            if (!isRight)
            {
                tbOutPutDatafolder.Text = this.m_StrainAlarmLogGroup.GetAlarmLogPath();
                return;
            }
            this.m_StrainAlarmLogGroup.SetOutPutLogPath(path);
        }

       

        #endregion


        #region
        /// <summary>
        /// Re-checks the row's current AlarmInfo text against whatever type GetAlarmTypeVal reports
        /// at that moment. For example, text "5" under a window type fails the two-value rule and
        /// is reset to "0,1".
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
             ComboBox cb = sender as ComboBox;
             WpfSignal wpfsignal = cb == null ? null : cb.DataContext as WpfSignal;
             if (wpfsignal == null)
             {
                 return;
             }
             bool isValid = this.isValid(wpfsignal, wpfsignal.AlarmInfo);
             if (!isValid)
             {
                 wpfsignal.AlarmInfo = this.CreateDefaultValue(wpfsignal);
             }
        }

        /// <summary>
        /// Window types show "low,up" (for example "0,1") and the other types show YuZhi alone;
        /// each float uses its default ToString formatting.
        /// </summary>
        private string GetWpfSignalAlarmInfo(WpfSignal wpfSignal)
        {
            if (wpfSignal.GetAlarmTypeVal() > WpfSignal.HIGH_ALARM_TYPE)
            {                  
                return wpfSignal.m_StrainAlarmAlgorithm.LowLimite + "," + wpfSignal.m_StrainAlarmAlgorithm.UpLimite;
            }
            else
            {
                return wpfSignal.m_StrainAlarmAlgorithm.YuZhi.ToString();
            }                        
        }
        /// <summary>
        /// The literal 2 equals HIGH_ALARM_TYPE, so the split here matches isValid; "0,1" is chosen
        /// so that it passes the min &lt; max check.
        /// </summary>
        private string CreateDefaultValue(WpfSignal wpfSignal)
        {
            if (wpfSignal.GetAlarmTypeVal() > 2)
            {
                return "0,1";
            }
            else
            {
                return "0";
            }
        }
        #endregion 
    }
}
