/*
 * Edits one SRSGroup's settings in a dialog: a left signal list whose checkboxes add or remove an
 * algorithm per source signal, numeric boxes and combos whose changes are written straight into
 * the group, and a preview of the resulting output signal. Init must run after construction; it
 * snapshots the parameters, fills the signal list and trigger channel combo, loads the controls
 * from the group, and only then wires the change handlers. Most edits end in ShowOutPut, which
 * picks the destination signal at SignalIndex for the selected source, previews it and titles it
 * by its type. SignalIndex and CurDesSignal are shared by the navigation buttons, GetDesSignal and
 * the colour handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using FlowDesigner;
using Algorithm.Srs;
using System.Collections.ObjectModel;
using ObdeVio;
using PreviewControl;

namespace Algorithm
{
    /// <summary>
    /// SRSWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SRSWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Position among the destination signals of the selected source; the navigation buttons
        /// move it freely and GetDesSignal and ShowOutPut clamp it back into range.
        /// </summary>
        private int SignalIndex = 0;
        /// <summary>
        /// Destinations of the selected source as last read by GetDesSignal; showperback uses its
        /// count to decide whether the previous and next buttons appear.
        /// </summary>
        private List<Signal> lsDes;
        /// <summary>
        /// Setting this moves the EventBaseChanged subscription from the old destination signal to
        /// the new one, so only the current destination updates the colour block, and assigning
        /// null simply detaches.
        /// </summary>
        private Signal CurDesSignal
        {
            set
            {
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
                }
                m_CurDesSignal = value;
                if (m_CurDesSignal != null)
                {
                    m_CurDesSignal.EventBaseChanged += EventSignalInfoChangeByOtherPath;
                }
            }
            get
            {
                return m_CurDesSignal;
            }
        }

        SRSGroup m_SrsGroup = null;
        /// <summary>
        /// Snapshot of the group's parameters taken in Init before any edit, compared against the
        /// live parameters by IsNeedSet.
        /// </summary>
        SRSParam m_CloneParam;

        ILookupSignal m_ilookupSignal;

        ObservableCollection<WpfSignal> m_WpfSignals;
        Signal m_CurDesSignal;
        /// <summary>
        /// When false, DesGroupAutoCreateAlg returns at once, so dependent groups are not asked to
        /// build their algorithms.
        /// </summary>
        bool m_IsConsiderLink = false;

        public SRSWindow()
        {
            InitializeComponent();

            this.MouseLeftButtonDown += FallWindow_MouseLeftButtonDown;

            m_WpfSignals = new ObservableCollection<WpfSignal>();
            // The combo is bound to the observable collection, so InitTrigChannels can clear and
            // refill it without resetting ItemsSource.
            this.comBoTrigChannel.ItemsSource = this.m_WpfSignals;

            mathLeftView.txtBlockUnit.Visibility = Visibility.Collapsed;
        }


        public void Dispose()
        {
            // The current destination is detached through the field rather than the property,
            // leaving m_CurDesSignal unchanged.
            mathLeftView.Dispose();

            if (m_CurDesSignal != null)
            {
                m_CurDesSignal.EventBaseChanged -= EventSignalInfoChangeByOtherPath;
            }
            DeleteEvents();

            this.MouseLeftButtonDown -= this.FallWindow_MouseLeftButtonDown;

            dhPreview.Dispose();
        }

        /// <summary>
        /// The group argument is cast with as, so anything other than an SRSGroup leaves m_SrsGroup
        /// null and the Clone call below throws.
        /// </summary>
        public void Init(Group _SRSGroup, ILookupSignal _ilookupSignal,
                                            IProject iProject, bool isConsiderLink)
        {
            m_SrsGroup = _SRSGroup as SRSGroup;

            m_ilookupSignal = _ilookupSignal;
            m_IsConsiderLink = isConsiderLink;
            // Taken first, so it reflects the parameters as they were when the dialog opened.
            m_CloneParam = m_SrsGroup.m_AlgParam.Clone();

            // Handlers are removed before InitLoad fills the controls, so loading the group's own
            // values does not write them back or start recalculation.
            DeleteEvents();

            InitChat();

            // Must precede ValidBinding, which reads a signal from the left view, and InitLoad,
            // which searches m_WpfSignals for the trigger signal.
            InitSignals();

            ValidBinding();

            InitLoad();

            // Wired only after the controls hold the group's values, so later changes come from
            // the user.
            AddEvents();

            ShowOutPut();

            this.Closed += SRSWindow_Closed;
        }

        private void SRSWindow_Closed(object sender, EventArgs e)
        {
            DeleteEvents();
        }

        private void InitChat()
        {
            dhPreview.SetGroup(m_SrsGroup);
        }

        private void InitLoad()
        {
            // Fills every control from the group; runs while the handlers are detached.
            ckPSR.IsChecked = m_SrsGroup.IsPSR();

            if (m_SrsGroup.IsBlowUpSelect() == 1)
            {
                RadioBlowUp.IsChecked = true;
            }
            else
            {
                RadioDampRatio.IsChecked = true;
            }

            ckRSR.IsChecked = m_SrsGroup.IsRSR();
            ckSRS.IsChecked = m_SrsGroup.IsSRS();
            ckNSR.IsChecked = m_SrsGroup.IsNSR();
            ckMSR.IsChecked = m_SrsGroup.IsMSR();

            this.nbLowBoundary.Value = m_SrsGroup.GetLowBoundary();
            this.nbHighBoundary.Value = m_SrsGroup.GetHighBoundary();

            this.cmbCalType.SelectedIndex = m_SrsGroup.GetCalType();

            this.nbDampRatio.Value = m_SrsGroup.GetDampRatio();
            this.nbBlowUp.Value = m_SrsGroup.GetBlowUp();

            this.nbTrigLevel.Value = m_SrsGroup.GetTrigLevel();
            this.nbDelayCount.Value = m_SrsGroup.GetDelayCount();

            Signal _trigsignal = m_SrsGroup.GetTrigSignal();

            // Stays 0 when the trigger signal is not in the list, so the leading entry, built from
            // null, is selected.
            int _selectindex = 0;
            for (int i = 0; i < m_WpfSignals.Count; i++)
            {
                Signal temp = m_WpfSignals[i].m_Signal;
                if (temp != _trigsignal)
                {
                    continue;
                }
                _selectindex = i;

                break;
            }


            this.comBoTrigChannel.SelectedIndex = _selectindex;

            SetOctaveSelectedIndex();
        }

        /// <summary>
        /// Maps the stored octave divisor to a combo index: 1→0, 3→1, 6→2, 9→3, 12→4, 24→5; any
        /// other value falls back to index 0. ComboOctave_SelectionChanged applies the reverse
        /// mapping.
        /// </summary>
        private void SetOctaveSelectedIndex()
        {
            if (m_SrsGroup.GetOctave() == 1)   //1/1
            {
                this.ComboOctave.SelectedIndex = 0;
                return;
            }
            else if (m_SrsGroup.GetOctave() == 3)   //1/3
            {
                this.ComboOctave.SelectedIndex = 1;
                return;
            }
            else if (m_SrsGroup.GetOctave() == 6)   //1/6
            {
                this.ComboOctave.SelectedIndex = 2;
                return;
            }
            else if (m_SrsGroup.GetOctave() == 9)   //1/9
            {
                this.ComboOctave.SelectedIndex = 3;
                return;
            }
            else if (m_SrsGroup.GetOctave() == 12)   //1/12
            {
                this.ComboOctave.SelectedIndex = 4;
                return;
            }
            else if (m_SrsGroup.GetOctave() == 24)   //1/24
            {
                this.ComboOctave.SelectedIndex = 5;
                return;
            }
            else
            {
                this.ComboOctave.SelectedIndex = 0;
                return;
            }
        }

        /// <summary>
        /// Registers the four parameter boxes with SrsBinding under their parameter names. When the
        /// left view has a signal, its sample and analysis frequencies are passed on as well; with
        /// no signal those frequencies are not set here.
        /// </summary>
        private void ValidBinding()
        {
            SrsBinding.SetBinding("LowBoundary", this.nbLowBoundary);
            SrsBinding.SetBinding("HighBoundary", this.nbHighBoundary);
            SrsBinding.SetBinding("DampRatio", this.nbDampRatio);
            SrsBinding.SetBinding("BlowUp", this.nbBlowUp);

            Signal _signal = mathLeftView.GetOneSignal();
            if (_signal != null)
            {
                float m_SampleFreq = _signal.GetSampleFreq();
                float m_AnalysisFreq = _signal.GetAnalysisFreq();

                SrsBinding.SetSignalSamAndAnaFreq(m_SampleFreq, m_AnalysisFreq);
            }
        }

        private void InitSignals()
        {
            // The validator gets GetDesSignal as a delegate, so it reads the destination chosen by
            // the current SignalIndex at the moment it runs.
            SignalValidation sv = new SignalValidation(m_SrsGroup);
            sv.m_GetDesSignal = this.GetDesSignal;

            this.mathLeftView.InitSignals(m_SrsGroup, m_ilookupSignal, sv, m_IsConsiderLink, ItemTypeEnum.CheckBox, true);

            this.mathLeftView.SignalChecked += Signal_Checked;
            this.mathLeftView.SignalUnchecked += Signal_UnChecked;

            this.mathLeftView.SignalClick += ListBoxItem_Click;

            // Trigger channel candidates come from the group's input signal IDs at index 0.
            List<int> lSourceid = m_SrsGroup.GetInputSignalID(0);
            List<Signal> lsignal = new List<Signal>();
            m_ilookupSignal.FindSignal(lSourceid, ref lsignal, true, false);
            InitTrigChannels(lsignal);
        }

        /// <summary>
        /// Rebuilds the trigger choices with a leading entry wrapping null ahead of one entry per
        /// signal, so index 0 is the choice with no trigger signal.
        /// </summary>
        private void InitTrigChannels(List<Signal> lstSignal)
        {
            m_WpfSignals.Clear();

            WpfSignal ws = new WpfSignal(null);
            m_WpfSignals.Add(ws);

            foreach (Signal item in lstSignal)
            {
                ws = new WpfSignal(item);
                m_WpfSignals.Add(ws);
            }

        }

        /// <summary>
        /// Removes the handlers that InitLoad would otherwise fire; Init calls it before loading
        /// and the Closed event calls it again.
        /// </summary>
        private void DeleteEvents()
        {
            this.comBoTrigChannel.SelectionChanged -= comBoTrigChannel_SelectionChanged;
            ckSRS.Click -= ckChangeInfor_Click;
            nbBlowUp.ValueChanged -= this.SrsParam_ValueChanged;
            ckPSR.Click -= ckChangeInfor_Click;
            nbLowBoundary.ValueChanged -= this.SrsParam_ValueChanged;
            ckMSR.Click -= ckChangeInfor_Click;
            RadioBlowUp.Click -= RadioDampRatio_Click;
            RadioDampRatio.Click -= RadioDampRatio_Click;
            nbHighBoundary.ValueChanged -= this.SrsParam_ValueChanged;
            nbDampRatio.ValueChanged -= this.SrsParam_ValueChanged;
            ckNSR.Click -= ckChangeInfor_Click;
            cmbCalType.SelectionChanged -= cmbCalType_SelectionChanged;
            this.ComboOctave.SelectionChanged -= this.ComboOctave_SelectionChanged;
            ckRSR.Click -= ckChangeInfor_Click;
        }

        private void AddEvents()
        {
            mathLeftView.btnpre.Click += btnpre_Click;
            mathLeftView.btnback.Click += btnback_Click;
            nbTrigLevel.ValueChanged += this.nbTrigLevel_ValueChanged;
            nbDelayCount.ValueChanged += this.nbDelayCount_ValueChanged;
            this.comBoTrigChannel.SelectionChanged += this.comBoTrigChannel_SelectionChanged;
            ckSRS.Click += ckChangeInfor_Click;
            nbBlowUp.ValueChanged += this.SrsParam_ValueChanged;
            ckPSR.Click += ckChangeInfor_Click;
            nbLowBoundary.ValueChanged += this.SrsParam_ValueChanged;
            nbHighBoundary.ValueChanged += this.SrsParam_ValueChanged;
            ckMSR.Click += ckChangeInfor_Click;
            RadioBlowUp.Click += RadioDampRatio_Click;
            RadioDampRatio.Click += RadioDampRatio_Click;
            ckNSR.Click += ckChangeInfor_Click;
            nbDampRatio.ValueChanged += this.SrsParam_ValueChanged;
            cmbCalType.SelectionChanged += this.cmbCalType_SelectionChanged;
            ckRSR.Click += ckChangeInfor_Click;
            this.ComboOctave.SelectionChanged += this.ComboOctave_SelectionChanged;
        }

        private void cmbCalType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 while nothing is selected, which is not a valid calculation
            // type.
            if (cmbCalType.SelectedIndex == -1)
            {
                return;
            }
            // The index is stored as the calculation type, so the combo's item order must match
            // the group's type numbering.
            m_SrsGroup.SetCalType(cmbCalType.SelectedIndex);
        }

        private void nbDelayCount_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetHasError(nbDelayCount))
            {
                return;
            }
            // Rejects values above the group's analysis block size by restoring the stored count;
            // e.g. with a block size of 1024, typing 2000 puts the old value back and leaves the
            // group unchanged.
            int delayCount = (int)nbDelayCount.Value;

            if (delayCount > m_SrsGroup.GetAnalysisBlockSize())
            {
                SetDelayCount(m_SrsGroup.GetDelayCount());
                return;
            }
            m_SrsGroup.SetDelayCount(delayCount);
        }

        /// <summary>
        /// Writes the box without its handler attached, so restoring a value does not re-enter
        /// nbDelayCount_ValueChanged.
        /// </summary>
        private void SetDelayCount(int delayCount)
        {
            nbDelayCount.ValueChanged -= this.nbDelayCount_ValueChanged;
            nbDelayCount.Value = delayCount;
            nbDelayCount.ValueChanged += this.nbDelayCount_ValueChanged;
        }

        private void nbTrigLevel_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (Validation.GetHasError(nbTrigLevel))
            {
                return;
            }
            float trigLevel =(float)nbTrigLevel.Value;
            // Only the upper limit is checked here: 100 is accepted, 100.5 restores the stored
            // level.
            if (trigLevel > 100)
            {
                SetTrigLevel(m_SrsGroup.GetTrigLevel());
                return;
            }

            m_SrsGroup.SetTrigLevel(trigLevel);
        }

        /// <summary>
        /// Same detach, set, reattach pattern as SetDelayCount, to avoid re-entering the handler.
        /// </summary>
        private void SetTrigLevel(float trigLevel)
        {
            nbTrigLevel.ValueChanged -= this.nbTrigLevel_ValueChanged;
            nbTrigLevel.Value = trigLevel;
            nbTrigLevel.ValueChanged += this.nbTrigLevel_ValueChanged;
        }

        private void comBoTrigChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            WpfSignal temp = this.comBoTrigChannel.SelectedItem as WpfSignal;

            // The leading entry is non-null but wraps null, so choosing it passes a null trigger
            // signal to the group.
            if (temp != null)
            {
                m_SrsGroup.SetTrigSignal(temp.m_Signal);
                DesGroupAutoCreateAlg();
            }
        }

        private void RadioDampRatio_Click(object sender, RoutedEventArgs e)
        {
            // Both radio buttons share this handler; 1 marks blow-up as the active input and 0
            // marks damp ratio, matching the IsBlowUpSelect check in InitLoad.
            RadioButton radioButton = e.OriginalSource as RadioButton;
            if (radioButton == RadioBlowUp)
            {
                m_SrsGroup.SetBlowUpSelect(1);
            }
            else
            {
                m_SrsGroup.SetBlowUpSelect(0);
            }
        }

        /// <summary>
        /// Both boundaries must be free of validation errors, then only the box for the active
        /// radio choice is checked; errors in the inactive box are ignored.
        /// </summary>
        private bool isParamRight()
        {
            if (!IsRight(nbLowBoundary))
            {
                return false;
            }

            if (!IsRight(nbHighBoundary))
            {
                return false;
            }

            if (RadioDampRatio.IsChecked.Value)
            {
                if (IsRight(nbDampRatio))
                {
                    return true;
                }
            }
            else if (IsRight(nbBlowUp))
            {
                return true;
            }

            return false;
        }

        private bool IsRight(TextBox txtBox)
        {
            return Validation.GetErrors(txtBox).Count == 0;
        }

        private void Signal_Checked(object sender, RoutedEventArgs e)
        {
            var chk = (e.Source as CheckBox);
            var signal = chk.Tag as Signal;

            // With invalid parameters a message is shown and the checkbox is reverted, so no
            // algorithm is created for the signal.
            if (!isParamRight())
            {
                FenbeVel.WpfUtil.WinMsgBox(252, default(FenbeVel.DHMsgBoxIcon));
                chk.IsChecked = false;
                return;
            }

            var srsAlgorithm = m_SrsGroup.CreateSrsAlgorithm();
            if (srsAlgorithm != null)
            {
                srsAlgorithm.LinkSignal(new Signal[] { signal });
            }

            // The group is updated before ShowOutPut so the preview sees the new algorithm's
            // output.
            UpdateGroup();
            ShowOutPut();

            DesGroupAutoCreateAlg();
        }

        private void Signal_UnChecked(object sender, RoutedEventArgs e)
        {
            var signal = (e.Source as CheckBox).Tag as Signal;
            // Removes the algorithm fed by this signal, then refreshes in the same order as
            // Signal_Checked.
            m_SrsGroup.DelAlgBySignal(signal);

            UpdateGroup();
            ShowOutPut();
            DesGroupAutoCreateAlg();
        }

        private void UpdateGroup()
        {
            if (m_SrsGroup != null)
            {
                m_SrsGroup.UpdateGroup();
            }
        }

        private void ListBoxItem_Click(object sender, RoutedEventArgs e)
        {
            ShowOutPut();
        }

        private void btnpre_Click(object sender, RoutedEventArgs e)
        {
            // May go below zero; ShowOutPut resets it to 0 before use.
            SignalIndex--;

            ShowOutPut();
        }

        private void btnback_Click(object sender, RoutedEventArgs e)
        {
            // May exceed the last index; GetDesSignal clamps it to the destination count.
            SignalIndex++;
            ShowOutPut();
        }

        /// <summary>
        /// Reads the source selected in the left view, finds the algorithm fed by it and returns
        /// the destination at SignalIndex, clamping the index first; e.g. with 3 destinations and
        /// SignalIndex 5 the index becomes 2. With no selection, algorithm or destinations, the
        /// result is null.
        /// </summary>
        private Signal GetDesSignal()
        {
            Signal currentselectsignal;
            DHAlgorithm m_alg = null;

            currentselectsignal = mathLeftView.GetListBoxCurrentSelectSignal();

            // Stored for showperback even when no source is selected.
            lsDes = m_SrsGroup.GetDesSignalBySource(currentselectsignal);

            if (currentselectsignal != null)
            {
                m_alg = m_SrsGroup.FindAlgBaseSourceSignal(currentselectsignal);
            }

            if (m_alg != null && m_alg.DesSignals != null && m_alg.DesSignals.Count > 0)
            {
                int i = m_alg.DesSignals.Count;
                if (SignalIndex >= i)
                {
                    SignalIndex = i - 1;
                }
                if (SignalIndex < 0)
                {
                    SignalIndex = 0;
                }
                CurDesSignal = m_alg.DesSignals[SignalIndex];
            }
            else
            {
                CurDesSignal = null;
            }

            return CurDesSignal;
        }

        #region  Color

        /// <summary>
        /// Raised only by the destination held in CurDesSignal; copies that signal's colour onto
        /// the left view's colour block.
        /// </summary>
        private void EventSignalInfoChangeByOtherPath(object sender, SignalEventArgs e)
        {
            int color = e.datachangesignal.GetColor();
            this.mathLeftView.ColorBlock.Background = FenbeVel.ElriTix.GetColorBrush(color);
        }

        #endregion Color

        #region 模态显示itempath

        /// <summary>
        /// Shows the navigation grid only when there is more than one destination, disabling
        /// previous at index 0 and next at the last index; e.g. 3 destinations at index 2 enable
        /// previous and disable next.
        /// </summary>
        private void showperback()
        {
            if (lsDes != null && lsDes.Count > 1)
            {
                mathLeftView.m_perbackgrid.Visibility = Visibility.Visible;
                if (SignalIndex <= 0)
                {
                    mathLeftView.btnpre.IsEnabled = false;
                }
                else
                {
                    mathLeftView.btnpre.IsEnabled = true;
                }

                if (SignalIndex >= lsDes.Count - 1)
                {
                    mathLeftView.btnback.IsEnabled = false;
                }
                else
                {
                    mathLeftView.btnback.IsEnabled = true;
                }
            }
            else
            {
                mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
            }
        }

        #endregion 模态显示itempath

        private void SrsParam_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (m_SrsGroup == null)
            {
                return;
            }

            // Uses the TextBox view for validation and the NumericBox view for the value.
            TextBox txtBox = sender as TextBox;
            if (Validation.GetErrors(txtBox).Count > 0)
            {
                return;
            }
            float val = (float)(sender as FenbeVel.NumericBox).Value;
            // The parameter is derived from the control name without "nb", e.g. nbLowBoundary
            // gives CgSrsParam.LowBoundary, so renaming a box breaks this mapping.
            CgSrsParam param = ExtFun.ToEnum<CgSrsParam>(txtBox.Name.Replace("nb", ""));

            m_SrsGroup.SetSrsParam(param, val);

            InitDampAndBlowUp(param, val);
            ShowOutPut();
        }

        /// <summary>
        /// Keeps damp ratio and blow-up reciprocal through value = 1 / (2 * other); e.g. a damp
        /// ratio of 0.05 sets blow-up to 10. Both handlers are detached while writing, otherwise
        /// each box would update the other in a loop. An input of 0 gives a float division by zero,
        /// which yields infinity before conversion.
        /// </summary>
        private void InitDampAndBlowUp(CgSrsParam param, float val)
        {
            nbDampRatio.ValueChanged -= this.SrsParam_ValueChanged;
            nbBlowUp.ValueChanged -= this.SrsParam_ValueChanged;

            if (param == CgSrsParam.DampRatio)
            {
                nbBlowUp.Value = ExtFun.ToDouble(1 / (2 * val));
            }
            else if (param == CgSrsParam.BlowUp)
            {
                nbDampRatio.Value = ExtFun.ToDouble(1 / (2 * val));
            }

            nbDampRatio.ValueChanged += this.SrsParam_ValueChanged;
            nbBlowUp.ValueChanged += this.SrsParam_ValueChanged;
        }

        /// <summary>
        /// The index is mapped back to the octave divisor; any index beyond 5, including -1 for no
        /// selection, stores 1.
        /// </summary>
        private void ComboOctave_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            float octave = 0f;
            switch (this.ComboOctave.SelectedIndex)
            {
                case 0:
                    octave = 1f;
                    break;

                case 1:  //1/3
                    octave = 3;
                    break;

                case 2:  //1/6
                    octave = 6;
                    break;

                case 3:  //1/9
                    octave = 9;
                    break;

                case 4:  //1/12
                    octave = 12;
                    break;

                case 5:  //1/24
                    octave = 24;
                    break;

                default:
                    octave = 1;
                    break;
            }
            if (m_SrsGroup == null)
            {
                return;
            }

            m_SrsGroup.SetSrsParam(CgSrsParam.Octave, octave);
            ShowOutPut();
        }

        private void uiWindowType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_SrsGroup == null)
            {
                return;
            }
            // The index is cast directly to WIN_TYPE, so the combo's item order must follow the
            // enum.
            WIN_TYPE type = (WIN_TYPE)((e.Source as ComboBox).SelectedIndex);
            m_SrsGroup.SetWindowType(type);
        }

        private void ckChangeInfor_Click(object sender, RoutedEventArgs e)
        {
            // Derives the output type from the checkbox name with its two-character prefix
            // removed, e.g. ckPSR gives PSR, then maps it to a signal type code; the same codes
            // are matched in ShowOutPut to pick the output title.
            SRSSignalType ptstype = SRSSignalType.PSR;
            int type = 0;

            if (sender is CheckBox)
            {
                CheckBox ck = sender as CheckBox;
                string str = ck.Name.Substring(2, ck.Name.Length - 2);
                ptstype = ExtFun.ToEnum<SRSSignalType>(str);
                switch (ptstype)
                {
                    case SRSSignalType.PSR:
                        type = 46;
                        break;

                    case SRSSignalType.RSR:
                        type = 49;
                        break;

                    case SRSSignalType.NSR:
                        type = 47;
                        break;

                    case SRSSignalType.MSR:
                        type = 48;
                        break;

                    case SRSSignalType.SRS:
                        type = 45;
                        break;

                    default:
                        type = 0;
                        break;
                }

                // Adds or removes that output type on the group according to the new check state.
                m_SrsGroup.SetInfor(ck.IsChecked.Value, type);

                ShowOutPut();
                UpdateGroup();

                DesGroupAutoCreateAlg();
            }
        }

        private void FallWindow_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Dragging starts only from the top 20-pixel strip across the window width.
            Rect rect = new Rect(0, 0, this.Width, 20);

            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Recomputes the displayed output from scratch: clears the current destination (dropping
        /// its colour subscription), clamps a negative SignalIndex to 0, resolves the destination,
        /// refreshes the left view and preview, updates navigation, and sets the title from the
        /// destination's type code. With no destination the title is emptied and navigation hidden.
        /// </summary>
        private void ShowOutPut()
        {
            mathLeftView.m_perbackgrid.Visibility = Visibility.Hidden;
            CurDesSignal = null;

            if (SignalIndex < 0)
            {
                SignalIndex = 0;
            }
            GetDesSignal();

            mathLeftView.Refresh();
            dhPreview.SetSignal(this.CurDesSignal);
            showperback();

            if (CurDesSignal == null)
            {
                this.mathLeftView.m_signaltitle.Text = "";
                mathLeftView.m_perbackgrid.Visibility = Visibility.Collapsed;
                return;
            }

            string output = string.Empty;

            switch (CurDesSignal.GetSignalType())
            {
                case 46:
                    output = MultiLanguage.GetText(5413);
                    break;

                case 49:
                    output = MultiLanguage.GetText(5411);
                    break;

                case 47:
                    output = MultiLanguage.GetText(5414);
                    break;

                case 48:
                    output = MultiLanguage.GetText(5410);
                    break;

                case 45:
                    output = MultiLanguage.GetText(5412);
                    break;

                default:
                    output = "";
                    break;
            }

            mathLeftView.m_signaltitle.Text = output;
        }

        /// <summary>
        /// Asks the group to build algorithms in dependent groups, only when linking was requested
        /// in Init and a group is present.
        /// </summary>
        void DesGroupAutoCreateAlg()
        {
            if (!m_IsConsiderLink)
            {
                return;
            }
            if (m_SrsGroup == null)
            {
                return;
            }
            m_SrsGroup.DesGroupAutoCreateAlg();
        }

        public void SetInputSignal(Signal sourceSignal)
        {
            mathLeftView.SetInputSignal(sourceSignal);
        }

        /// <summary>
        /// Stores a Clone of this group's current parameters in the static field shared through
        /// SRSGroup.
        /// </summary>
        public void SetGroupParam()
        {
            SRSGroup.m_StaticParam = m_SrsGroup.m_AlgParam.Clone();
        }

        /// <summary>
        /// True only when the group and snapshot both exist and IsSameParam reports a difference
        /// from the parameters captured at Init; with either missing it returns false.
        /// </summary>
        public bool IsNeedSet()
        {
            bool isNeedReset = false;

            if (m_SrsGroup == null)
            {
                return isNeedReset;
            }
            if (m_CloneParam == null)
            {
                return isNeedReset;
            }
            if (!m_CloneParam.IsSameParam(m_SrsGroup.m_AlgParam))
            {
                isNeedReset = true;
            }
            return isNeedReset;
        }
    }
}
