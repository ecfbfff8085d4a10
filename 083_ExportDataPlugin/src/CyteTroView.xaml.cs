/*
 * Backs a WPF panel where the user sets up a data export: resampling, intercepting, deleting time
 * ranges, or combining several runs. SetParam takes the preview control, export parameters and
 * project. It fills the signal and run lists, pushes the stored ExportParam values into the
 * controls, then attaches the event handlers, so it must run before the handlers are used. The
 * chosen time span is held three ways (seconds in start/end, dates in dtStart/dtEnd, milliseconds
 * in nbStartMis/nbEndMis), kept in step by SetStartValue/SetEndValue and synced both ways with the
 * preview's double cursor. Handlers write choices straight into the shared ExportParam, and
 * GetCondition turns the current choice into time spans or run serials for the caller.
 */
namespace ExportDataPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using System.Linq;
    using System.Windows;
    using System.Collections.ObjectModel;
    using Algorithm;
    using Display;
    using PreviewControl;
    using ObdeVio;
    using FenbeVel;
    using DateTimePickerFormat = System.Windows.Forms.DateTimePickerFormat;

    /// <summary>
    /// CyteTroView.xaml 的交互逻辑
    /// </summary>
    public partial class CyteTroView : UserControl, IDisposable
    {
        /// <summary>
        /// Both list boxes are built in code, not markup, and share one slot in m_LeftPanel;
        /// ChangeControlStatus decides which one is shown. DataPreview is the live preview chart
        /// whose cursor this view reads and moves.
        /// </summary>
        private ListBox m_SignalListBox;
        private ListBox m_RunListBox;
        private DHDataPreview DataPreview;
        /// <summary>The full data of each run</summary>
        private DataPreview m_DataPreview = null;
        /// <summary>General parameters of data export, excluding the conditional parameters of each run</summary>
        private ExportParam m_ExportParam;
        /// <summary>Is there a null data</summary>
        private bool m_IsExistNoDataRange = false;

        #region user has selected those blocks to export
        /// <summary>Block selection condition</summary>
        private ObservableCollection<WpfRange> m_Ranges;
        #endregion

        /// <summary>
        /// Sample frequency of the first time-serial signal found; the resample frequency must stay
        /// below it (see freq_ValueChanged).
        /// </summary>
        private float sampleFreq = 0.0f;
        /// <summary>
        /// Binary DateTime of the first signal's first sample, the base for turning relative
        /// seconds into the absolute values shown in dtStart/dtEnd.
        /// </summary>
        private long startTime = 0;
        /// <summary>
        /// Whether the first signal uses continuous sampling; when true the block choice is hidden
        /// in resample mode and IsAllBlock is forced true.
        /// </summary>
        private bool isContinueSample = false;
        /// <summary>
        /// True while SetParam is building the UI. It stops CyteTroView_EventCursorPosChanged from
        /// re-attaching the cursor handlers before AddEvent runs, so no handler is subscribed
        /// twice.
        /// </summary>
        private bool isFirst = false;
        /// <summary>
        /// Set once SetTimeArea has copied the time area into DataPreview, so later signal
        /// selections keep the user's zoom instead of resetting it.
        /// </summary>
        private bool isHaveSetTimeArea = false;

        #region Running Selecting 
        /// <summary>
        /// Rows of the run list for combine mode: a select-all entry followed by one entry per
        /// project run.
        /// </summary>
        private ObservableCollection<WpfRun> m_Runs = null;
        #endregion

        public CyteTroView()
        {
            // isFirst stays true until SetParam has attached the handlers, so cursor updates
            // during setup do not subscribe anything early.
            InitializeComponent();
            isFirst = true;

            CreateListBox();

            m_Runs = new ObservableCollection<WpfRun>();
            m_RunListBox.ItemsSource = m_Runs;

            // The date pickers show whole seconds only; the millisecond part is edited through
            // nbStartMis/nbEndMis.
            dtStart.ShowUpDown = true;
            dtStart.Format = DateTimePickerFormat.Custom;
            dtStart.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            dtEnd.ShowUpDown = true;
            dtEnd.Format = DateTimePickerFormat.Custom;
            dtEnd.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            isContinueSample = true;
            m_Ranges = new ObservableCollection<WpfRange>();
            deleteRangeGrid.ItemsSource = m_Ranges;
        }

        /// <summary>
        /// Only builds the two list boxes; they are not yet in the visual tree. The run template
        /// lookup yields null when the resource is missing, leaving the default item display.
        /// </summary>
        private void CreateListBox()
        {
            m_SignalListBox = new ListBox();
            m_RunListBox = new ListBox();
            m_SignalListBox.Margin = new Thickness(3, 5, 4, 3);
            m_RunListBox.Margin = new Thickness(3, 5, 4, 3);
            m_RunListBox.ItemTemplate = TryFindResource("m_RunListBoxDataTemplate") as DataTemplate;
            m_SignalListBox.SetValue(Grid.RowProperty, 1);
            m_RunListBox.SetValue(Grid.RowProperty, 1);
        }

        /// <summary>
        /// Asks the run for signals of one type and appends only the time-serial ones to the
        /// caller's list, so calling it twice with different types merges both into one list.
        /// </summary>
        private static void FillSerialSignal(IRun run, int signalType, ref List<Signal> lstSerialSignal)
        {
            List<Signal> tmpVec = new List<Signal>();
            List<int> vecSigtype = new List<int>();
            vecSigtype.Add(signalType);
            run.FindSignal(vecSigtype, ref tmpVec, true, false);
            foreach (Signal s in tmpVec)
            {
                if (!s.IsTimeSerial())
                {
                    continue;
                }

                lstSerialSignal.Add(s);
            }
        }

        /// <summary>
        /// Must be called before the view is used; calling it again replaces the data, because
        /// DelEvent first removes any earlier subscriptions before AddEvent adds them back.
        /// </summary>
        public void SetParam(DHDataPreview _DataPreview, ExportParam param, DataPreview dataPreview, IProject IProject)
        {
            DataPreview = _DataPreview;
            m_DataPreview = dataPreview;
            m_ExportParam = param;
            // With no active run there is no invalid data range to report.
            var activeRun = IProject.GetActiveIRun();
            m_IsExistNoDataRange = activeRun != null && activeRun.GetSampleDataCollect().IsExistInvalidDataRange();
            // Signals of the two requested types are gathered into one list; the first of them
            // later sets the sample frequency, start time and sampling mode.
            List<Signal> m_SigQues = new List<Algorithm.Signal>();
            IRun IRun = activeRun;
            if (IRun != null)
            {
                FillSerialSignal(IRun, 1, ref m_SigQues);
                FillSerialSignal(IRun, 18, ref m_SigQues);
            }
            // The run list is rebuilt on each call. The first row is added with an empty serial
            // and acts as the select-all row, so with no project runs the list stays empty.
            m_Runs.Clear();

            List<RunInfo> runInfo = IProject.GetRunInfo();
            if (runInfo.Count > 0)
            {
                WpfRun run = new WpfRun(MultiLanguage.GetText(20526), "");
                m_Runs.Add(run);

                foreach (RunInfo info in runInfo)
                {
                    WpfRun wpfRun = new WpfRun(info.Name, info.RunSerialNumber);
                    m_Runs.Add(wpfRun);
                }
            }
            // Order matters: InitSignals and InitUI call handlers by hand, and isFirst keeps
            // CyteTroView_EventCursorPosChanged from re-attaching cursor handlers before AddEvent
            // attaches everything once.
            isFirst = true;
            DelEvent();
            ValidBinding();
            InitSignals(m_SigQues);
            InitUI();
            AddEvent();
            isFirst = false;
        }

        /// <summary>Get all export condition parameters </summary>
        public string GetCondition(ref List<Start_End> lstTime, ref List<string> lstCombineRun)
        {
            string strInfo = "";
            lstTime.Clear();
            lstCombineRun.Clear();
            if (delData.IsChecked == true)
            {
                foreach (var v in m_Ranges)
                {
                    Start_End small = new Start_End();
                    small.m_StartTime = (float)v.StartTime;
                    small.m_EndTime = (float)v.EndTime;
                    lstTime.Add(small);
                }
                // Delete mode needs at least one range in the grid.
                if (lstTime.Count == 0)
                {
                    strInfo = MultiLanguage.GetText(20527);
                }
            }
            else if (combineData.IsChecked == true)
            {
                lstCombineRun.Clear();
                foreach (var v in m_Runs)
                {
                    // The select-all row is skipped, so only real run serials are returned; fewer
                    // than two makes a combine impossible and yields a message.
                    if (!v.IsAllRun && v.IsChecked)
                    {
                        lstCombineRun.Add(v.RunSerial);
                    }
                }
                if (lstCombineRun.Count <= 1)
                {
                    strInfo = MultiLanguage.GetText(20528);
                }
            }
            else
            {
                double start;
                double end;
                // Resampling "all data" takes the preview's full signal span; any other case uses
                // the start/end boxes. For example, a signal from 0 to 120 s gives one span 0–120
                // no matter what the boxes show.
                if (resample.IsChecked == true && rbAllData.IsChecked == true)
                {
                    start = DataPreview.GetSignalStartTime();
                    end = DataPreview.GetSignalEndTime();
                }
                else
                {
                    GetStartEnd(out start, out end);
                }
                Start_End tmp = new Start_End();
                tmp.m_StartTime = (float)start;
                tmp.m_EndTime = (float)end;
                lstTime.Add(tmp);
            }

            return strInfo;
        }
        /// <summary>Release Resources</summary>
        public void Dispose()
        {
            // Handlers are detached before the hosts are disposed, so no control event reaches a
            // disposed host.
            DelEvent();
            host1.Dispose();
            host2.Dispose();
        }

        /// <summary>Initialization of dialog content values</summary>
        private void InitUI()
        {
            // Every child of the panel is cast to RadioButton, so the panel must hold only radio
            // buttons. The one whose Tag number matches the stored run action is checked; buttons
            // without a Tag are skipped.
            foreach (var v in runOperatorSelectPanel.Children)
            {
                RadioButton rb = (RadioButton)v;
                if (rb.Tag == null)
                {
                    continue;
                }

                int type = ObdeVio.ExtFun.ToInt(rb.Tag.ToString());
                if ((RunOperator)type == m_ExportParam.m_RunAction)
                {
                    rb.IsChecked = true;
                    break;
                }
            }
            // With the event handlers still detached during setup, the handlers below are called
            // directly so the cursor times, axis mode and frequency tip match the stored
            // parameters.
            ChangeControlStatus();

            inner.IsChecked = !m_ExportParam.IsOuterIntercept;
            outer.IsChecked = m_ExportParam.IsOuterIntercept;
            freq.Value = m_ExportParam.SampleFreq;
            if (m_ExportParam.IsAllBlock)
            {
                rbAllBlock.IsChecked = true;
            }
            else
            {
                rbCurrentBlock.IsChecked = true;
            }
            if (m_ExportParam.IsRelativeTime)
            {
                rbRelative.IsChecked = true;
            }
            else
            {
                rbAbsolate.IsChecked = true;
            }
            CyteTroView_EventCursorPosChanged(null, null);
            RelativeOrAbsoluteClick(null, null);
            freq_ValueChanged(freq, null);
        }

        /// <summary>Initializing the list of signals to be selected</summary>
        private void InitSignals(List<Signal> AllTimeSignals)
        {
            // The list is cleared before refilling, so each SetParam call shows only the current
            // run's signals.
            m_SignalListBox.Items.Clear();

            System.Action<Signal> a = new System.Action<Signal>(AddSignalItem);

            if (AllTimeSignals != null && AllTimeSignals.Count > 0)
            {
                Signal temSignal = AllTimeSignals[0];
                sampleFreq = temSignal.GetSampleFreq();
                startTime = temSignal.GetStartSampleTime(0);
                isContinueSample = temSignal.IsContinueSampleMode();

                // The stored resample frequency is lowered to the signal's own frequency if it is
                // higher, e.g. a stored 2000 Hz with a 1000 Hz signal becomes 1000 Hz.
                if (m_ExportParam.SampleFreq > sampleFreq)
                {
                    m_ExportParam.SampleFreq = sampleFreq;
                }
                AllTimeSignals.ForEach(a);
            }
            // With no signals, isContinueSample keeps its previous value (true after
            // construction), so IsAllBlock still gets set.
            m_ExportParam.IsAllBlock = isContinueSample;
            // The first signal is selected by default so the preview has something to show; the
            // selection handler is then run by hand because its event is not attached yet.
            if (m_SignalListBox.Items.Count > 0 && m_SignalListBox.SelectedItem == null)
            {
                m_SignalListBox.SelectedIndex = 0;
            }
            allSignals_SelectionChanged(null, null);
        }

        private void AddSignalItem(Signal signal)
        {
            ItemCollection items = m_SignalListBox.Items;
            ListBoxItem item = new ListBoxItem();
            item.Tag = signal;
            item.Content = signal.GetName();
            items.Add(item);
        }

        /// <summary>
        /// Collects the Signal stored in the Tag of every item in the list, not only the selected
        /// one; items whose Tag is not a Signal are skipped.
        /// </summary>
        public List<Signal> GetAllTimeSignals()
        {
            List<Signal> selected = new List<Signal>();
            foreach (ListBoxItem o in m_SignalListBox.Items)
            {
                if (o != null)
                {
                    Signal s = o.Tag as Signal;
                    if(s != null)
                    {
                        selected.Add(s);
                    }
                }
            }
            return selected;
        }

        /// <summary>
        /// Converts the preview's first cursor pair into start/end seconds. Example: screen start
        /// at sample 5000, lpos1 200, rpos1 1200, 1000 Hz gives 5.2 s and 6.2 s. Dispatcher.Invoke
        /// runs this on the UI thread, since the cursor event may come from elsewhere.
        /// </summary>
        private void CyteTroView_EventCursorPosChanged(object sender = null, CursorPosChangedArgs e = null)
        {
            Dispatcher.Invoke(new Action(
                () =>
                {
                    int nInstantIndex;
                    double tmScreenStart;
                    double tmNowDataTime;
                    long nScreenStartPos;
                    long lpos1;
                    long lpos2;
                    long rpos1;
                    long rpos2;
                    CURSOR_TYPE cursorType;
                    if (!DataPreview.GetCursorData(out nInstantIndex, out tmScreenStart, out tmNowDataTime,
                        out nScreenStartPos, out lpos1, out rpos1, out lpos2, out rpos2, out cursorType))
                    {
                        return;
                    }
                    // This local frequency comes from the preview and hides the field of the same
                    // name.
                    float sampleFreq = DataPreview.GetSampleFreq();
                    double start = (nScreenStartPos + lpos1) / sampleFreq;
                    double end = (nScreenStartPos + rpos1) / sampleFreq;
                    // Cursor-field handlers are detached so writing start/end here does not feed
                    // back into ChangeCursorValue and move the cursor again.
                    DelCursorEvent();
                    // The cursors can be dragged past each other, so the values are swapped to
                    // keep start no later than end.
                    if (start > end)
                    {
                        double tmp = start;
                        start = end;
                        end = tmp;
                    }
                    SetStartValue(start);
                    SetEndValue(end);
                    if (!isFirst)
                    {
                        AddCursorEvent();
                    }
                }
            ));
        }

        /// <summary>
        /// Both handlers store the outer button's current state, so the flag follows whichever
        /// option ends up checked.
        /// </summary>
        private void outer_Checked(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsOuterIntercept = (bool)outer.IsChecked;
        }

        private void inner_Checked(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsOuterIntercept = (bool)outer.IsChecked;
        }

        /// <summary>
        /// Each edit of the seconds boxes refreshes the date and millisecond fields, then moves the
        /// preview cursor, with handlers detached meanwhile so the updates do not recurse.
        /// </summary>
        private void end_ValueChanged(object sender, RoutedEventArgs e)
        {
            DelCursorEvent();
            SetEndValue((double)end.Value);
            ChangeCursorValue();
            AddCursorEvent();
        }

        private void start_ValueChanged(object sender, RoutedEventArgs e)
        {
            DelCursorEvent();
            SetStartValue((double)start.Value);
            ChangeCursorValue();
            AddCursorEvent();
        }

        /// <summary>
        /// Moves the preview's double cursor to the span in the start/end boxes. It assumes its
        /// caller has detached the cursor-field handlers and will attach them again afterwards.
        /// </summary>
        private void ChangeCursorValue()
        {
            double sampleFreq;
            double signalStart;
            double signalEnd;
            double newStart;
            double newEnd;
            long cursorStart;
            long cursorEnd;

            signalStart = DataPreview.GetSignalStartTime();
            signalEnd = DataPreview.GetSignalEndTime();
            GetStartEnd(out newStart, out newEnd);

            int nInstantIndex;
            double tmScreenStart, tmNowDataTime;
            long nScreenStartPos, lpos2, rpos2;
            CURSOR_TYPE cursorType;
            // With no cursor data the span is only tidied: a negative start becomes 0, and an end
            // at or before the start becomes start + 0.1 s. For example, start 3 and end 2 becomes
            // end 3.1.
            if (!DataPreview.GetCursorData(out nInstantIndex, out tmScreenStart, out tmNowDataTime, out nScreenStartPos,
                out cursorStart, out cursorEnd, out lpos2, out rpos2, out cursorType))
            {
                DelCursorEvent();
                if (newStart < 0)
                {
                    SetStartValue(0);
                }
                if (newEnd <= 0 || newStart >= newEnd)
                {
                    SetEndValue(newStart + 0.1);
                }
                return;
            }

            // A span inside the signal is turned into sample offsets from the screen start: 5.2 s
            // at 1000 Hz with screen start 5000 gives cursor offset 200.
            if (newStart >= 0 && newStart >= signalStart && newEnd > 0 && newEnd <= signalEnd && newStart < newEnd)
            {
                sampleFreq = DataPreview.GetSampleFreq();
                cursorStart = (int)(newStart * sampleFreq - nScreenStartPos);
                cursorEnd = (int)(newEnd * sampleFreq - nScreenStartPos);
                CursorInfo cursorInfo = new CursorInfo();
                cursorInfo.cursortype = (int)CURSOR_TYPE.CURSOR_TYPE_DOUBLE;
                cursorInfo.nLeft1 = cursorStart;
                cursorInfo.nRight1 = cursorEnd;
                DataPreview.ChangeCursorSelectPos(cursorInfo);
            }
            else
            {
                // An out-of-range span is thrown away by reloading the fields from the cursor's
                // current position.
                CyteTroView_EventCursorPosChanged(null, null);
                // The caller re-attaches the cursor handlers after this method returns.
                DelCursorEvent();
            }
        }

        /// <summary>
        /// Everything is hidden and both list boxes are removed first, so after any switch at most
        /// one list box is in the left panel and only the chosen action's controls show; an unknown
        /// action leaves everything hidden.
        /// </summary>
        private void ChangeControlStatus()
        {
            blockBox.Visibility = System.Windows.Visibility.Collapsed;
            dataBox.Visibility = System.Windows.Visibility.Collapsed;
            timeArea.Visibility = System.Windows.Visibility.Collapsed;
            resamplePanel.Visibility = System.Windows.Visibility.Collapsed;
            m_InterceptGroupBox.Visibility = System.Windows.Visibility.Collapsed;
            deleteRangeGroupBox.Visibility = System.Windows.Visibility.Collapsed;
            m_LeftPanelHeader.Text = "";
            if (m_LeftPanel.Children.Contains(m_SignalListBox))
            {
                m_LeftPanel.Children.Remove(m_SignalListBox);
            }
            if (m_LeftPanel.Children.Contains(m_RunListBox))
            {
                m_LeftPanel.Children.Remove(m_RunListBox);
            }

            switch (m_ExportParam.m_RunAction)
            {
                case RunOperator.ReSample:
                    #region distinguish between continue sample type
                    blockBox.Visibility = isContinueSample ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                    #endregion
                    dataBox.Visibility = System.Windows.Visibility.Visible;
                    // In resample mode the time-area controls appear only when "current data" is
                    // chosen; otherwise the whole signal is used.
                    timeArea.Visibility = rbCurrentData.IsChecked.Value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    resamplePanel.Visibility = System.Windows.Visibility.Visible;
                    m_LeftPanel.Children.Add(m_SignalListBox);
                    m_LeftPanelHeader.Text = MultiLanguage.GetText(4091);
                    break;
                case RunOperator.Intercept:
                    timeArea.Visibility = System.Windows.Visibility.Visible;
                    m_InterceptGroupBox.Visibility = System.Windows.Visibility.Visible;
                    m_LeftPanel.Children.Add(m_SignalListBox);
                    m_LeftPanelHeader.Text = MultiLanguage.GetText(4091);
                    break;
                case RunOperator.Del:
                    timeArea.Visibility = System.Windows.Visibility.Visible;
                    deleteRangeGroupBox.Visibility = System.Windows.Visibility.Visible;
                    m_LeftPanel.Children.Add(m_SignalListBox);
                    m_LeftPanelHeader.Text = MultiLanguage.GetText(4091);
                    break;
                case RunOperator.Combine:
                    m_LeftPanel.Children.Add(m_RunListBox);
                    m_LeftPanelHeader.Text = MultiLanguage.GetText(20525);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The radio button's Tag holds the run action as an integer; a button without a Tag would
        /// throw here.
        /// </summary>
        private void rbRunOperator_Click(object sender, RoutedEventArgs e)
        {
            RunOperator type;
            RadioButton rb = sender as RadioButton;
            type = (RunOperator)ObdeVio.ExtFun.ToInt(rb.Tag.ToString());
            m_ExportParam.m_RunAction = type;

            ChangeControlStatus();
        }

        /// <summary>
        /// A value that fails validation is ignored. A value at or above the signal frequency only
        /// shows the tip and leaves ExportParam unchanged; for example, with a 1000 Hz signal, 1000
        /// is rejected and 999 is stored.
        /// </summary>
        private void freq_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetErrors(sender as TextBox).Count > 0)
            {
                return;
            }

            if (freq.Value >= sampleFreq)
            {
                tip.Text = string.Format(MultiLanguage.GetText(4075), sampleFreq);
                tip.Visibility = System.Windows.Visibility.Visible;
                return;
            }

            tip.Visibility = System.Windows.Visibility.Collapsed;
            m_ExportParam.SampleFreq = (float)freq.Value;
        }

        /// <summary>
        /// With nothing selected the frequency box is disabled. Otherwise the chosen signal is
        /// shown in the preview with the current cursor kept, and the time fields are then reloaded
        /// from the cursor.
        /// </summary>
        private void allSignals_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_SignalListBox.SelectedItem == null)
            {
                freq.IsEnabled = false;
                return;
            }
            freq.IsEnabled = true;
            Signal selectedSignal = (m_SignalListBox.SelectedItem as ListBoxItem).Tag as Signal;
            if (selectedSignal == null)
            {
                return;
            }
            CursorInfo curPos;
            bool value = DataPreview.GetCursorData(out curPos);
            DataPreview.ShowSignal(selectedSignal, curPos, false, true, null);
            SetTimeArea(selectedSignal);
            // When the preview had no cursor data, command 109 is sent with the double-cursor type
            // before the fields are synced.
            if (!value)
            {
                DataPreview.SetCommond(109, CURSOR_TYPE.CURSOR_TYPE_DOUBLE);
            }
            CyteTroView_EventCursorPosChanged(null, null);
        }

        /// <summary>
        /// Runs at most once: it copies the full-data preview's time area, instant index and yellow
        /// line position onto DataPreview. It does nothing if that preview has no signal yet.
        /// </summary>
        private void SetTimeArea(Signal s)
        {
            if(isHaveSetTimeArea)
            {
                return;
            }

            if (m_DataPreview.GetSignal() == null)
            {
                return;
            }

            PreviewInfo prevInfo = m_DataPreview.GetTimeArea();
            int nInstantIndex = prevInfo.InstantIndex;
            double startPos = prevInfo.StartTime;
            double endPos = prevInfo.EndTime;

            double yellowPos = m_DataPreview.GetYellowLinePos();
            DataPreview.SetPreviewSignal(s, nInstantIndex, startPos, endPos, yellowPos);
            isHaveSetTimeArea = true;
        }

        private void ValidBinding()
        {
            // Attaches the ReSampleSampleFreq validation rule to the frequency box;
            // freq_ValueChanged relies on its errors to reject bad input.
            WpfExtFun.ValidateBinding(freq, "ReSampleSampleFreq");
        }

        /// <summary>
        /// Must be balanced by DelEvent; each += here adds one more subscription, so calling it
        /// twice would make every handler fire twice.
        /// </summary>
        private void AddEvent()
        {
            rbAllData.Click += rbDataType_Click;
            rbCurrentData.Click += rbDataType_Click;
            delData.Click += rbRunOperator_Click;
            resample.Click += rbRunOperator_Click;
            intercept.Click += rbRunOperator_Click;
            combineData.Click += rbRunOperator_Click;
            outer.Checked += outer_Checked;
            inner.Checked += inner_Checked;
            btnAddRange.Click += btnAdd_Click;
            btnDeleteRange.Click += btnDelete_Click;
            rbRelative.Click += RelativeOrAbsoluteClick;
            rbAbsolate.Click += RelativeOrAbsoluteClick;
            DataPreview.GetChat().EventCursorPosChanged += CyteTroView_EventCursorPosChanged;
            rbCurrentBlock.Click += rbBlock_Click;
            rbAllBlock.Click += rbBlock_Click;
            start.ValueChanged += start_ValueChanged;
            end.ValueChanged += end_ValueChanged;
            nbStartMis.ValueChanged += nbStartMis_ValueChanged;
            nbEndMis.ValueChanged += nbEndMis_ValueChanged;
            dtStart.ValueChanged += dtStart_ValueChanged;
            dtEnd.ValueChanged += dtEnd_ValueChanged;
            freq.ValueChanged += freq_ValueChanged;
            m_SignalListBox.SelectionChanged += allSignals_SelectionChanged;
        }

        private void rbDataType_Click(object sender, RoutedEventArgs e)
        {
            ChangeControlStatus();
        }

        #region Delete Range
        /// <summary>
        /// Copies the grid selection first, because removing rows from m_Ranges while going through
        /// SelectedItems would change that collection during the loop.
        /// </summary>
        private List<WpfRange> GetSelectItems()
        {
            List<WpfRange> selectItems = new List<WpfRange>();
            foreach (var row in deleteRangeGrid.SelectedItems)
            {
                selectItems.Add((WpfRange)row);
            }
            return selectItems;
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var selectItems = GetSelectItems();
            foreach (var item in selectItems)
            {
                m_Ranges.Remove(item);
            }
        }

        /// <summary>
        /// A new delete range comes from the start/end boxes. It is refused if it has zero length
        /// or overlaps a range already listed.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            double starTime;
            double endTime;
            WpfRange wpfRange;
            GetStartEnd(out starTime, out endTime);
            if (starTime == endTime)
            {
                WpfUtil.WinMsgBox(20523, DHMsgBoxIcon.Error);
                return;
            }
            if (!IsRightRange(starTime, endTime))
            {
                WpfUtil.WinMsgBox(20522, DHMsgBoxIcon.Error);
                return;
            }
            wpfRange = new WpfRange(starTime, endTime);
            m_Ranges.Add(wpfRange);
        }

        /// <summary>
        /// Ranges are half-open, so touching is allowed. With [2,5] listed: [4,7] fails the start
        /// test, [1,3] fails the end test, [1,6] fails the enclosing test, and [5,8] is accepted.
        /// </summary>
        private bool IsRightRange(double starTime, double endTime)
        {
            foreach (var v in m_Ranges)
            {
                if (starTime >= v.StartTime && starTime < v.EndTime)
                {
                    return false;
                }

                if (endTime > v.StartTime && endTime <= v.EndTime)
                {
                    return false;
                }

                if (starTime <= v.StartTime && endTime >= v.EndTime)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region TimeArea

        /// <summary>
        /// Switches the preview's time axis between relative and absolute using command 105 and
        /// stores the choice. The null check covers a call before SetParam has supplied a preview.
        /// </summary>
        private void RelativeOrAbsoluteClick(object sender, RoutedEventArgs e)
        {
            if (DataPreview == null)
            {
                return;
            }

            CAL_TYPE_X calType = CAL_TYPE_X.CAL_TYPE_X_TIME_RELATIVELY;
            if ((bool)rbAbsolate.IsChecked)
            {
                calType = CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE;
            }
            DataPreview.SetCommond(105, calType);
            m_ExportParam.IsRelativeTime = (bool)rbRelative.IsChecked;
        }
        #endregion

        #region Mouse

        /// <summary>
        /// Attaches the six time-field handlers. It pairs with DelCursorEvent, and callers wrap
        /// field writes in Del/Add so that changes they make themselves are not handled again.
        /// </summary>
        private void AddCursorEvent()
        {
            dtStart.ValueChanged += dtStart_ValueChanged;
            dtEnd.ValueChanged += dtEnd_ValueChanged;
            nbStartMis.ValueChanged += nbStartMis_ValueChanged;
            nbEndMis.ValueChanged += nbEndMis_ValueChanged;
            start.ValueChanged += start_ValueChanged;
            end.ValueChanged += end_ValueChanged;
        }

        /// <summary>
        /// Removes every handler AddEvent attaches, including the cursor-field ones, so SetParam
        /// and Dispose start from a state with no subscriptions.
        /// </summary>
        private void DelEvent()
        {
            rbCurrentData.Click -= rbDataType_Click;
            rbAllData.Click -= rbDataType_Click;
            delData.Click -= rbRunOperator_Click;
            resample.Click -= rbRunOperator_Click;
            intercept.Click -= rbRunOperator_Click;
            combineData.Click -= rbRunOperator_Click;
            btnAddRange.Click -= btnAdd_Click;
            btnDeleteRange.Click -= btnDelete_Click;
            outer.Checked -= outer_Checked;
            inner.Checked -= inner_Checked;
            rbRelative.Click -= RelativeOrAbsoluteClick;
            rbAbsolate.Click -= RelativeOrAbsoluteClick;
            if (DataPreview != null)
            {
                DataPreview.GetChat().EventCursorPosChanged -= CyteTroView_EventCursorPosChanged;
            }
            rbCurrentBlock.Click -= rbBlock_Click;
            rbAllBlock.Click -= rbBlock_Click;
            freq.ValueChanged -= freq_ValueChanged;
            m_SignalListBox.SelectionChanged -= allSignals_SelectionChanged;
            DelCursorEvent();
        }

        private void DelCursorEvent()
        {
            dtStart.ValueChanged -= dtStart_ValueChanged;
            dtEnd.ValueChanged -= dtEnd_ValueChanged;
            nbStartMis.ValueChanged -= nbStartMis_ValueChanged;
            nbEndMis.ValueChanged -= nbEndMis_ValueChanged;
            start.ValueChanged -= start_ValueChanged;
            end.ValueChanged -= end_ValueChanged;
        }

        /// <summary>
        /// Both date pickers are checked together. If the new value makes an invalid span, both
        /// pickers are reset from the seconds boxes; otherwise the new start goes through
        /// SetStartValue and the cursor follows.
        /// </summary>
        private void dtStart_ValueChanged(object sender, EventArgs e)
        {
            double startRelativeTime;
            double endRelativeTime;
            if (!IsRight(out startRelativeTime, out endRelativeTime))
            {
                Revert();
                return;
            }

            DelCursorEvent();
            SetStartValue(startRelativeTime);
            ChangeCursorValue();
            AddCursorEvent();
        }

        private void dtEnd_ValueChanged(object sender, EventArgs e)
        {
            double startRelativeTime;
            double endRelativeTime;
            if (!IsRight(out startRelativeTime, out endRelativeTime))
            {
                Revert();
                return;
            }

            DelCursorEvent();
            SetEndValue(endRelativeTime);
            ChangeCursorValue();
            AddCursorEvent();
        }

        private void nbEndMis_ValueChanged(object sender, RoutedEventArgs e)
        {
            DelCursorEvent();
            // Replaces only the millisecond part of the date, e.g. 12:00:00.300 with 750 entered
            // becomes 12:00:00.750 (+450 ms). The picker's own handler is detached during the
            // write and then called once explicitly.
            dtEnd.Value = dtEnd.Value.AddMilliseconds((double)nbEndMis.Value - dtEnd.Value.Millisecond);
            AddCursorEvent();
            dtEnd_ValueChanged(null, null);
        }

        private void nbStartMis_ValueChanged(object sender, RoutedEventArgs e)
        {
            DelCursorEvent();
            dtStart.Value = dtStart.Value.AddMilliseconds((double)nbStartMis.Value - dtStart.Value.Millisecond);
            AddCursorEvent();
            dtStart_ValueChanged(null, null);
        }
        #endregion

        /// <summary>
        /// Turns both pickers into seconds from the signal start and accepts only 0 ≤ start &lt;
        /// end ≤ total time. Example: with a total of 60 s, 10–20 is accepted and 30–70 is
        /// rejected.
        /// </summary>
        private bool IsRight(out double startRelativeTime, out double endRelativeTime)
        {
            DateTime startTimeOld = DateTime.FromBinary(startTime);

            TimeSpan ts = dtStart.Value - startTimeOld;
            startRelativeTime = ts.TotalSeconds;

            ts = dtEnd.Value - startTimeOld;
            endRelativeTime = ts.TotalSeconds;

            double totalTime = DataPreview.GetSignalTotalTime();
            if (startRelativeTime >= 0 && startRelativeTime < endRelativeTime &&
                endRelativeTime <= totalTime && endRelativeTime > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rewrites the date and millisecond fields from the seconds boxes, which hold the last
        /// accepted span.
        /// </summary>
        private void Revert()
        {
            SetStartValue((double)start.Value);
            SetEndValue((double)end.Value);
        }

        private void GetStartEnd(out double startTime, out double endTime)
        {
            startTime = (double)start.Value;
            endTime = (double)end.Value;
        }

        /// <summary>
        /// The seconds box is the primary value; the date picker and millisecond box are derived
        /// from it using the signal start time, e.g. 1.25 s shows as start + 1 s with 250 in the
        /// millisecond box.
        /// </summary>
        private void SetStartValue(double startRelativeTime)
        {
            start.Value = startRelativeTime;
            dtStart.Value = DateTime.FromBinary(startTime).AddSeconds(startRelativeTime);

            nbStartMis.Value = dtStart.Value.Millisecond;
        }

        private void SetEndValue(double endRelativeTime)
        {
            end.Value = endRelativeTime;
            dtEnd.Value = DateTime.FromBinary(startTime).AddSeconds(endRelativeTime);

            nbEndMis.Value = dtEnd.Value.Millisecond;
        }

        /// <summary>
        /// Block mode is only read back from the radio buttons here; InitSignals may override it
        /// from the sampling mode.
        /// </summary>
        private void rbBlock_Click(object sender, RoutedEventArgs e)
        {
            m_ExportParam.IsAllBlock = (bool)rbAllBlock.IsChecked;
        }

        /// <summary>
        /// Keeps the select-all row and the run rows consistent. Toggling select-all sets every
        /// other row to its state. Toggling a run checks select-all only when every real run is
        /// checked: with three runs, checking the last unchecked one also checks select-all, and
        /// unchecking any run clears it.
        /// </summary>
        private void RunCheckBox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb == null)
            {
                return;
            }

            WpfRun tmpRun = cb.DataContext as WpfRun;
            if (tmpRun != null)
            {
                if (tmpRun.IsAllRun)
                {
                    bool bChecked = (bool)cb.IsChecked;
                    foreach (var v in m_Runs)
                    {
                        if (v == tmpRun)
                        {
                            continue;
                        }

                        v.IsChecked = bChecked;
                    }
                }
                else
                {
                    bool IsAllChecked = true;
                    foreach (var v in m_Runs)
                    {
                        if (v.IsAllRun)
                        {
                            continue;
                        }

                        if (!v.IsChecked)
                        {
                            IsAllChecked = false;
                            break;
                        }
                    }

                    if (IsAllChecked)
                    {
                        foreach (var v in m_Runs)
                        {
                            if (!v.IsAllRun)
                            {
                                continue;
                            }

                            v.IsChecked = true;
                            break;
                        }
                    }
                    else
                    {
                        foreach (var v in m_Runs)
                        {
                            if (!v.IsAllRun)
                            {
                                continue;
                            }

                            v.IsChecked = false;
                            break;
                        }
                    }
                }
            }
        }
    }
}
