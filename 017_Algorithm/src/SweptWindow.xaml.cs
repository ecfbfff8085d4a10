/*
 * Edits a swept algorithm group in a WPF window. It binds the group's settings to controls, lets
 * the user pick a rennelia signal and check source signals, and previews the resulting destination
 * signals one at a time. Init must run after construction: it snapshots the group's parameters,
 * fills combo sources, loads channels and the group, and then attaches handlers. User edits reach
 * the algorithm through SweptInfo property changes, the signal check handlers and the rennelia
 * combo, and each path ends in DesGroupAutoCreateAlg. The shared SignalIndex picks which
 * destination signal the preview shows, and GetDesSignal keeps it in range.
 */
using System.Windows;
using System.ComponentModel;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace Algorithm
{
    /// <summary>
    /// SweptWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SweptWindow : Window, IDisposable, IMath
    {
        public SweptWindow()
        {
            InitializeComponent();
            // Directions and sweep types come from localized text split on semicolons.
            // cmbTypes_SelectionChanged reads the type by index, so entry 0 must be the linear
            // sweep and entry 1 the logarithmic one.
            _directions = new List<string>(ObdeVio.MultiLanguage.GetText(5354).Split(';'));
            _sweptTypes = new List<string>(ObdeVio.MultiLanguage.GetText(5353).Split(';'));
            // Spectral-line choices for the linear sweep. The default of 200 set in
            // cmbTypes_SelectionChanged is one of these values, so the combo can match it.
            _spectrumLines_LINE_TYPE = new int[] { 100, 200, 400, 1000, 2000, 5000, 10000 };
            // Choices for the logarithmic sweep. Its default of 50 is in this array.
            _spectrumLines_LOG_TYPE = new int[] { 10, 20, 50, 100, 200 };
        }

        private ILookupSignal m_ilookupSignal;
        private SweptGroup _group;
        /// <summary>
        /// Copy of the group's parameters taken in Init before any edit. IsNeedSet compares the
        /// live parameters against it.
        /// </summary>
        private SweptAlgParam m_CloneParam;
        /// <summary>
        /// Last rennelia signal chosen in cmbColas. ChangeRenneliaSignal needs it to know which
        /// link to replace.
        /// </summary>
        private Signal _colaCheckedSignal;
        private SweptInfo _currentInfo;
        private List<string> _directions;
        private List<string> _sweptTypes;
        private int[] _spectrumLines_LINE_TYPE;
        private int[] _spectrumLines_LOG_TYPE;
        /// <summary>
        /// Position in the destination-signal list that the preview shows. The prev and next
        /// buttons move it freely, and GetDesSignal clamps it back into range.
        /// </summary>
        private int SignalIndex;
        /// <summary>
        /// List from the last GetDesSignal call. showperback uses its count to decide whether
        /// navigation is shown.
        /// </summary>
        List<Signal> lstDesSignal;
        private bool m_IsConsiderLink;
        private Signal m_CurDesSignal;

        /// <summary>
        /// The setter moves the EventBaseChanged subscription to the new signal, so only the signal
        /// being previewed repaints the color block. Removing it with a fresh delegate works
        /// because delegate equality compares the target and the method.
        /// </summary>
        private Signal CurDesSignal
        {
            set
            {
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
                m_CurDesSignal = value;
                if (null != m_CurDesSignal)
                {
                    m_CurDesSignal.EventBaseChanged += new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath);
                }
            }
            get
            {
                return m_CurDesSignal;
            }
        }

        /// <summary>
        /// Resolves the destination signal to preview. The path goes from the group's swept
        /// algorithm, to the signal selected in the left view, to the algorithm's destinations for
        /// that signal. Any missing step returns null with both the current signal and the list
        /// cleared. SignalValidation also calls it through m_GetDesSignal.
        /// </summary>
        private Signal GetDesSignal()
        {
            this.CurDesSignal = null;
            this.lstDesSignal = null;
            SweptAlgorithm alg = _group.GetSweptAlgorithm();
            if (alg == null)
            {
                return null;
            }
            Signal selectSignal = m_MathLeftView.GetListBoxCurrentSelectSignal();
            if (selectSignal == null)
            {
                return null;
            }
            List<Signal> lstDesSignal = alg.GetDesSignal(selectSignal);
            // Clamping example: with 3 destinations, an index of 5 becomes 2 and an index of -1
            // becomes 0. An empty list first gives -1 and then 0.
            if (SignalIndex >= lstDesSignal.Count)
            {
                SignalIndex = lstDesSignal.Count - 1;
            }
            if (SignalIndex < 0)
            {
                SignalIndex = 0;
            }
            // Needed because an empty list still leaves SignalIndex at 0, which is not a valid
            // index.
            if (lstDesSignal.Count > 0 && SignalIndex < lstDesSignal.Count)
            {
                this.CurDesSignal = lstDesSignal[SignalIndex];
            }
            this.lstDesSignal = lstDesSignal;
            return this.CurDesSignal;
        }
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            // Repaints the left view's color block with the color of the signal that raised the
            // change.
            this.m_MathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(e.datachangesignal.GetColor());
        }
        /// <summary>
        /// Releases the preview control, drops the color subscription on the current destination,
        /// and detaches the handlers that AddEvent attached, including the SweptInfo property
        /// listener.
        /// </summary>
        public void Dispose()
        {
            this.dhPreview.Dispose();
            if (null != m_CurDesSignal)
            {
                m_CurDesSignal.EventBaseChanged -= new EventHandler<SignalEventArgs>(EventSignalInfoChangeByOtherPath); 
            }
            DelEvent();
        }

        /// <summary>
        /// The window closes at once if the group is not a SweptGroup or no signal lookup is given,
        /// and nothing is loaded.
        /// </summary>
        public void Init(Group sweptGroup, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            this.m_IsConsiderLink = isConsiderLink;
            _group = sweptGroup as SweptGroup;
            if (_group == null)
            {
                this.Close();
                return;
            }
            // The snapshot is taken before loading, so it reflects the group as it was when the
            // window opened.
            m_CloneParam = _group.m_SweptAlgParam.Clone();

            this.m_ilookupSignal = ilookupSignal;

            if (ilookupSignal == null)
            {
                this.Close();
                return;
            }
            // Detaching first keeps a repeated Init from attaching every handler twice.
            DelEvent();
            // The order matters. Combo sources are filled before the group's values are bound to
            // them. Channels load before the group, so the stored rennelia signal is already in
            // cmbColas when it is selected. Handlers attach last, so loading does not fire them.
            LoadBaseUI();//加载界面			            
            this.LoadChannels();
            this.LoadCurrentGroup();//加载当前组信息
            UpdatePreview();
            AddEvent();
        }

        /// <summary>
        /// Starts with the linear spectral-line list. cmbTypes_SelectionChanged swaps it when the
        /// bound type is logarithmic.
        /// </summary>
        private void LoadBaseUI()
        {
            this.cmbDirections.ItemsSource = _directions;
            this.cmbTypes.ItemsSource = _sweptTypes;
            this.cmbSpectrumLines.ItemsSource = _spectrumLines_LINE_TYPE;
            this.dhPreview.SetGroup(this._group);//设置预览组
        }

        /// <summary>
        /// Only changes to the calculation-method flags refresh the preview and rebuild linked
        /// algorithms. Other SweptInfo properties are ignored here.
        /// </summary>
        private void _currentInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string PropertyName = e.PropertyName;
            switch (PropertyName)
            {
                case "CalMethodAve":
                case "CalMethodFilter":
                case "CalMethodRms":
                case "CalMethodAmp":
                    UpdatePreview();
                    DesGroupAutoCreateAlg();
                    break;
            }
        }

        private void LoadCurrentGroup()
        {
			//扫频信息
            _currentInfo = new SweptInfo(_group);
            // The listener is attached to the new SweptInfo. DelEvent removes it again through
            // _currentInfo.
            this.AddPropertyChangedEvent();
            gridSweptInfo.DataContext = _currentInfo;
			
			//预览和参数
            this.outPutTypePannel.DataContext = _currentInfo;

			// For a group with no algorithm or several, the rennelia selection made in
			// LoadChannels is kept.
			var algList = _group.Algorithms;
            // The stored rennelia is restored only when the group holds exactly one algorithm.
            // Otherwise the first rennelia channel stays selected.
            if (algList.Count == 1)
            {
                SweptAlgorithm alg = algList[0] as SweptAlgorithm;
                var rennelia = alg.GetAssicateRenneliaSignal();
                if (null != rennelia)
                {
                    cmbColas.SelectedItem = rennelia;
                }
            }

			// Called directly because the handler is not attached yet. It sets the units and the
			// spectral-line list for the bound sweep type. The stored line count is put back
			// afterwards.
			int storedSpectrumLines = _currentInfo.SpectrumLines;
			this.cmbTypes_SelectionChanged(null, null);
			// The stored value is applied after the type handler has reset the list and picked its
			// default.
			this.cmbSpectrumLines.SelectedItem = storedSpectrumLines;

			//扫描方式和类型
            ChangeDiscerningMethod();
        }

        /// <summary>
        /// Fills the rennelia combo with signals of the listed type and then loads the group's
        /// signals into the left view with check boxes.
        /// </summary>
        private void LoadChannels()
        {
            List<int> lstRenneliaType = new List<int>();
            lstRenneliaType.Add(18);//转速通道
            List<Signal> lstSignals = new List<Signal>();
            this.m_ilookupSignal.FindSignal(lstRenneliaType, ref lstSignals, true, false);
            // cmbColas_SelectionChanged is wired in the XAML, not in AddEvent, so it already runs
            // here and may create the swept algorithm and link the first rennelia.
            this.cmbColas.ItemsSource = lstSignals;
            // With no matching signals this selects null, and cmbColas_SelectionChanged returns
            // without creating an algorithm.
            this.cmbColas.SelectedItem = lstSignals.FirstOrDefault();
            // GetDesSignal is passed as a delegate, so validation can query the current
            // destination signal while the user edits.
            this.m_MathLeftView.InitSignals(_group,
                                            m_ilookupSignal,
                                            new SignalValidation(_group) { m_GetDesSignal = GetDesSignal },
                                            m_IsConsiderLink,
                                            ItemTypeEnum.CheckBox, true);//加载通道            
        }

        /// <summary>
        /// Must stay the mirror of DelEvent. A handler added here without being removed there would
        /// fire twice after a second Init.
        /// </summary>
        private void AddEvent()
        {
            this.cmbDiscerningMethod.SelectionChanged += new SelectionChangedEventHandler(cmbDiscerningMethod_SelectionChanged);
            this.cmbTypes.SelectionChanged += new SelectionChangedEventHandler(cmbTypes_SelectionChanged);
            this.txtStartFreq.KeyDown += new KeyEventHandler(txtStartFreq_KeyDown);
            this.txtStartFreq.LostFocus += new RoutedEventHandler(txtStartFreq_LostFocus);
            this.txtEndFreq.KeyDown += new KeyEventHandler(EndFreqKeyDown);
            this.txtEndFreq.LostFocus += new RoutedEventHandler(EndFreqLostFocus);
            this.txtCycleCount.KeyDown += new KeyEventHandler(txtCycleCount_KeyDown);
            this.txtCycleCount.LostFocus += new RoutedEventHandler(txtCycleCount_LostFocus);
            this.m_MathLeftView.SignalChecked += new RoutedEventHandler(Signal_Checked);
            this.m_MathLeftView.SignalUnchecked += new RoutedEventHandler(Signal_UnChecked);
            this.m_MathLeftView.SignalClick += new RoutedEventHandler(Signal_Click);
            this.m_MathLeftView.btnpre.Click += new RoutedEventHandler(btnpre_Click);
            this.m_MathLeftView.btnback.Click += new RoutedEventHandler(btnback_Click);
        }
        /// <summary>
        /// Also removes the SweptInfo listener, so property changes stop reaching the algorithm
        /// once the window is disposed.
        /// </summary>
        private void DelEvent()
        {
            this.cmbDiscerningMethod.SelectionChanged -= new SelectionChangedEventHandler(cmbDiscerningMethod_SelectionChanged);
            this.cmbTypes.SelectionChanged -= new SelectionChangedEventHandler(cmbTypes_SelectionChanged);
            this.txtStartFreq.KeyDown -= new KeyEventHandler(txtStartFreq_KeyDown);
            this.txtStartFreq.LostFocus -= new RoutedEventHandler(txtStartFreq_LostFocus);
            this.txtEndFreq.KeyDown -= new KeyEventHandler(EndFreqKeyDown);
            this.txtEndFreq.LostFocus -= new RoutedEventHandler(EndFreqLostFocus);
            this.txtCycleCount.KeyDown -= new KeyEventHandler(txtCycleCount_KeyDown);
            this.txtCycleCount.LostFocus -= new RoutedEventHandler(txtCycleCount_LostFocus);
            this.m_MathLeftView.SignalChecked -= new RoutedEventHandler(Signal_Checked);
            this.m_MathLeftView.SignalUnchecked -= new RoutedEventHandler(Signal_UnChecked);
            this.m_MathLeftView.SignalClick -= new RoutedEventHandler(Signal_Click);
            this.m_MathLeftView.btnpre.Click -= new RoutedEventHandler(btnpre_Click);
            this.m_MathLeftView.btnback.Click -= new RoutedEventHandler(btnback_Click);
            this.RemovePropertyChangedEvent();
        }

        private void AddPropertyChangedEvent()
        {
            if (_currentInfo != null)
            {
                _currentInfo.PropertyChanged += new PropertyChangedEventHandler(_currentInfo_PropertyChanged);
            }
        }
        private void RemovePropertyChangedEvent()
        {
            if (_currentInfo != null)
            {
                _currentInfo.PropertyChanged -= new PropertyChangedEventHandler(_currentInfo_PropertyChanged);
            }
        }

        /// <summary>
        /// The index is not checked here. UpdatePreview clamps it through GetDesSignal, and
        /// showperback disables the button at the list's start.
        /// </summary>
        private void btnpre_Click(object sender, RoutedEventArgs e)
        {
            SignalIndex--;
            UpdatePreview();
        }

        /// <summary>
        /// Moving past the end is clamped the same way. The next button is disabled on the last
        /// destination.
        /// </summary>
        private void btnback_Click(object sender, RoutedEventArgs e)
        {
            SignalIndex++;
            UpdatePreview();
        }

        private void cmbDiscerningMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChangeDiscerningMethod();            
        }

        /// <summary>
        /// Hides all four rows and then reveals a set. DiscerningMethod 0 shows type, rapidity and
        /// spectral lines, and any other value shows only the cycle count.
        /// </summary>
        private void ChangeDiscerningMethod()
        {
            this.tbTypes.Visibility = this.tbRapidity.Visibility = this.tbSpectrumLines.Visibility = this.tbCycleCount.Visibility = System.Windows.Visibility.Collapsed;
            if (_currentInfo.DiscerningMethod == 0)
            {
                this.tbTypes.Visibility = this.tbRapidity.Visibility = this.tbSpectrumLines.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.tbCycleCount.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Does nothing when the group has no swept algorithm yet, for example before any rennelia
        /// was selected.
        /// </summary>
        private void DelSignal(Signal signal)
        {
            SweptAlgorithm alg = _group.GetSweptAlgorithm();
            if (alg != null)
            {
                alg.DelSourceSignal(signal);
            }
        }
        /// <summary>
        /// Like DelSignal, this is a no-op without a swept algorithm.
        /// </summary>
        private void LinkSignal(Signal sourceSignal)
        {
            SweptAlgorithm alg = _group.GetSweptAlgorithm();
            if (alg != null)
            {
                alg.AddInPutSignal(sourceSignal);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Lets the user move the window by dragging the top grid.
        /// </summary>
        private void gridTop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void cmbColas_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Signal uperSignal = cmbColas.SelectedItem as Signal;
            if (uperSignal == null)
            {
                return;
            }
            // With no algorithm yet, the first rennelia selection creates one. Later selections swap
            // the previous rennelia for the new one.
            SweptAlgorithm alg = _group.GetSweptAlgorithm();
            if (alg == null)
            {
                alg = _group.CreateSweptAlgorithm();
                alg.LinkRenneliaSignal(uperSignal);
            }
            else if (_colaCheckedSignal != null)
            {
                // If an algorithm already exists but no rennelia has been recorded yet, the
                // algorithm is left unchanged and only the new selection is recorded below.
                alg.ChangeRenneliaSignal(_colaCheckedSignal, uperSignal);
            }
            // The limit is static, so it applies to every SweptInfo. It is a tenth of the rennelia
            // sample rate: 10240 Hz gives 1024 Hz.
            SweptInfo.UpperLimit = uperSignal.GetSampleFreq() / 10F;
            // Remember this rennelia so the next change can replace it.
            _colaCheckedSignal = uperSignal;
            // The group is updated after the limit and the recorded signal are set, so it sees the
            // new rennelia.
            _group.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// Index 1 selects logarithmic units and lines. Every other index, including -1 for no
        /// selection, falls back to linear. Each switch resets the line count to the type's
        /// default, so a count that is valid for only one list is never kept.
        /// </summary>
        private void cmbTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (cmbTypes.SelectedIndex)
            {
                case 1://对数扫频
                    this.txtRapidityUnit.Text = " oct/min";
                    this.txtSpeLineUnit.Text = " Line/oct";
                    this.cmbSpectrumLines.ItemsSource = _spectrumLines_LOG_TYPE;
                    this.cmbSpectrumLines.SelectedItem = 50;
                    break;
                case 0://线性扫频
                default:
                    this.txtRapidityUnit.Text = " Hz/s";
                    this.txtSpeLineUnit.Text = " Line";
                    this.cmbSpectrumLines.ItemsSource = _spectrumLines_LINE_TYPE;
                    this.cmbSpectrumLines.SelectedItem = 200;
                    break;
            }
        }


        /// <summary>
        /// Refreshes the destination signal, the navigation buttons and the left view, and shows
        /// the preview only when a destination exists. Any exception hides the preview and the
        /// navigation. The finally block sets the title to the previewed signal's name, or to empty
        /// text when there is none or an error occurred.
        /// </summary>
        private void UpdatePreview()
        {
            string strLog = "";
            try
            {
                this.GetDesSignal();
                showperback();

                this.m_MathLeftView.Refresh();
                if(this.CurDesSignal != null)
                {
                    strLog = CurDesSignal.GetName();
                    this.dhPreview.SetSignal(CurDesSignal);
                    this.dhPreview.Visibility = System.Windows.Visibility.Visible;
                }
                else//当还没有选择通道时则pda不显示
                {
                    this.dhPreview.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            catch
            {
                this.dhPreview.Visibility = System.Windows.Visibility.Collapsed;
                this.m_MathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
            }
            finally
            {
                this.m_MathLeftView.m_signaltitle.Text = strLog;
            }
        }

        /// <summary>
        /// Navigation is shown only for two or more destinations. For example, with 3 destinations,
        /// index 0 disables prev, index 2 disables next and index 1 leaves both enabled.
        /// </summary>
        private void showperback()
        {
            if (lstDesSignal != null)
            {
                if (lstDesSignal.Count > 1)
                {
                    this.m_MathLeftView.btnpre.IsEnabled = true;
                    this.m_MathLeftView.btnback.IsEnabled = true;
                    this.m_MathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Visible;
                    if (SignalIndex <= 0)
                    {
                        this.m_MathLeftView.btnpre.IsEnabled = false;
                    }
                    if (SignalIndex >= lstDesSignal.Count - 1)
                    {
                        this.m_MathLeftView.btnback.IsEnabled = false;
                    }
                }
                else
                {
                    this.m_MathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                this.m_MathLeftView.m_perbackgrid.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The check box's Tag carries the signal. It is linked to the algorithm before the preview
        /// refresh, so the new destination can already be shown.
        /// </summary>
        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            Signal signal = (e.OriginalSource as System.Windows.Controls.CheckBox).Tag as Signal;

            LinkSignal(signal);
            UpdatePreview();
            _group.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// Mirrors Signal_Checked: the signal is removed from the algorithm before the preview and
        /// the group are refreshed.
        /// </summary>
        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            Signal signal = (e.OriginalSource as System.Windows.Controls.CheckBox).Tag as Signal;
            DelSignal(signal);
            UpdatePreview();
            _group.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        /// <summary>
        /// A click only changes the left view's selection, so only the preview is refreshed.
        /// </summary>
        private void Signal_Click(object sender, RoutedEventArgs e)
        {
            UpdatePreview();
        }

        /// <summary>
        /// Rebuilding downstream algorithms happens only when the window was opened with link
        /// consideration.
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            if (m_IsConsiderLink)
            {
                if (_group != null)
                {
                    _group.DesGroupAutoCreateAlg();
                }
            }
        }

        public void SetInputSignal(Signal sourceSignal)
        {
            m_MathLeftView.SetInputSignal(sourceSignal);
        }

        public void SetGroupParam()
        {
            // Stores a clone, so later edits to this group do not change the shared static
            // parameters.
            SweptGroup.m_StaticParam = _group.m_SweptAlgParam.Clone();
        }

        /// <summary>
        /// Returns true only when both the snapshot and the group exist and the current parameters
        /// differ from those at opening. A missing snapshot or group counts as nothing to set.
        /// </summary>
        public bool IsNeedSet()
        {
            bool isNeedSet;

            if (m_CloneParam != null && _group != null)
            {
                if (m_CloneParam.IsSameParam(_group.m_SweptAlgParam))
                {
                    isNeedSet = false;
                }
                else
                {
                    isNeedSet = true;
                }
            }
            else
            {
                isNeedSet = false;
            }
            return isNeedSet;
        }

        #region 扫频算法
        private void txtStartFreq_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
				// Enter runs the same validation as leaving the box.
				txtStartFreq_LostFocus(sender,e);
            }
        }

        private void txtStartFreq_LostFocus(object sender, RoutedEventArgs e)
        {
            string strStartFreq = txtStartFreq.Text;
            float value = 0;
            // Text that is not a number, or is zero or less, is rejected, and the box shows the
            // last accepted value again. For example, "-5" or "abc" reverts to the current
            // StartFreq.
            if (!float.TryParse(strStartFreq, out value) || value <= 0)
            {
                txtStartFreq.Text = _currentInfo.StartFreq.ToString();
                return;
            }
            _currentInfo.StartFreq = value;
        }

        private void EndFreqKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Null is passed as the arguments because the handler does not read them.
                this.EndFreqLostFocus(sender, null);
            }
        }
        private void EndFreqLostFocus(object sender, RoutedEventArgs e)
        {
            string strEndFreq = txtEndFreq.Text;
            float value = 0;
            // Empty text leaves the box empty and keeps the stored EndFreq.
            if (string.IsNullOrEmpty(strEndFreq))
            {
                return;
            }
            if (!float.TryParse(strEndFreq, out value) || value <= 0)
            {
                txtEndFreq.Text = _currentInfo.EndFreq.ToString();
                return;
            }
            _currentInfo.EndFreq = value;
        }

        private void txtCycleCount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtCycleCount_LostFocus(sender, e);
            }
        }
        private void txtCycleCount_LostFocus(object sender, RoutedEventArgs e)
        {
            string strCycleCount = txtCycleCount.Text;
            int value = 0;
            // The accepted cycle count is 1 to 10. For example, "0" reverts here and "12" reverts
            // in the next check, both showing the current CycCount.
            if (!int.TryParse(strCycleCount, out value) || value <= 0)
            {
                txtCycleCount.Text = _currentInfo.CycCount.ToString();
                return;
            }
            if (value > 10)
            {
                txtCycleCount.Text = _currentInfo.CycCount.ToString();
                return;
            }
            _currentInfo.CycCount = value;
        }

        #endregion

    }
}
