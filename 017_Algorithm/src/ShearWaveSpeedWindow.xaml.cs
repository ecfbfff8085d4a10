/*
 * Edits the settings of a shear-wave speed group: store type, time, trigger channel, level and
 * polarity, delay count, depth, and a table of rock layers by depth range. Init copies the group's
 * values into the controls and then attaches handlers, and each handler writes one edited value
 * straight back to the group. A signal-select panel takes the place of the left view's input list,
 * and choosing two signals links them as the group's sources. Every rock-table edit goes through
 * SetRockParam, which rebuilds the group's layer list, checks depth continuity and refreshes the
 * coefficient. Prev and next buttons page through the first algorithm's destination signals.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;


namespace Algorithm
{
    /// <summary>
    /// ShearWaveSpeedWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShearWaveSpeedWindow : Window, IMath, IDisposable
    {
        /// <summary>
        /// Position in lsDes of the destination signal being shown. ShowOutPut raises negative
        /// values to 0, and GetDesSignal returns null when the index is past the end.
        /// </summary>
        private int SignalIndex;
        private Signal CurDesSignal { get; set; }
        /// <summary>
        /// Decimal places used when rounding depth and end depth. It is 2 from the constructor, so
        /// 12.3456 is stored as 12.35.
        /// </summary>
        private int RoundCount;

        private ShearWaveSpeedGroup m_Group;
        private ILookupSignal ilookupSignal;
        private ShearWaveSignalSelect m_SignalSelect;
        private ObservableCollection<WpfShearWave> m_lstWpfShearWave;
        /// <summary>
        /// Passed to SignalHelper.GetInputSignals, and also decides whether DesGroupAutoCreateAlg
        /// does anything.
        /// </summary>
        private bool m_IsConsiderLink;

        /// <summary>
        /// InitMathLeftView needs the controls that InitializeComponent creates, so it must run
        /// after it. The drag handler attached here is detached in Dispose.
        /// </summary>
        public ShearWaveSpeedWindow()
        {
            InitializeComponent();
            InitMathLeftView();
            m_lstWpfShearWave = new ObservableCollection<WpfShearWave>();

            RoundCount = 2;

            this.MouseLeftButtonDown += new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
           
            // The grid is bound once to this collection. InitUI clears and refills the same
            // instance, so the binding never has to be reset.
            m_DataGrid.ItemsSource = m_lstWpfShearWave;
        }

        /// <summary>
        /// Puts the signal-select panel into row 1 of the left view's grid in place of the input
        /// check list, and hooks the paging buttons. These hooks live outside AddEvent and
        /// RemoveEvent, so they are attached once per window.
        /// </summary>
        private void InitMathLeftView()
        {
            m_SignalSelect = new ShearWaveSignalSelect();
            m_SignalSelect.SetValue(Grid.RowProperty, 1);
            mathLeftView.RootGrid.Children.Add(m_SignalSelect);
            m_SignalSelect.Margin = new Thickness(0, 15, 0, 0);
            mathLeftView.RootGrid.Children.Remove(mathLeftView.InputCheckList);
            mathLeftView.btnback.Click += new RoutedEventHandler(btnback_Click);
            mathLeftView.btnpre.Click += new RoutedEventHandler(btnpre_Click);
            mathLeftView.m_perbackgrid.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Handlers are detached before InitUI fills the controls, so loading values does not
        /// trigger setters that write them back to the group. They are reattached afterwards.
        /// Because RemoveEvent runs first, calling Init again does not subscribe twice. The as cast
        /// gives null if the group is not a ShearWaveSpeedGroup.
        /// </summary>
        public void Init(Group _Group, ILookupSignal ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            m_IsConsiderLink = isConsiderLink;
            m_Group = _Group as ShearWaveSpeedGroup;
            this.ilookupSignal = ilookupSignal;
            RemoveEvent();
            InitUI();
            ShowOutPut();
            AddEvent();
        }

        private void InitUI()
        {
            // The validator gets GetDesSignal as a delegate, so it sees whichever destination
            // signal SignalIndex currently selects.
            SignalValidation p = new SignalValidation(m_Group); 
            p.m_GetDesSignal = this.GetDesSignal;
            mathLeftView.SetSignalValidation(p);
            mathLeftView.SetGroup(m_Group);
            mathLeftView.txtUnit.ItemsSource = m_Group.m_CanSelUnits;
            // Input signals for the group, looked up starting at index 0 and honouring the link
            // flag.
            List<Signal> Signals = SignalHelper.GetInputSignals(m_Group, ilookupSignal, 0, m_IsConsiderLink);
            List<Signal> sourceSignals = m_Group.GetSourceSignals();
            List<int> tempInts = new List<int> { 52298, 52299 };
            m_SignalSelect.SetParam(Signals, sourceSignals, tempInts);
            cmbStoreType.SelectedIndex = m_Group.GetStoreType();
            tbTime.Text = m_Group.GetTime().ToString();
            nbTrigLevel.Value = m_Group.GetTrigLevel();
            rabNegativeTrig.IsChecked = m_Group.GetNegativeTrig();
            rabPositiveTrig.IsChecked = !m_Group.GetNegativeTrig();
            nbDelayCount.Value = m_Group.GetDelayCount();
            cmbTrigChannel.SelectedItem = m_Group.GetTrigSignal();
            tbDepth.Text = m_Group.GetDepth().ToString(); 
            // Rebuilds the grid rows, one WpfShearWave wrapper per stored RockPropertyParam and in
            // stored order.
            m_lstWpfShearWave.Clear();
            foreach (RockPropertyParam t in m_Group.GetRockProperty())
            {
                m_lstWpfShearWave.Add(new WpfShearWave(t));
            }
            // The sample frequency comes from the first input signal. With no inputs, the box
            // keeps its previous text.
            if (Signals.Count > 0)
            {
                tbSampleFreq.Text = Signals[0].GetSampleFreq().ToString();
            }
            // Only time-domain signals are offered as trigger channels. count advances only for
            // added items, so it matches the combo index. For example, if the inputs are
            // [spectrum, time A, time B] and B is the trigger, SelectedIndex becomes 1.
            cmbTrigChannel.Items.Clear();
            int count = 0;
            foreach (Signal tempSignal in Signals)
            {
                if (tempSignal.GetSignalType() != SIGNAL_TYPE.SIGNAL_TYPE_TIME)
                {
                    continue;
                }
                ComboBoxItem ComboBoxItem = new ComboBoxItem();
                ComboBoxItem.Content = tempSignal.GetName();
                ComboBoxItem.Tag = tempSignal;
                cmbTrigChannel.Items.Add(ComboBoxItem);
                if (tempSignal == m_Group.GetTrigSignal())
                {
                    cmbTrigChannel.SelectedIndex = count;
                    cmbTrigChannel.Text = tempSignal.GetName();
                    cmbTrigChannel.SelectedItem = ComboBoxItem;
                }
                count++;
            }
            // Pushes the freshly loaded rows back to the group and refreshes the coefficient and
            // error label.
            SetRockParam();
        }

        /// <summary>
        /// Returns the destination signal at SignalIndex from the group's first algorithm. It
        /// returns null when there is no algorithm or the index is past the end. As a side effect
        /// it caches that algorithm's destination list in lsDes, which showperback reads to enable
        /// the paging buttons.
        /// </summary>
        private Signal GetDesSignal()
        {
            Signal tempSignal = null;
            if (m_Group.Algorithms.Count > 0)
            {
                DHAlgorithm tempAlg = m_Group.Algorithms[0];
                if (tempAlg.DesSignals.Count > SignalIndex)
                {
                    tempSignal = tempAlg.DesSignals[SignalIndex];
                }
                lsDes = tempAlg.DesSignals;
            }
            return tempSignal;
        }

        /// <summary>
        /// Clamps the index, fetches the current destination, refreshes the left view and paging
        /// buttons, and shows the signal-type name only when a destination exists.
        /// </summary>
        private void ShowOutPut()
        {
            CurDesSignal = null;
            if (SignalIndex < 0)
            {
                SignalIndex = 0;
            }
            CurDesSignal = GetDesSignal();
            mathLeftView.Refresh();
            showperback();
            if ((CurDesSignal != null))
            {
                mathLeftView.m_signaltitle.Text = m_Group.m_AlgorithmQuery.GetSignalTypeName(CurDesSignal.GetSignalType());
            }
        }

        /// <summary>
        /// Paging is hidden when no algorithm has been seen (lsDes null) or there is at most one
        /// destination. Otherwise prev is disabled at index 0 and next at the last index. For
        /// example, with 3 destinations and SignalIndex 2, only prev is enabled.
        /// </summary>
        private void showperback()
        {
            if ((lsDes != null))
            {
                if ((lsDes.Count <= 1))
                {
                    mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
                    return;
                }
                mathLeftView.btnpre.IsEnabled = (true);
                mathLeftView.btnback.IsEnabled = (true);
                if ((SignalIndex >= (lsDes.Count - 1)))
                {
                    mathLeftView.btnback.IsEnabled = (false);
                }
                if (SignalIndex <= 0)
                {
                    mathLeftView.btnpre.IsEnabled = (false);
                }
                mathLeftView.m_perbackgrid.Visibility = Visibility.Visible;
            }
            else
            {
                mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Stays null until GetDesSignal finds at least one algorithm.
        /// </summary>
        private List<Signal> lsDes;

        /// <summary>
        /// Going below 0 is prevented by the disabled button and by the clamp in ShowOutPut.
        /// </summary>
        private void btnpre_Click(object sender, RoutedEventArgs e)
        {
            SignalIndex -= 1;
            ShowOutPut();
        }

        private void btnback_Click(object sender, RoutedEventArgs e)
        {
            SignalIndex += 1;
            ShowOutPut();
        }

        /// <summary>
        /// Both trigger radio buttons share one handler, which reads only the negative button's
        /// state.
        /// </summary>
        private void AddEvent()
        {
            cmbStoreType.SelectionChanged += new SelectionChangedEventHandler(cmbStoreType_SelectionChanged);
            tbTime.LostFocus += new RoutedEventHandler(tbTime_LostFocus);
            tbTime.KeyDown += new KeyEventHandler(tbTime_KeyDown);
            cmbTrigChannel.SelectionChanged += new SelectionChangedEventHandler(cmbTrigChannel_SelectionChanged);
            nbTrigLevel.ValueChanged += new RoutedEventHandler(nbTrigLevel_ValueChanged);
            rabNegativeTrig.Click += new RoutedEventHandler(rabNegativeTrig_Click);
            rabPositiveTrig.Click += new RoutedEventHandler(rabNegativeTrig_Click);
            nbDelayCount.ValueChanged += new RoutedEventHandler(nbDelayCount_ValueChanged);
            tbDepth.LostFocus += new RoutedEventHandler(tbDepth_LostFocus);
            tbDepth.KeyDown += new KeyEventHandler(tbDepth_KeyDown);
            btnAdd.Click += new RoutedEventHandler(btnAdd_Click);
            btnDel.Click += new RoutedEventHandler(btnDel_Click);
            m_SignalSelect.SelectionChanged += new Action<List<ShearWaveWpfSignal>>(m_SignalSelect_SelectionChanged);
        }
       
        /// <summary>
        /// Each new delegate compares equal to the one attached in AddEvent (same target and
        /// method), so it removes it. Removing a handler that is not attached does nothing, so this
        /// also works before the first AddEvent.
        /// </summary>
        private void RemoveEvent()
        {
            cmbStoreType.SelectionChanged -= new SelectionChangedEventHandler(cmbStoreType_SelectionChanged);
            tbTime.LostFocus -= new RoutedEventHandler(tbTime_LostFocus);
            tbTime.KeyDown -= new KeyEventHandler(tbTime_KeyDown);
            cmbTrigChannel.SelectionChanged -= new SelectionChangedEventHandler(cmbTrigChannel_SelectionChanged);
            nbTrigLevel.ValueChanged -= new RoutedEventHandler(nbTrigLevel_ValueChanged);
            rabNegativeTrig.Click -= new RoutedEventHandler(rabNegativeTrig_Click);
            rabPositiveTrig.Click -= new RoutedEventHandler(rabNegativeTrig_Click);
            nbDelayCount.ValueChanged -= new RoutedEventHandler(nbDelayCount_ValueChanged);
            tbDepth.LostFocus -= new RoutedEventHandler(tbDepth_LostFocus);
            tbDepth.KeyDown -= new KeyEventHandler(tbDepth_KeyDown);
            btnAdd.Click -= new RoutedEventHandler(btnAdd_Click);
            btnDel.Click -= new RoutedEventHandler(btnDel_Click);
            m_SignalSelect.SelectionChanged -= new Action<List<ShearWaveWpfSignal>>(m_SignalSelect_SelectionChanged);
        }

        #region 设置

        private void cmbStoreType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, and that is not stored.
            if (cmbStoreType.SelectedIndex != -1)
            {
                m_Group.SetStoreType(cmbStoreType.SelectedIndex);
            }
        }

        private void tbTime_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the text the same way as leaving the box does. The null event args are
            // never read there.
            if (e.Key != Key.Return) return;
            tbTime_LostFocus(sender, null);
        }

        private void tbTime_LostFocus(object sender, RoutedEventArgs e)
        {
            float time;
            // Text that does not parse is replaced by the group's current time, and nothing is
            // stored.
            if (!float.TryParse(tbTime.Text, out time))
            {
                tbTime.Text = m_Group.GetTime().ToString();
                return;
            }
            m_Group.SetTime(time);
        }

        /// <summary>
        /// Also called with null arguments after the sources are relinked, to push the current
        /// trigger channel to the group again.
        /// </summary>
        private void cmbTrigChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cmbTrigChannel.SelectedItem!=null)
            {
                m_Group.SetTrigSignal((cmbTrigChannel.SelectedItem as ComboBoxItem).Tag as Signal);
            }
        }

        private void nbTrigLevel_ValueChanged(object sender, RoutedEventArgs e)
        {
            float fltTrigLevel;
            // A value that fails validation is ignored. A level above 100 is pulled back to 100 in
            // the box, and the group gets nothing in this pass.
            if (Validation.GetHasError(nbTrigLevel))
            {
                return;
            }
            fltTrigLevel = (float)nbTrigLevel.Value;
            if (fltTrigLevel > 100)
            {
                nbTrigLevel.Value = 100;
                return;
            }
            m_Group.SetTrigLevel(fltTrigLevel);
        }

        /// <summary>
        /// Sets the box without its handler attached, so the value is not written back to the
        /// group.
        /// </summary>
        private void SetDelayCount(int delayCount)
        {
            nbDelayCount.ValueChanged -= new RoutedEventHandler(nbDelayCount_ValueChanged);
            nbDelayCount.Value = delayCount;
            nbDelayCount.ValueChanged += new RoutedEventHandler(nbDelayCount_ValueChanged);

        }
        /// <summary>
        /// Handles clicks on both radio buttons. The negative button's checked state alone decides
        /// the stored polarity.
        /// </summary>
        private void rabNegativeTrig_Click(object sender, RoutedEventArgs e)
        {
            if (rabNegativeTrig.IsChecked.Value)
            {
                m_Group.SetNegativeTrig(true);
            }
            else
            {
                m_Group.SetNegativeTrig(false);
            }
        }

        private void nbDelayCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            int nDelayCount;
            // Values that fail validation are ignored. Otherwise the value is truncated to int and
            // stored.
            if (Validation.GetHasError(nbDelayCount))
            {
                return;
            }
            nDelayCount = (int)nbDelayCount.Value;
            m_Group.SetDelayCount(nDelayCount);
        }

        private void tbDepth_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the depth exactly as leaving the box does.
            if (e.Key != Key.Return) return;
            tbDepth_LostFocus(sender, null);
        }

        private void tbDepth_LostFocus(object sender, RoutedEventArgs e)
        {
            float depth;
            // Text that does not parse, or a depth above 1000, restores the stored depth.
            // Otherwise the value is rounded, stored and shown back, so 250.456 displays as
            // 250.46. SetRockParam runs in both cases because its coverage check compares the last
            // layer against this depth.
            if (!float.TryParse(tbDepth.Text, out depth) || depth>1000)
            {
                tbDepth.Text = m_Group.GetDepth().ToString();
                SetRockParam();
                return;
            }
            depth = (float)Math.Round(depth, RoundCount);
            m_Group.SetDepth(depth);
            tbDepth.Text = depth.ToString();
            SetRockParam();
        }

        /// <summary>
        /// After the row at index n is removed, the row that moves into n starts where row n-1
        /// ends, keeping the layers contiguous. For example, [0-10],[10-20],[20-30] with the middle
        /// row deleted becomes [0-10],[10-30]. Deleting the first row leaves the new first row's
        /// start unchanged. The selection then moves to the last row.
        /// </summary>
        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            if (m_DataGrid.SelectedItem == null)
            {
                return;
            }
            WpfShearWave p = m_DataGrid.SelectedItem as WpfShearWave;
            int nIndex = m_lstWpfShearWave.IndexOf(p);
            m_lstWpfShearWave.Remove(p);
            if (nIndex >= 1 && nIndex < m_lstWpfShearWave.Count)
            {
                m_lstWpfShearWave[nIndex].StartDepth = (m_lstWpfShearWave[nIndex - 1].EndDepth);
            }
            if (m_lstWpfShearWave.Count > 0)
            {
                m_DataGrid.SelectedIndex = (m_lstWpfShearWave.Count - 1);
            }
            SetRockParam();
        }

        /// <summary>
        /// A new layer starts at the last row's end depth, or 0 when the table is empty. Its end
        /// depth keeps the default that RockPropertyParam gives it.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            float startDepth;
            if (m_lstWpfShearWave.Count > 0)
            {
                startDepth = m_lstWpfShearWave[m_lstWpfShearWave.Count - 1].EndDepth;
            }
            else
            {
                startDepth = 0;
            }
            RockPropertyParam tempRockParam = new RockPropertyParam();
            tempRockParam.m_nStartDepth = startDepth;

            WpfShearWave tempWpfShearWave = new WpfShearWave(tempRockParam);
            m_lstWpfShearWave.Add(tempWpfShearWave);
            SetRockParam();
        }

        /// <summary>
        /// Enter commits the end depth just as leaving the cell does.
        /// </summary>
        private void EndDepth_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                EndDepth_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Applies an edited end depth to the row bound to the text box. Text that does not parse,
        /// or a value above 1000, changes nothing but rerun SetRockParam. A valid value is rounded
        /// to RoundCount places and also becomes the next row's start. For example, entering 15.678
        /// on row 0 of [0-10],[10-20] gives [0-15.68],[15.68-20].
        /// </summary>
        private void EndDepth_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if ((tb == null))
            {
                return;
            }
            WpfShearWave p = tb.DataContext as WpfShearWave;
            if ((p == null))
            {
                return;
            }
            float endDepth;
            if (!float.TryParse(tb.Text, out endDepth))
            {
                SetRockParam();
                return;
            }
            if (endDepth > 1000)
            {
                SetRockParam();
                return;
            }
            endDepth = (float)Math.Round(endDepth, RoundCount);
            p.ChangeEndDepth(endDepth);
            int nIndex = m_lstWpfShearWave.IndexOf(p);
            if (m_lstWpfShearWave.Count - 1 > nIndex)
            {
                m_lstWpfShearWave[nIndex + 1].ChangeStartDepth(endDepth);
            }
            SetRockParam();

        }

        /// <summary>
        /// Walks the rows in order and flags an error when a row starts before the previous row's
        /// end (the first row is compared with 0) or starts after its own end. For example,
        /// [0-10],[8-20] is flagged at the second row. A last row ending above the group depth is
        /// flagged too. The label shows only the last message set, so the coverage message wins.
        /// The list is stored even when errors are shown, and the group's coefficient is then read
        /// back for display.
        /// </summary>
        private void SetRockParam()
        {
            lbErrorInfo.Visibility = Visibility.Collapsed;
            float fltStartDepth = 0;
            List<RockPropertyParam> lstRockParam = new List<RockPropertyParam>();
            foreach (WpfShearWave tempWpfShearWave in m_lstWpfShearWave)
            {
                if (tempWpfShearWave.StartDepth < fltStartDepth || tempWpfShearWave.StartDepth > tempWpfShearWave.EndDepth)
                {
                    lbErrorInfo.Text = (ObdeVio.MultiLanguage.GetText(52301));
                    lbErrorInfo.Visibility = Visibility.Visible;
                }
                lstRockParam.Add(tempWpfShearWave.m_RockPropertyParam);
                fltStartDepth = tempWpfShearWave.EndDepth;
            }
            if (m_lstWpfShearWave.Count > 0 && m_lstWpfShearWave[m_lstWpfShearWave.Count - 1].EndDepth < m_Group.GetDepth())
            {
                lbErrorInfo.Text = (ObdeVio.MultiLanguage.GetText(52300));
                lbErrorInfo.Visibility = Visibility.Visible;
            }
            m_Group.SetRockProperty(lstRockParam);
            tbCoief.Text = m_Group.GetCoief().ToString();
        }

        #endregion

        /// <summary>
        /// Hides the type text block, shows its sibling combo and opens it. This relies on the cell
        /// panel holding the text block at child 0 and the combo at child 1.
        /// </summary>
        private void Type_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShowTextBlock(sender, false);
            FrameworkElement sp = sender as FrameworkElement;
            ComboBox box = ((sp.Parent as Panel).Children[1]) as ComboBox;
            box.IsDropDownOpen = true; 
        }

        private void ShowTextBlock(object sender,bool isShow)
        {
            FrameworkElement sp = sender as FrameworkElement;
            var tempPanel = sp.Parent as Panel;
            if (isShow)
            {
                tempPanel.Children[0].Visibility = Visibility.Visible;
                tempPanel.Children[1].Visibility = Visibility.Collapsed;
            }
            else
            {
                tempPanel.Children[0].Visibility = Visibility.Collapsed;
                tempPanel.Children[1].Visibility = Visibility.Visible;
            }
        }

        private void Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox box = sender as ComboBox;
            WpfShearWave p = box.DataContext as WpfShearWave;
            // The selected item's text is parsed as the integer layer type. The cell then returns
            // to its text block, and the layers are pushed to the group again.
            p.ChangeType(int.Parse(box.SelectedItem.ToString()));
            ShowTextBlock(sender,true);
            SetRockParam(); 
        }

        /// <summary>
        /// The selection handler is attached only while the drop-down is open, so only choices made
        /// in the open list change the row's type.
        /// </summary>
        private void Type_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox box = sender as ComboBox;
            box.SelectionChanged += new SelectionChangedEventHandler(Type_SelectionChanged);
        }

        /// <summary>
        /// Detaches the selection handler and restores the text block even when nothing was chosen.
        /// </summary>
        private void Type_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox box = sender as ComboBox;
            box.SelectionChanged -= new SelectionChangedEventHandler(Type_SelectionChanged);
            ShowTextBlock(sender, true);
        }

        /// <summary>
        /// Acts only when exactly two signals are selected. It links them as the group's sources,
        /// pushes the trigger channel again, refreshes the output view, updates the group, and then
        /// creates destination algorithms if linking is considered.
        /// </summary>
        private void m_SignalSelect_SelectionChanged(List<ShearWaveWpfSignal> lstSelect)
        {
            if ((lstSelect == null) || lstSelect.Count != 2)
            {
                return;
            }

            List<Signal> tempSignals = new List<Signal>();
            foreach (ShearWaveWpfSignal tempWpfSignal in lstSelect)
            {
                tempSignals.Add(tempWpfSignal.SelectSignal);
            }
            m_Group.LinkSourceSignal(tempSignals);
            cmbTrigChannel_SelectionChanged(null, null);
            ShowOutPut();
            m_Group.UpdateGroup();
            DesGroupAutoCreateAlg();
        }

        private void btnClose(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void FallWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Dragging starts only when the press is in the top 20 pixels of the window.
            Rect notDragRect = new Rect(0.0, 0.0, this.Width, 20);
            if (notDragRect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Detaches the drag handler and the control handlers from AddEvent, then disposes the left
        /// view.
        /// </summary>
        public void Dispose()
        {
            this.MouseLeftButtonDown -= new MouseButtonEventHandler(FallWindow_MouseLeftButtonDown);
            RemoveEvent();
            mathLeftView.Dispose();
        }
        private void DesGroupAutoCreateAlg()
        {
            if (this.m_IsConsiderLink && (m_Group != null))
            {
                m_Group.DesGroupAutoCreateAlg();
            }
        }

        public void SetInputSignal(Signal sourceSignal)
        {

        }

        public void SetGroupParam()
        {

        }

        /// <summary>
        /// Always reports that this window needs settings.
        /// </summary>
        public bool IsNeedSet()
        {
            return true;
        }
    }
}
