/*
 * Implements a WPF panel for a rain-flow analysis: once SetInterface hands it an analysis, it
 * binds to that analysis's first RainFlowGroup, creating one when the analysis has none. It copies
 * the group's settings into the controls and only then subscribes the change handlers, so the
 * initial copying does not write back. Each later control change is pushed straight into the
 * group, usually followed by UpdateGroup, the group's DesGroupAutoCreateAlg and a visibility
 * refresh. Choosing a folder turns every .txt file in it into an input channel, and ticking a
 * channel attaches a RainFlowAlgorithm to its signal. Selecting a channel fills the data grid with
 * the group's per-bin figures for it, and unloading the panel detaches the change handlers.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

using ObdeVio;
using FenbeVel;
using LorveRa;



namespace Algorithm
{
    /// <summary>
    /// RainFlowWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RainFlowWindow : UserControl,AnalysisMainForm, IComponentConnector
    {
        /// <summary>
        /// Group that every settings handler reads and writes. The handlers attached by AddEvent
        /// can only fire after InitLoad has set it, because AddEvent is called only after InitLoad.
        /// </summary>
        private RainFlowGroup m_RainStreamGroup = null;
        private AnalysisRainflow m_AnalysisRainflow = null;
        /// <summary>
        /// The collection returned by the group's GetObsAllSignals; the channel list box shows it,
        /// and CreatInputChannel clears and refills it in place.
        /// </summary>
        private ObservableCollection<WPFInputSignal> m_ObsAllSignals;

        /// <summary>
        /// Wait-tip helper created and initialised once in the constructor; ShowTip and HideTip do
        /// nothing if it is null.
        /// </summary>
        private WaitWindowThread m_Wait = null;

        /// <summary>
        /// Binds the grid to its row collection before any selection can fill it, and routes
        /// Unloaded to Dispose. No group exists yet, so the settings handlers are attached later,
        /// in SetInterface, not here.
        /// </summary>
        public RainFlowWindow() 
        {            
            InitializeComponent();
            m_ObsWPFDataGrid = new ObservableCollection<WPFDataGrid>();
            this.dataGrid.ItemsSource = m_ObsWPFDataGrid;
            this.Unloaded += new RoutedEventHandler(RainFlowWindow_Unloaded);
            m_Wait = new WaitWindowThread();
            m_Wait.Init();
        }
        private void RainFlowWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }
        /// <summary>
        /// Only detaches the handlers that AddEvent attached; the Unloaded subscription and the
        /// wait helper are left as they are.
        /// </summary>
        public void Dispose()
        {
            DelEvent();
        }
        /// <summary>
        /// Subscribes the settings handlers. It must be paired with DelEvent, because subscribing
        /// the same handler twice would make each change run it twice.
        /// </summary>
        private void AddEvent()
        {
            this.cbbStatType.SelectionChanged += new SelectionChangedEventHandler(cbbStatType_SelectionChanged);
            this.cbbRainFlowType.SelectionChanged += new SelectionChangedEventHandler(cbbRainFlowType_SelectionChanged);

            this.chbAve.Click += new RoutedEventHandler(chbAve_Click);
            this.chbRange.Click += new RoutedEventHandler(chbRange_Click);

            this.MagCkAuto.Click += new RoutedEventHandler(CkAuto_Click);
            this.AveCkAuto.Click += new RoutedEventHandler(CkAuto_Click);            

            this.nbMagBin.ValueChanged += new RoutedEventHandler(MagBin_ValueChanged);
            this.nbAveBin.ValueChanged += new RoutedEventHandler(AveBin_ValueChanged);

            this.nbMagMin.ValueChanged += new RoutedEventHandler(this.nbMagMin_ValueChanged);
            this.nbMagMax.ValueChanged += new RoutedEventHandler(this.nbMagMax_ValueChanged);

            this.nbAveMin.ValueChanged += new RoutedEventHandler(this.nbAveMin_ValueChanged);
            this.nbAveMax.ValueChanged += new RoutedEventHandler(this.nbAveMax_ValueChanged);
        }
        /// <summary>
        /// Removal matches delegates by target and method, so these fresh delegate instances detach
        /// the ones AddEvent added. Removing a handler that is not attached does nothing, so
        /// calling this before AddEvent is harmless.
        /// </summary>
        private void DelEvent()
        {
            this.cbbStatType.SelectionChanged -= new SelectionChangedEventHandler(cbbStatType_SelectionChanged);
            this.cbbRainFlowType.SelectionChanged -= new SelectionChangedEventHandler(cbbRainFlowType_SelectionChanged);

            this.chbAve.Click -= new RoutedEventHandler(chbAve_Click );
            this.chbRange.Click -= new RoutedEventHandler(chbRange_Click );

            this.MagCkAuto.Click -= new RoutedEventHandler(CkAuto_Click);
            this.AveCkAuto.Click -= new RoutedEventHandler(CkAuto_Click);           

            this.nbMagBin.ValueChanged -= new RoutedEventHandler(MagBin_ValueChanged);
            this.nbAveBin.ValueChanged -= new RoutedEventHandler(AveBin_ValueChanged);

            this.nbMagMin.ValueChanged -= new RoutedEventHandler(this.nbMagMin_ValueChanged);
            this.nbMagMax.ValueChanged -= new RoutedEventHandler(this.nbMagMax_ValueChanged);

            this.nbAveMin.ValueChanged -= new RoutedEventHandler(this.nbAveMin_ValueChanged);
            this.nbAveMax.ValueChanged -= new RoutedEventHandler(this.nbAveMax_ValueChanged);
        }
        /// <summary>
        /// Copies the group's stored settings into the controls. It runs before AddEvent, so these
        /// assignments do not trigger handlers that would write the same values back or call
        /// UpdateGroup.
        /// </summary>
        private void InitControl() 
        {
            if (m_RainStreamGroup != null)
            {
                this.cbbRainFlowType.SelectedIndex = m_RainStreamGroup.RainFlowType;
                this.cbbStatType.SelectedIndex = m_RainStreamGroup.RainFlowCalType;

                this.chbAve.IsChecked = m_RainStreamGroup.AveEnable;
                this.chbRange.IsChecked = m_RainStreamGroup.MagEnable;

                this.MagCkAuto.IsChecked = m_RainStreamGroup.IsAutoMag;
                this.AveCkAuto.IsChecked = m_RainStreamGroup.IsAutoAve;
                              

                this.nbMagBin.Value = m_RainStreamGroup.MagBin;
                this.nbAveBin.Value = m_RainStreamGroup.AveBin;

                this.tbFilePathName.Text = m_RainStreamGroup.m_FilePath;
                SetAutoValue();
                RefreshControlStatus();
            }
        }

        /// <summary>
        /// Reads the four range limits back from the group. Callers must have handlers detached,
        /// otherwise each assignment would fire the matching ValueChanged handler and pass the
        /// value just read to the group's setter.
        /// </summary>
        private void SetAutoValue()
        {
            this.nbMagMin.Value = m_RainStreamGroup.GetMagMinValue();
            this.nbMagMax.Value = m_RainStreamGroup.GetMagMaxValue();
            this.nbAveMin.Value = m_RainStreamGroup.GetAveMinValue();
            this.nbAveMax.Value = m_RainStreamGroup.GetAveMaxValue();
        }

        /// <summary>
        /// Writes the bin count only when the box has no validation errors, so an invalid entry
        /// leaves the group's last good value. The int cast drops any fraction, e.g. 12.7 becomes
        /// 12.
        /// </summary>
        private void MagBin_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count == 0)
            {
                m_RainStreamGroup.MagBin = (int)this.nbMagBin.Value;
            }
        }

        /// <summary>
        /// Same validation guard as MagBin_ValueChanged, but the value goes through the group's
        /// setter, with true as the second argument, rather than a plain property write.
        /// </summary>
        private void nbMagMin_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count == 0)
            {
                m_RainStreamGroup.SetMagMinValue((float)this.nbMagMin.Value, true);
            }
        }
        private void nbMagMax_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count == 0)
            {
                m_RainStreamGroup.SetMagMaxValue((float)this.nbMagMax.Value, true);
            }
        }

        /// <summary>
        /// Turning the magnitude range on or off is followed by UpdateGroup, DesGroupAutoCreateAlg
        /// and RefreshControlStatus, in that order, the same sequence chbAve_Click uses.
        /// </summary>
        private void chbRange_Click(object sender, RoutedEventArgs e)
        {
            m_RainStreamGroup.MagEnable = this.chbRange.IsChecked.Value;
            m_RainStreamGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
            RefreshControlStatus();
        }
        private void AveBin_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count == 0)
            {
                m_RainStreamGroup.AveBin = (int)this.nbAveBin.Value;
            }
        }
        private void nbAveMin_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count == 0)
            {
                m_RainStreamGroup.SetAveMinValue((float)this.nbAveMin.Value, true);
            }
        }
        private void nbAveMax_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count == 0)
            {
                m_RainStreamGroup.SetAveMaxValue((float)this.nbAveMax.Value, true);
            }
        }

        /// <summary>
        /// Counterpart of chbRange_Click for the mean range; RefreshControlStatus then shows the
        /// mean-range row whenever AveEnable is true.
        /// </summary>
        private void chbAve_Click(object sender, RoutedEventArgs e)
        {
            m_RainStreamGroup.AveEnable = this.chbAve.IsChecked.Value;
            m_RainStreamGroup.UpdateGroup();
            DesGroupAutoCreateAlg();
            RefreshControlStatus();
        }

        /// <summary>
        /// Only indexes 0 and 1 are copied into RainFlowCalType. Any other index, such as -1 when
        /// the selection is cleared, leaves it unchanged, yet DesGroupAutoCreateAlg still runs; no
        /// UpdateGroup or visibility refresh follows here.
        /// </summary>
        private void cbbStatType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox curcombo = sender as ComboBox;
            switch (curcombo.SelectedIndex)
            {
                case 0:
                    m_RainStreamGroup.RainFlowCalType = 0;
                    break;
                case 1:
                    m_RainStreamGroup.RainFlowCalType = 1;
                    break;
            }
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// For type 0, the two checkbox states are copied into the group first, with a null state
        /// counting as false, because RefreshControlStatus uses those flags for type 0. Type 1
        /// keeps the stored flags, since both ranges are shown for it regardless.
        /// </summary>
        private void cbbRainFlowType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox curcombo = sender as ComboBox;
            switch (curcombo.SelectedIndex)
            {
                case 0:
                    m_RainStreamGroup.AveEnable = this.chbAve.IsChecked.HasValue ? this.chbAve.IsChecked.Value : false;
                    m_RainStreamGroup.MagEnable = this.chbRange.IsChecked.HasValue ? this.chbRange.IsChecked.Value : false;
                    m_RainStreamGroup.RainFlowType = curcombo.SelectedIndex;
                    break;
                case 1:
                    m_RainStreamGroup.RainFlowType = curcombo.SelectedIndex;
                    break;
            }

            m_RainStreamGroup.UpdateGroup();

            DesGroupAutoCreateAlg();

            RefreshControlStatus();
        }

        /// <summary>
        /// Both auto checkboxes share this handler and are told apart by Name. Handlers are
        /// detached around SetAutoValue so that refreshing the four limit boxes does not feed the
        /// displayed values back into the group's setters.
        /// </summary>
        private void CkAuto_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;            

            if (m_RainStreamGroup != null)
            {
                if (checkbox.Name == AveCkAuto.Name)
                {
                    m_RainStreamGroup.IsAutoAve = AveCkAuto.IsChecked.Value;
                }
                else if (checkbox.Name == MagCkAuto.Name)
                {
                    m_RainStreamGroup.IsAutoMag = MagCkAuto.IsChecked.Value;
                }

                RefreshControlStatus();

                DelEvent();
                SetAutoValue();
                AddEvent();
            }
        }

        /// <summary>
        /// The numeric-type row shows only for type 0. The mean range shows for type 1 or when
        /// AveEnable is set, and the magnitude range for type 1 or when MagEnable is set. Each
        /// range's min/max boxes hide while its auto flag is set. E.g. type 0 with only MagEnable
        /// shows the numeric-type row and the magnitude range and hides the mean range.
        /// </summary>
        private void RefreshControlStatus()
        {
            this.wpNumValueType.Visibility = Visibility.Collapsed;
            if (m_RainStreamGroup.RainFlowType == 0)
            {
                this.wpNumValueType.Visibility = Visibility.Visible;
            }

            Visibility visible = Visibility.Collapsed;

            if (m_RainStreamGroup.RainFlowType == 1 || m_RainStreamGroup.AveEnable)
            {
                visible = Visibility.Visible;
            }

            this.tbAvgRange.Visibility = visible;
            this.wpAvgRange.Visibility = visible;

            visible = Visibility.Collapsed;
            if (m_RainStreamGroup.RainFlowType == 1 || m_RainStreamGroup.MagEnable)
            {
                visible = Visibility.Visible;
            }

            this.tbMagRange.Visibility = visible;
            this.wpMagRange.Visibility = visible;

            visible = m_RainStreamGroup.IsAutoMag == true ? Visibility.Collapsed : Visibility.Visible;
            this.nbMagMin.Visibility = this.nbMagMax.Visibility = visible;

            visible = m_RainStreamGroup.IsAutoAve == true ? Visibility.Collapsed : Visibility.Visible;
            this.nbAveMin.Visibility = this.nbAveMax.Visibility = visible;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Null-guarded wrapper, so handlers can call the group's DesGroupAutoCreateAlg even when
        /// no group has been bound.
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            if (m_RainStreamGroup != null)
            {
                m_RainStreamGroup.DesGroupAutoCreateAlg();
            }
        }

        #region 接口实现
        public UserControl GetUserControl()
        {
            return this;
        }
        /// <summary>
        /// A null analysis is ignored and the panel stays unbound. Otherwise InitLoad must finish
        /// before AddEvent, so the controls are populated while no handler is attached.
        /// </summary>
        public void SetInterface(Analysis analysis, ILookupSignal lookupSignal, IProject project)
        {
            if (analysis==null)
            {
                return;
            }

            m_AnalysisRainflow = analysis as AnalysisRainflow;

            InitLoad();
            AddEvent();
        }

        /// <summary>
        /// Uses the first RainFlowGroup among the existing groups, or asks the analysis to create
        /// group 0 when there are none. It then binds the channel list and fills the controls.
        /// </summary>
        private void InitLoad()
        {
            if (m_AnalysisRainflow.Groups.Count > 0)
            {
                m_RainStreamGroup = m_AnalysisRainflow.Groups.FirstOrDefault(F => F is RainFlowGroup) as RainFlowGroup;
            }
            else
            {                
                // 程序自动建立组和第一个信号算法
                m_RainStreamGroup = (RainFlowGroup)m_AnalysisRainflow.CreateGroup(0);
            }

            m_ObsAllSignals = m_RainStreamGroup.GetObsAllSignals();
            this.listInputChannel.ItemsSource = m_ObsAllSignals;

            InitControl();
        }

        /// <summary>
        /// The tip is shown before CalRainFlow and hidden after it. CalRainFlow runs here on the UI
        /// thread, so the panel does not respond until it returns.
        /// </summary>
        private void btnCompute_Click(object sender, RoutedEventArgs e)
        {
            if (m_RainStreamGroup != null)
            {
                ShowTip(MultiLanguage.GetText(53502));

                m_RainStreamGroup.CalRainFlow();

                HideTip();
            }
        }
        #endregion

        /// <summary>
        /// The chosen folder is stored and shown, then loaded through CreatInputChannel, which
        /// replaces all channels and algorithms. Any exception here, including one from the load,
        /// is caught and ignored.
        /// </summary>
        private void btnFileName_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog folder = new System.Windows.Forms.FolderBrowserDialog();
                folder.ShowNewFolderButton = false;
                folder.Description = MultiLanguage.GetText(53507);
                if (folder.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    m_RainStreamGroup.m_FilePath = folder.SelectedPath;
                    this.tbFilePathName.Text = m_RainStreamGroup.m_FilePath;
                    if (!string.IsNullOrEmpty(m_RainStreamGroup.m_FilePath))
                    {
                        CreatInputChannel(m_RainStreamGroup.m_FilePath);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Reloads only if the text is non-empty and differs from the stored path, so leaving the
        /// box without editing keeps the ticked channels, and clearing the box keeps the old path.
        /// </summary>
        private void tbFilePathName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(this.tbFilePathName.Text) && this.tbFilePathName.Text != m_RainStreamGroup.m_FilePath)
            {                
                m_RainStreamGroup.m_FilePath = this.tbFilePathName.Text;
                CreatInputChannel(this.tbFilePathName.Text);
            }
        }

        private void tbFilePathName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && !string.IsNullOrEmpty(this.tbFilePathName.Text))
            {
                // Enter reloads the folder even when the path is unchanged. Each reload rebuilds
                // the channel list and drops all ticked channels and their algorithms.
                m_RainStreamGroup.m_FilePath = this.tbFilePathName.Text;
                CreatInputChannel(this.tbFilePathName.Text);
            }
        }

        /// <summary>
        /// The list is emptied and every algorithm in the group is deleted before scanning, so the
        /// old channels are gone even if the scan fails. Each *.txt file yields one channel, and
        /// its first line is read as the sample rate. E.g. "3-12.txt" whose first line is "2048"
        /// gives channel "3-12" with rate 2048, module 3 and channel 12.
        /// </summary>
        private void CreatInputChannel(string fileName)
        {
            DirectoryInfo directoryInfo = new DirectoryInfo(fileName);
            m_ObsAllSignals.Clear();
            DelAllAlg();
            // An exception on any file ends the loop; channels added before it stay in the list.
            try
            {                
                foreach (FileInfo fileInfo in directoryInfo.GetFiles("*.txt"))
                {
                    // Replace removes every ".txt" in the name, not only the extension. A file
                    // named just ".txt" gives an empty name and is skipped.
                    string channelName = fileInfo.Name.Replace(".txt","");
                    if (string.IsNullOrEmpty(channelName))
                    {
                        continue;
                    }

                    // Only the first line is read. An empty file yields null, which TryParseFreq
                    // turns into 1000.
                    StreamReader curStreamReader = new StreamReader(fileInfo.FullName);
                    string freq = curStreamReader.ReadLine();
                    curStreamReader.Close();
                    Signal newSignal = CreatSignal(channelName, TryParseFreq(freq));  //需要传入采样频率


                    WPFInputSignal wpfSignal = new WPFInputSignal()
                    {
                        CurSignal = newSignal,
                        SignalName = channelName
                    };

                    // Added unticked, since IsChecked defaults to false, so no algorithm exists
                    // for this channel until its checkbox is clicked.
                    m_ObsAllSignals.Add(wpfSignal);
                }
            }
            catch
            { }
        }
        private void DelAllAlg()
        {
            if (m_RainStreamGroup!=null)
            {
                m_RainStreamGroup.DeleteAllAlgorithm();                
            }
        }

        /// <summary>
        /// Names of the form "module-channel" supply the module and channel ids. Parts that are not
        /// integers, or names without '-', leave them at 0. E.g. "3-12" gives 3 and 12, "A-7" gives
        /// 0 and 7, and "Strain" gives 0 and 0; parts after the second are ignored.
        /// </summary>
        private Signal CreatSignal(string signalName,float sampleFreq)
        {
            Signal newSignal = new Signal();
            newSignal.ChangeSignalName(signalName);
            newSignal.SetSampleFreq(sampleFreq, 1);

            string[] strValues = signalName.Split('-');
            int module = 0;
            int chnid = 0;
            if (strValues.Length > 1)
            {
                int.TryParse(strValues[0], out module);
                int.TryParse(strValues[1], out chnid);
            }

            newSignal.SetMacAndChnID(0,0,module,chnid,0);
            return newSignal;
        }

        /// <summary>
        /// Falls back to 1000 when the text is null or is not a number in the current culture; e.g.
        /// "2048" gives 2048 and "abc" gives 1000.
        /// </summary>
        private float TryParseFreq(string str)
        {
            float freq;
            if (!float.TryParse(str, out freq))
            {
                freq = 1000;            
            }
            return freq;
        }

        /// <summary>
        /// The checkbox's Tag must hold the channel's Signal. Ticking creates an algorithm and
        /// links it to that signal; unticking finds the algorithm by its source signal and deletes
        /// it. Only the untick path then calls DesGroupAutoCreateAlg.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox curCheckBox = sender as CheckBox;

            Signal curSignal = curCheckBox.Tag as Signal;
            if (curCheckBox.IsChecked.Value)
            {
                //创建算法
                RainFlowAlgorithm curAlg = m_RainStreamGroup.CreateDHAlgorithm(0) as RainFlowAlgorithm;
                curAlg.LinkSignal(new Signal[] { curSignal });                
                m_RainStreamGroup.UpdateGroup();
            }
            else
            {
                DHAlgorithm curAlg = m_RainStreamGroup.FindAlgBaseSourceSignal(curSignal);
                m_RainStreamGroup.DeleteAlgorithm(curAlg);
                m_RainStreamGroup.UpdateGroup();

                DesGroupAutoCreateAlg();
            }
        }

        /// <summary>
        /// A null or empty text hides the tip instead of showing one.
        /// </summary>
        public void ShowTip(string strText, bool bInstrumentShow = false)
        {
            if (m_Wait == null)
            {
                return;
            }
            if(string.IsNullOrEmpty(strText))
            {
                HideTip();
                return;
            }
            m_Wait.ShowTip(strText);
        }
        public void HideTip()
        {
            if (m_Wait == null)
            { return; }
            m_Wait.CloseTip();
        }

        /// <summary>
        /// Rows for the data grid, bound in the constructor and rebuilt on each channel selection.
        /// </summary>
        private ObservableCollection<WPFDataGrid> m_ObsWPFDataGrid;

        /// <summary>
        /// The grid is cleared before the group is asked for data, so a channel with no data leaves
        /// it empty. Row i spans xValues[i] to xValues[i+1] with count yValues[i], so xValues needs
        /// at least as many entries as yValues. E.g. x = {0,10,20,30} and y = {4,6,10,0} give three
        /// rows: 0–10 with centre 5, count 4 and 20%; then 10–20 at 30%; then 20–30 at 50%, out of
        /// a total of 20.
        /// </summary>
        private void listInputChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(this.listInputChannel.SelectedItem==null)
            {
                return;
            }

            m_ObsWPFDataGrid.Clear();

            WPFInputSignal curSignal = this.listInputChannel.SelectedItem as WPFInputSignal;

            float[] xValues = null;
            float[] yValues = null;

            m_RainStreamGroup.GetShowInfo(curSignal.CurSignal.GetName(), ref xValues, ref yValues);
            if(xValues==null||yValues==null)
            {
                return;
            }
            // Produces yValues.Length - 1 rows; the last y entry gets no row of its own but still
            // counts in the sum used for percentages.
            for (int i = 0; i < yValues.Length - 1; i++)
            {
                WPFDataGrid wPFData = new WPFDataGrid()
                {
                    ID = i + 1,
                    StartValue = xValues[i],
                    EndValue = xValues[i + 1],
                    FreqTimes = yValues[i]
                };

                wPFData.CenterValue = (xValues[i] + xValues[i + 1]) / 2;
                // Percentage of the total of all y values. An all-zero y makes this 0/0, which
                // gives NaN in float arithmetic.
                wPFData.AllProbacility = 100 * yValues[i] / (yValues.Sum()); 
                m_ObsWPFDataGrid.Add(wPFData);
            }
        }


    }

    /// <summary>
    /// Item behind each channel row. Only IsChecked raises PropertyChanged, and only when its value
    /// actually changes; SignalName and CurSignal are set at creation, and changing them later
    /// would not refresh a bound view.
    /// </summary>
    public class WPFInputSignal:INotifyPropertyChanged 
    {
        public string SignalName { get; set; }
        public Signal CurSignal { get; set; }

        private bool isChecked;
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                if (value != isChecked)
                {
                    isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
