/*
 * Edits the parameters of one OctaveAlgorithmControl from a WPF panel: weighting, octave band
 * type, start and end band, window, overlap, averaging mode and exponent, plus the Y-axis and dB
 * display settings delegated to ParamControlUtil. SetChat binds the target control and calls
 * ReloadParam, which copies the control's current values into the widgets while the UI handlers
 * are detached, then reattaches them so the copy is not echoed back as edits. Each handler writes
 * a change either to the bound control alone or, when the sync check box is checked, to every
 * control in the parent with the same chart type, clearing that control's chat m_bSendSyncView
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Display;
using Algorithm;
using FenbeVel;
using System.Windows;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace ViewControl
{
    [ComVisible(false)]
    public partial class OctaveAlgorithmView : UserControl, IParamControl
    {
        /// <summary>
        /// Set by SetChat and also handed to pcUtil and commonCurStat there.
        /// </summary>
        Chat chat;
        /// <summary>
        /// Null until SetChat, and also null if SetChat receives a control that is not an
        /// OctaveAlgorithmControl; ReloadParam then skips copying values and InitOctave returns
        /// early.
        /// </summary>
        OctaveAlgorithmControl octControl;
        /// <summary>
        /// Created once, on the first SetChat, and reused by later calls. DeleteEvents treats null
        /// as meaning no handlers were ever attached.
        /// </summary>
        private ParamControlUtil pcUtil;
        /// <summary>
        /// Used with Dispatcher.BeginInvoke so SetAvgCount can be queued onto the UI thread.
        /// </summary>
        private delegate void avgHandler();
        avgHandler avgChanged;

        /// <summary>
        /// Can be called before SetChat, because DeleteEvents returns at once while pcUtil is null.
        /// </summary>
        public void DisposeControl() 
        {
            DeleteEvents();
        }
        /// <summary>
        /// Center-frequency tables. InitOctave picks one with data[(int)GetOctaveType()], so the
        /// order in which the constructor adds them has to follow the numeric values of
        /// OCTAVE_TYPE.
        /// </summary>
        List<double[]> data = new List<double[]>();
        /// <summary>
        /// Overlap percentages in the same order as the cmbx_Overlap items;
        /// cmbx_Overlap_SelectionChanged maps SelectedIndex 2 to 50, for example.
        /// </summary>
        int[] Overlap = new int[] { 0, 25, 50, 66, 75 };
        public OctaveAlgorithmView()
        {
            InitializeComponent();
            // Both combo boxes are filled here, before any SetChat call selects values in them.
            ParamControlUtil.InitYAxisType(cmb_YType);
            ParamControlUtil.InitDBMeterage(cmbDBRefMeterage);
            commonSetup.HideCtrl(CommonSetup.CtrlType.coupling);
            commonSetup.HideCtrl(CommonSetup.CtrlType.voltrange);
            commonSetup.ckbox_Sync.Uid = "34765AF1-77D7-4F0A-83B9-E3EEE4A90B66";
            // Added in this order so that list position 0 is the plain octave table, 1 the
            // third-octave table, and so on up to position 4.
            data.Add(ConstOctaveDefine.m_dbShowOctaveCenterFreq);
            data.Add(ConstOctaveDefine.m_dbThirdShowOctaveCenterFreq);
            data.Add(ConstOctaveDefine.m_dbSixthShowOctaveCenterFreq);
            data.Add(ConstOctaveDefine.m_dbTwelfthShowOctaveCenterFreq);
            data.Add(ConstOctaveDefine.m_dbTwentyFourthShowOctaveFreq);
        }
        /// <summary>
        /// May be raised off the UI thread. In that case the update is queued with BeginInvoke and
        /// the method returns; on the UI thread the text is set directly.
        /// </summary>
        void AvgCountChanged(object sender, EventArgs e)
        {
            avgChanged = SetAvgCount;
            if (!runAvgCount.Dispatcher.CheckAccess())
            {
                runAvgCount.Dispatcher.BeginInvoke(avgChanged);
                return;
            }
            SetAvgCount();
        }
        /// <summary>
        /// 更改控件平均值次数的显示 
        /// 跨线程访问控件导致异常
        /// </summary>
        void SetAvgCount()
        {
            runAvgCount.Text = octControl.GetAverageCount().ToString();
        }
        /// <summary>
        /// Copies every setting of octControl into the widgets, then rebuilds the octave combos and
        /// reattaches all handlers. Handlers stay detached while widgets are set, so selection and
        /// check changes made here do not write back to the control or to synced controls.
        /// </summary>
        private void ReloadParam()
        {
            if (octControl != null)
            {
                // Removing the handler and then adding it keeps exactly one subscription however
                // often ReloadParam runs, because removing a handler that is not attached does
                // nothing.
                try
                {
                    octControl.EventAverageCountChanged -= AvgCountChanged;
                }
                finally
                {
                    octControl.EventAverageCountChanged += AvgCountChanged;
                }
                // Must come before the widget assignments below. If handlers were still attached,
                // each programmatic selection would call a setter and could broadcast to synced
                // controls.
                DeleteEvents();
                commonSetup.ReloadParam();
                commonCurStat.SetCurStatTypes();
                pcUtil.SetYAxisType(cmb_YType);
                pcUtil.SetXDotLen(nr_XDotLen);
                pcUtil.SetYDotLen(nr_YDotLen);
                pcUtil.SetdB(nbdB);
                pcUtil.SetDBRefMeterage(cmbDBRefMeterage);
                pcUtil.SetDBEnable(cmbDBRefMeterage,nbdB);
                pcUtil.SetDbVisibility(cmb_YType.SelectedIndex,dbGrid,tbDbTitle);

                // rbReal is set to the opposite value so that exactly one of the two radio buttons
                // shows as checked.
                this.rbAvg.IsChecked = this.octControl.GetCalAverage();
                this.rbReal.IsChecked = !rbAvg.IsChecked.Value;
                // A weight type value past the end of the item list is skipped, which leaves the
                // previous selection in place.
                int nIndex =(int)octControl.m_AlgParam.m_WeightType;
                if (nIndex < this.uiWeightType.Items.Count)
                    this.uiWeightType.SelectedIndex = nIndex;

                nIndex = (int)octControl.m_AlgParam.m_OctaveType;
                if (nIndex < this.uiOctaveType.Items.Count)
                    this.uiOctaveType.SelectedIndex = nIndex;

                // Overlap is shown as text rather than by index, so a typed value that is not in
                // the Overlap table, such as 30, still displays.
                this.cmbx_Overlap.Text = octControl.GetOverLap().ToString();
                nIndex =(int) octControl.GetWindowType();
                if(this.uiWintype.HasItems && this.uiWintype.Items.Count > nIndex)
                {
                    this.uiWintype.SelectedIndex = nIndex;
                }

                Algorithm.AVERAGE_TYPE et = octControl.GetAverageType();

                // The exponent box is hidden first and shown again only for exponential averaging.
                // An unknown type leaves all three radio buttons as they were.
                IsVisibleExpvalue(false);
                switch (et)
                {
                    case Algorithm.AVERAGE_TYPE.AVERAGE_TYPE_LINE:
                        this.rbline.IsChecked = true;
                        break;
                    case Algorithm.AVERAGE_TYPE.AVERAGE_TYPE_EXPONENT:
                        IsVisibleExpvalue(true);
                        this.rbexponext.IsChecked = true;
                        break;
                    case Algorithm.AVERAGE_TYPE.AVERAGE_TYPE_MAX:
                        this.rbMaxValue.IsChecked = true;
                        break;
                    default:
                        break;
                }
            }
            // These run even when octControl is null. AddEvents dereferences pcUtil, which SetChat
            // creates before it calls ReloadParam.
            this.InitOctave();
            this.AddEvents();
        }
        /// <summary>
        /// Shows the seven listed items only when the octave type is third-octave, and collapses
        /// them otherwise.
        /// </summary>
        private void IsThirdOctave(bool flag)
        {
            cbiwk.Visibility = flag == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbiwd.Visibility = flag == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbiwf.Visibility = flag == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbiwc.Visibility = flag == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbiwe.Visibility = flag == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbiwj.Visibility = flag == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            cbiwm.Visibility = flag == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
        /// <summary>
        /// Mirrors AddEvents. Removing with new delegate instances works because delegates compare
        /// equal when they have the same target and method.
        /// </summary>
        public void DeleteEvents()
        {
            if(pcUtil == null)
            {
                return;
            }
            this.DeleteOctaveEvents();
            this.commonCurStat.DeleteEvents();
            this.commonSetup.DeleteEvents();

            this.rbReal.Click -= new RoutedEventHandler(rbReal_Checked);
            this.rbAvg.Click -= new RoutedEventHandler(rbAvg_Checked);
            this.uiWintype.SelectionChanged -= new SelectionChangedEventHandler(uiWintype_SelectionChanged);
            this.cmbx_Overlap.SelectionChanged -= new SelectionChangedEventHandler(cmbx_Overlap_SelectionChanged);
            this.cmbx_Overlap.KeyDown -= new KeyEventHandler(cmbOverlap_KeyDown);
            this.cmbx_Overlap.LostFocus -= new RoutedEventHandler(cmbOverlap_LostFocus);
            this.rbline.Checked -= new RoutedEventHandler(rbline_Checked);
            this.rbexponext.Checked -= new RoutedEventHandler(rbexponext_Checked);          
            this.rbMaxValue.Checked -= new RoutedEventHandler(rbMaxValue_Checked);
            this.cmb_YType.SelectionChanged -= new SelectionChangedEventHandler(YAxisType_SelectionChanged);
            this.txtExponeValue.TextChanged -= new TextChangedEventHandler(txtExponeValue_TextChanged);

            // These handlers are bound to the current pcUtil instance. SetChat never replaces that
            // instance once it exists, so the removal matches the earlier addition.
            this.nr_XDotLen.ValueChanged -= new RoutedEventHandler(pcUtil.XDotLen_ValueChanged);
            this.nr_YDotLen.ValueChanged -= new RoutedEventHandler(pcUtil.YDotLen_ValueChanged);
            this.nbdB.ValueChanged -= new RoutedEventHandler(pcUtil.dB_ValueChanged);
            this.cmbDBRefMeterage.SelectionChanged -= new SelectionChangedEventHandler(cmbDBRefMeterage_SelectionChanged);
            
        }
        /// <summary>
        /// Passes both the reference selector and the dB box so pcUtil can recompute the value and
        /// update the unit label.
        /// </summary>
        void cmbDBRefMeterage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            pcUtil.ChangeDBRefMeterage(cmbDBRefMeterage, nbdB, tbdBUnit);
        }
        void IsVisibleExpvalue(bool flag)
        {
            // Uses Hidden rather than Collapsed, so the exponent row keeps its space in the
            // layout.
            spExponeValue.Visibility = flag == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }
        /// <summary>
        /// Kept apart from AddEvents so ReInitOctave can rebuild the band combos without touching
        /// any other handlers.
        /// </summary>
        private void AddOctaveEvents()
        {
            uiEndWidth.SelectionChanged += new SelectionChangedEventHandler(uiEndWidth_SelectionChanged);
            uiStartWidth.SelectionChanged += new SelectionChangedEventHandler(uiStartWidth_SelectionChanged);
            uiOctaveType.SelectionChanged += new SelectionChangedEventHandler(uiOctaveType_SelectionChanged);
            uiWeightType.SelectionChanged += new SelectionChangedEventHandler(uicmbjiaquan_SelectionChanged);
        }
        private void DeleteOctaveEvents()
        {
            uiEndWidth.SelectionChanged -= new SelectionChangedEventHandler(uiEndWidth_SelectionChanged);
            uiStartWidth.SelectionChanged -= new SelectionChangedEventHandler(uiStartWidth_SelectionChanged);
            uiOctaveType.SelectionChanged -= new SelectionChangedEventHandler(uiOctaveType_SelectionChanged);
            uiWeightType.SelectionChanged -= new SelectionChangedEventHandler(uicmbjiaquan_SelectionChanged);
        }
        public void AddEvents()
        {   
            AddOctaveEvents();
            commonCurStat.AddEvents();
            commonSetup.AddEvents();
            this.rbReal.Click += new RoutedEventHandler(rbReal_Checked);
            this.rbAvg.Click += new RoutedEventHandler(rbAvg_Checked);
            this.cmbx_Overlap.SelectionChanged += new SelectionChangedEventHandler(cmbx_Overlap_SelectionChanged);
            this.cmbx_Overlap.KeyDown += new KeyEventHandler(cmbOverlap_KeyDown);
            this.cmbx_Overlap.LostFocus += new RoutedEventHandler(cmbOverlap_LostFocus);
            this.uiWintype.SelectionChanged += new SelectionChangedEventHandler(uiWintype_SelectionChanged);
            this.rbline.Checked += new RoutedEventHandler(rbline_Checked);
            this.rbexponext.Checked += new RoutedEventHandler(rbexponext_Checked);  
            this.rbMaxValue.Checked += new RoutedEventHandler(rbMaxValue_Checked);
            this.cmb_YType.SelectionChanged += new SelectionChangedEventHandler(YAxisType_SelectionChanged);
            this.txtExponeValue.TextChanged += new TextChangedEventHandler(txtExponeValue_TextChanged);
            this.nr_XDotLen.ValueChanged += new RoutedEventHandler(pcUtil.XDotLen_ValueChanged);
            this.nr_YDotLen.ValueChanged += new RoutedEventHandler(pcUtil.YDotLen_ValueChanged);
            this.nbdB.ValueChanged += new RoutedEventHandler(pcUtil.dB_ValueChanged);
            this.cmbDBRefMeterage.SelectionChanged += new SelectionChangedEventHandler(cmbDBRefMeterage_SelectionChanged);
        }
        /// <summary>
        /// Accepts only an integer from 0 to 99. For example, "30" calls SetOverLap(30) when the
        /// current overlap differs, while "120" or "abc" puts the current overlap back into the
        /// text.
        /// </summary>
        void cmbOverlap_LostFocus(object sender, RoutedEventArgs e)
        {
            string sovl = cmbx_Overlap.Text;
            int nov = 0;
            if (!string.IsNullOrEmpty(sovl) && int.TryParse(sovl, out nov) && nov >= 0 && nov <= 99)
            {
                if (octControl.GetOverLap() != nov)
                    SetOverLap(nov);
            }
            else
            {
                cmbx_Overlap.Text = octControl.GetOverLap().ToString();
            }
        }
        /// <summary>
        /// Pressing Enter commits the typed overlap the same way losing focus does.
        /// </summary>
        void cmbOverlap_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            { 
                cmbOverlap_LostFocus(sender,e);
            }
        }
        void YAxisType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The dB row visibility is recomputed after the Y-axis type changes, because it
            // depends on the selected index.
            if (pcUtil != null)
            { 
                pcUtil.YAxisType_SelectionChanged(sender,e);
                pcUtil.SetDbVisibility(cmb_YType.SelectedIndex, dbGrid, tbDbTitle);
            }
        }
        /// <summary>
        /// Text that does not parse is replaced with the current exponent. That assignment raises
        /// TextChanged again, and the second pass parses and stores the same value.
        /// </summary>
        void txtExponeValue_TextChanged(object sender, TextChangedEventArgs e)
        {
            float value;

            if (float.TryParse(this.txtExponeValue.Text, out value))
            {
                if (GetViewSyncCheckBox().IsChecked.Value)
                {
                    // The matching set includes the bound control itself, since its chart type
                    // equals its own, so synced edits reach it through this loop.
                    foreach (CommonControl com in octControl.Parent.Controls)
                    {
                        if (com.GetChartType() == this.octControl.GetChartType())
                        {
                            (com as OctaveAlgorithmControl).SetExpValue(value);
                            com.GetChat().m_bSendSyncView = false;
                        }
                    }
                }
                else
                {
                    octControl.SetExpValue(value);
                }
            }
            else
            {
                this.txtExponeValue.Text = octControl.GetExpValue().ToString();
            }

            // Each handler ends by calling pcUtil.BaseControlFocus when pcUtil exists.
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }

        /// <summary>
        /// After the weight type is written, a third-octave control gets its default band range for
        /// the new weighting, and ReInitOctave then shows it. The defaults are applied only to the
        /// bound control, even when sync is on.
        /// </summary>
        void uicmbjiaquan_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl com in octControl.Parent.Controls)
                {
                    if (com.GetChartType() == this.octControl.GetChartType())
                    {
                        (com as OctaveAlgorithmControl).SetWeightType(uiWeightType.SelectedIndex);
                        com.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                octControl.SetWeightType(uiWeightType.SelectedIndex);
            }
            if (octControl.GetOctaveType() == OCTAVE_TYPE.THIRD_OCTAVE)
                this.ThirdOctaveSetDefaultFreq();
            ReInitOctave();

            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        void cmbx_Overlap_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = cmbx_Overlap.SelectedIndex;
            // SelectedIndex is -1 when the text no longer matches an item, for example while
            // typing; that case is left to the LostFocus and Enter path.
            if (index == -1)
                return;
            // An index past the table falls back to item 0, which is 0% overlap.
            if (index >= Overlap.Length)
                index = 0;
            SetOverLap(Overlap[index]);

            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        /// <summary>
        /// Shared by the combo selection and the typed-value path, so both honor the sync check box
        /// the same way.
        /// </summary>
        private void SetOverLap(int overlap)
        {
            if (GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl com in octControl.Parent.Controls)
                {
                    if (com.GetChartType() == this.octControl.GetChartType())
                    {
                        (com as OctaveAlgorithmControl).SetOverlap(overlap);
                        com.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                octControl.SetOverlap(overlap);
            }        
        }
        void rbMaxValue_Checked(object sender, RoutedEventArgs e)
        {
            // Maximum averaging has no exponent, so the exponent box is hidden before the type is
            // written.
            IsVisibleExpvalue(false);
            if (GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl com in octControl.Parent.Controls)
                {
                    if (com.GetChartType() == this.octControl.GetChartType())
                    {
                        (com as OctaveAlgorithmControl).SetAverageType(Algorithm.AVERAGE_TYPE.AVERAGE_TYPE_MAX);
                        com.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                octControl.SetAverageType(Algorithm.AVERAGE_TYPE.AVERAGE_TYPE_MAX);
            }

            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        void rbexponext_Checked(object sender, RoutedEventArgs e)
        {
            // Only exponential averaging uses txtExponeValue, so its row is shown here.
            IsVisibleExpvalue(true);
            if (GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl com in octControl.Parent.Controls)
                {
                    if (com.GetChartType() == this.octControl.GetChartType())
                    {
                        (com as OctaveAlgorithmControl).SetAverageType(Algorithm.AVERAGE_TYPE.AVERAGE_TYPE_EXPONENT);
                        com.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                octControl.SetAverageType(Algorithm.AVERAGE_TYPE.AVERAGE_TYPE_EXPONENT);
            }

            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }

        void rbline_Checked(object sender, RoutedEventArgs e)
        {
            // Linear averaging hides the exponent row, like maximum averaging does.
            IsVisibleExpvalue(false);
            if (GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl com in octControl.Parent.Controls)
                {
                    if (com.GetChartType() == this.octControl.GetChartType())
                    {
                        (com as OctaveAlgorithmControl).SetAverageType(Algorithm.AVERAGE_TYPE.AVERAGE_TYPE_LINE);
                        com.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                octControl.SetAverageType(Algorithm.AVERAGE_TYPE.AVERAGE_TYPE_LINE);
            }

            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        void uiWintype_SelectionChanged(object sender, SelectionChangedEventArgs e)
        { 
            //值发生变化后，更新子口
            if (GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl com in octControl.Parent.Controls)
                {
                    if (com.GetChartType() == this.octControl.GetChartType())
                    {
                        (com as OctaveAlgorithmControl).SetWindowType((WIN_TYPE)uiWintype.SelectedIndex);
                        com.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                octControl.SetWindowType((WIN_TYPE)uiWintype.SelectedIndex);
            }
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        /// <summary>
        /// Refills both band combos from the table for the current octave type and selects the
        /// stored low and high indices. For example, third-octave (value 1) uses data[1]. Clearing
        /// items and setting SelectedIndex raise SelectionChanged, so callers detach the band
        /// handlers first, either through DeleteEvents or through ReInitOctave.
        /// </summary>
        private void InitOctave()
        {
            if (octControl == null)
            {
                return;
            }
            int ihigh, ilow;
            int index = (int)octControl.GetOctaveType();

            ilow = octControl.m_AlgParam.m_OctaveLowIndex;
            ihigh = octControl.m_AlgParam.m_OctaveHighIndex;

            // Third-octave is the only type that shows the extra items hidden by IsThirdOctave.
            if (octControl.GetOctaveType() == OCTAVE_TYPE.THIRD_OCTAVE)
            {
                this.IsThirdOctave(true);
  
            }
            else
            {
                this.IsThirdOctave(false);
            }

            
            uiEndWidth.Items.Clear();
            // Both lists get every entry of the chosen table, from index 0 to its length.
            WpfExtFun.SetRange(uiEndWidth.Items, data[index], 0, data[index].Length);
            uiEndWidth.SelectedIndex = ihigh;

            uiStartWidth.Items.Clear();
            WpfExtFun.SetRange(uiStartWidth.Items, data[index], 0, data[index].Length);
            uiStartWidth.SelectedIndex = ilow;

            uiOctaveType.SelectedIndex = (int)octControl.GetOctaveType();
            uiWeightType.SelectedIndex = octControl.GetWeightType();

            // After the indices are selected, the combo text is overwritten with the control's own
            // start and end frequency values.
            uiStartWidth.Text = octControl.GetStartFreq().ToString();
            uiEndWidth.Text = octControl.GetEndFreq().ToString();
        }
        /// <summary>
        /// Lets a handler rebuild the band combos from the bound control without its own
        /// SelectionChanged handlers firing during the rebuild.
        /// </summary>
        private void ReInitOctave()
        {
            DeleteOctaveEvents();

            InitOctave();

            AddOctaveEvents();
        }
        void uiEndWidth_SelectionChanged(object sender, EventArgs e)
        {
            if (GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl com in octControl.Parent.Controls)
                {
                    if (com.GetChartType() == this.octControl.GetChartType())
                    {
                        (com as OctaveAlgorithmControl).SetEndFreqIndex(uiEndWidth.SelectedIndex);
                        com.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                octControl.SetEndFreqIndex(uiEndWidth.SelectedIndex);
            }
            // The combos are rebuilt from octControl, so what is then displayed is whatever the
            // control holds after SetEndFreqIndex, not simply the user's pick.
            ReInitOctave();
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        void uiStartWidth_SelectionChanged(object sender, EventArgs e)
        {
            if (GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl com in octControl.Parent.Controls)
                {
                    if (com.GetChartType() == this.octControl.GetChartType())
                    {
                        (com as OctaveAlgorithmControl).SetStartFreqIndex(uiStartWidth.SelectedIndex);
                        com.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                octControl.SetStartFreqIndex(uiStartWidth.SelectedIndex);
            }
            // Rebuilt for the same reason as the end band: the display is re-read from octControl.
            ReInitOctave();
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        /// <summary>
        /// Changing the octave type changes which frequency table applies, so ReInitOctave
        /// repopulates both band lists from the new table.
        /// </summary>
        void uiOctaveType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl com in octControl.Parent.Controls)
                {
                    if (com.GetChartType() == this.octControl.GetChartType())
                    {
                        (com as OctaveAlgorithmControl).SetOctaveType(uiOctaveType.SelectedIndex);
                        com.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                octControl.SetOctaveType(uiOctaveType.SelectedIndex);
            }
            ReInitOctave();            
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }
        /// <summary>
        /// Sets default band indices for third-octave by weighting: linear, B, D, linear-one and A
        /// select indices 7 to 43, and C selects 0 to 23. Any other weight type leaves the band
        /// range unchanged.
        /// </summary>
        private void ThirdOctaveSetDefaultFreq()
        {
            if (octControl.GetWeightType() == (int)AVERAGE_WEIGHT.WEIGHTTYPE_LINEAR || octControl.GetWeightType() == (int)AVERAGE_WEIGHT.WEIGHTTYPE_B || octControl.GetWeightType() == (int)AVERAGE_WEIGHT.WEIGHTTYPE_D || octControl.GetWeightType() == (int)AVERAGE_WEIGHT.WEIGHTTYPE_LINEAR_ONE || octControl.GetWeightType() == (int)AVERAGE_WEIGHT.WEIGHTTYPE_A )
            {
                octControl.SetStartFreqIndex(7);
                octControl.SetEndFreqIndex(43);
            }
            else if (octControl.GetWeightType() == (int)AVERAGE_WEIGHT.WEIGHTTYPE_C)
            {
                octControl.SetStartFreqIndex(0);
                octControl.SetEndFreqIndex(23);
            }
        }
        /// <summary>
        /// Wired to Click rather than Checked. Click is raised by user clicks, not by the IsChecked
        /// assignments in ReloadParam, and clicking an already checked button writes the same value
        /// again.
        /// </summary>
        void rbAvg_Checked(object sender, RoutedEventArgs e)
        {
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl com in octControl.Parent.Controls)
                {
                    if (com.GetChartType() == this.octControl.GetChartType())
                    {
                        (com as OctaveAlgorithmControl).SetCalAverage(rbAvg.IsChecked.Value);
                        com.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                octControl.SetCalAverage(rbAvg.IsChecked.Value);
            }
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }           
        }
        void rbReal_Checked(object sender, RoutedEventArgs e)
        {
            // The real-time button stores the negation, so checking it turns averaging off.
            if (this.GetViewSyncCheckBox().IsChecked.Value)
            {
                foreach (CommonControl com in octControl.Parent.Controls)
                {
                    if (com.GetChartType() == this.octControl.GetChartType())
                    {
                        (com as OctaveAlgorithmControl).SetCalAverage(!rbReal.IsChecked.Value);
                        com.GetChat().m_bSendSyncView = false;
                    }
                }
            }
            else
            {
                octControl.SetCalAverage(!rbReal.IsChecked.Value);
            }
            if (pcUtil != null)
            {
                pcUtil.BaseControlFocus();
            }
        }

        #region IParamControl 成员

        /// <summary>
        /// The panel itself is the parameter control the host displays.
        /// </summary>
        public UserControl GetParamControl()
        {
            return this;
        }

        /// <summary>
        /// Child controls are not used by this panel, so the call does nothing.
        /// </summary>
        public void AddChildControl(UserControl control)
        {
        }

        /// <summary>
        /// Re-reads every widget value from the bound control.
        /// </summary>
        public void ResetParam()
        {
            ReloadParam();
        }

        /// <summary>
        /// Binds the panel to a control and its chat. The same pcUtil is shared with commonSetup so
        /// both work on one chat, and ReloadParam then fills the widgets and attaches handlers.
        /// </summary>
        public void SetChat(Chat chat, CommonControl control)
        {
            octControl = control as OctaveAlgorithmControl;
            this.chat = chat;
            if (pcUtil == null)
            {
                pcUtil = new ParamControlUtil();
            }
            pcUtil.SetChat(chat);
            commonSetup.ParamCtrlUtil = pcUtil;
            commonCurStat.SetChat(chat);

            ReloadParam();
        }

        /// <summary>
        /// Every handler reads this check box at the moment of the edit, so changing it affects
        /// only later edits.
        /// </summary>
        public void SetViewSync(bool bSync)
        {
            commonSetup.ckbox_Sync.IsChecked = bSync;
        }

        /// <summary>
        /// Every setter handler reads IsChecked.Value from this box to decide whether to broadcast
        /// the change.
        /// </summary>
        public CheckBox GetViewSyncCheckBox()
        {
            return commonSetup.ckbox_Sync;
        }
        #endregion

    }
}
