/*
 * A WPF window that edits the parameters of a YBDataGroup. It swaps a six-slot source-signal
 * selector into the left panel, loads the group's values into the input controls, and writes each
 * positive or valid edit straight back to the group. The public Init(group, ...) must run before
 * use: it detaches the handlers, snapshots the parameters, fills the controls and only then
 * reattaches the handlers, so loading values does not trigger write-backs. Seconds and analysis
 * block size are kept consistent through the group's sample frequency. Output signals are paged
 * with previous/next buttons through m_index, which GetDesSignal clamps, and IsNeedSet compares
 * the snapshot with the live parameters.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ObdeVio;
using FenbeVel;

namespace Algorithm
{
    /// <summary>
    /// YBDataWindow.xaml 的交互逻辑
    /// </summary>
    public partial class YBDataWindow : Window, IDisposable, IMath
    {
        /// <summary>
        /// Exact number of selector entries required before source signals are relinked; it matches
        /// the six index offsets passed to the selector in InitUI.
        /// </summary>
        private const int SourceSignalCount = 6;
        private YBDataGroup m_Group = null;
        private ILookupSignal m_ILookupSignal = null;
        private YBData.YBDataSignalSelect m_SignalSelect = null;
        /// <summary>
        /// Taken in Init before any handler is attached, so it holds the parameters as they were
        /// when editing began; IsNeedSet compares against it.
        /// </summary>
        private YBDataParam m_CloneParam;   //用于窗口关闭时判断,参数是否变化       
        private Signal m_curSignal = null;
        /// <summary>
        /// Position of the displayed output signal in the first algorithm's DesSignals. The page
        /// buttons may push it out of range, and GetDesSignal pulls it back.
        /// </summary>
        private int m_index = 0;
        /// <summary>
        /// 目标信号数量
        /// </summary>
        private int m_DesCount=0;        
        /// <summary>
        /// Titles indexed by the displayed signal's attribute m_DataType in ShowOutText; refilled
        /// on every Init.
        /// </summary>
        private List<string> lstOutPutSignalName;
        private bool m_IsConsiderLink = false;

        public YBDataWindow()
        {
            InitializeComponent();
            // Lets the borderless window be dragged by its top band; see
            // EditChannal_MouseLeftButtonDown.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(EditChannal_MouseLeftButtonDown);
            Init();
        }

        /// <summary>
        /// Constructor-time layout: replaces the left view's InputCheckList with the signal
        /// selector in grid row 1 and gives that row a fixed 330 height.
        /// </summary>
        private void Init()
        {
            m_SignalSelect = new YBData.YBDataSignalSelect();
            m_SignalSelect.Margin = new Thickness(0, 15, 0, 0);
            mathLeftView.RootGrid.Children.Remove(mathLeftView.InputCheckList);
            mathLeftView.RootGrid.Children.Add(m_SignalSelect);
            (mathLeftView.RootGrid.RowDefinitions[1]).Height = new GridLength(330);
            m_SignalSelect.SetValue(Grid.RowProperty, 1);
            mathLeftView.m_perbackgrid.Visibility = Visibility.Visible;
            lstOutPutSignalName = new List<string>();
        }

        /// <summary>
        /// Must be called before the window is used. RemoveEvent comes first so that calling Init
        /// again does not stack a second set of handlers.
        /// </summary>
        public void Init(Group group, ILookupSignal _ilookupSignal, IProject iProject, bool isConsiderLink)
        {
            RemoveEvent();
            m_IsConsiderLink = isConsiderLink;
            m_Group = group as YBDataGroup;
            m_ILookupSignal = _ilookupSignal;
            lstOutPutSignalName.Clear();
            // The loop is inclusive at both ends, so nine titles are loaded and valid m_DataType
            // values are 0 through 8.
            for (int i = 40909; i <= 40917; i++)
            {
                lstOutPutSignalName.Add(MultiLanguage.GetText(i));
            }
            dhPreview.SetGroup(group);
            mathLeftView.SetGroup(m_Group);
            m_CloneParam = m_Group.m_Param.Clone();
            // InitUI sets control values while handlers are detached; AddEvent only afterwards, so
            // those assignments do not write back into the group.
            InitUI();
            AddEvent();
        }

        private void InitUI()
        {

            SignalValidation validation = new SignalValidation(m_Group);
            // The validation object pulls the currently displayed output signal from this window
            // through the delegate.
            validation.m_GetDesSignal = new GetDesSignal(this.GetDesSignal);
            mathLeftView.SetSignalValidation(validation);
            mathLeftView.SetGroup(m_Group);

            #region 初始化源信号选择
            {
                List<Signal> lstSourceSignal;
                List<Signal> lstOutPutSignal;
                // Together with the five ids added below this gives six text ids, one per source
                // slot in the selector.
                List<int> lstIndexOffset = new List<int> { 40924 };

                lstOutPutSignal = SignalHelper.GetInputSignals(m_Group, m_ILookupSignal, 0, m_IsConsiderLink);
                lstSourceSignal = m_Group.GetSourceSignals();
                lstIndexOffset.Add(40925);
                lstIndexOffset.Add(40926);
                lstIndexOffset.Add(40927);
                lstIndexOffset.Add(40928);
                lstIndexOffset.Add(40929);
                m_SignalSelect.SetParam(lstOutPutSignal, lstSourceSignal, lstIndexOffset, m_Group.GetAve());
            }
            #endregion

            txtW1.Value = m_Group.GetW1();
            txtW2.Value = m_Group.GetW2();
            // L, K and E are converted through their string form into double for the numeric
            // boxes.
            txtL.Value = double.Parse(m_Group.GetL().ToString());
            txtK.Value = double.Parse(m_Group.GetK().ToString());
            txtE.Value = double.Parse(m_Group.GetE().ToString());
            cmbDataType.SelectedIndex = (int)m_Group.GetDataType();
            txtBlockSize.Value = m_Group.GetAnalysisBlockSize();
            // Rounded to four decimals, the same precision nbSecond_ValueChanged accepts.
            nbSecond.Value = ObdeVio.ExtFun.ToDouble(ObdeVio.ExtFun.Round(m_Group.GetSecond(), 4).ToString());

            cbDataLimit.IsChecked = m_Group.GetDataLimit();

            ShowOutText();
        }

        /// <summary>
        /// Redisplays seconds and block size from the group. Each handler is detached around the
        /// assignment so that setting Value does not re-enter nbSecond_ValueChanged and loop
        /// between the two fields.
        /// </summary>
        private void InitSecondAndBlockSize()
        {
            nbSecond.ValueChanged -= nbSecond_ValueChanged;
            nbSecond.Value = ObdeVio.ExtFun.ToDouble(ObdeVio.ExtFun.Round(m_Group.GetSecond(), 4).ToString());
            nbSecond.ValueChanged += nbSecond_ValueChanged;
            txtBlockSize.LostFocus -= txtBlockSize_LostFocus;
            txtBlockSize.Value = m_Group.GetAnalysisBlockSize();
            txtBlockSize.KeyDown -= txtBlockSize_KeyDown;
            txtBlockSize.LostFocus += txtBlockSize_LostFocus;
            txtBlockSize.KeyDown += txtBlockSize_KeyDown;
        }

        /// <summary>
        /// 在取到满足条件的目标信号之后，将指定的信号传到面板中
        /// </summary>
        /// <returns>目标信号</returns>
        private Signal GetDesSignal()
        {
            // Example: with three output signals and m_index 5, the index becomes 2 and the third
            // signal is returned. With zero signals the index goes to -1, then to 0, and null is
            // returned.
            YBDataAlgorithm ybalgo = null;
            if (m_Group.Algorithms != null && m_Group.Algorithms.Count > 0)
            {
                ybalgo = m_Group.Algorithms[0] as YBDataAlgorithm;
                m_DesCount = m_Group.Algorithms[0].DesSignals.Count;
            }
            if (m_DesCount <= m_index)
            {
                m_index = m_DesCount - 1;
            }
            if (m_index < 0)
            {
                m_index = 0;
            }
            if (ybalgo == null || m_DesCount <= 0)
            {
                m_curSignal = null;
            }
            else
            {
                m_curSignal = ybalgo.DesSignals[m_index];
            }
            return m_curSignal;
        }

        /// <summary>
        /// Detaches every handler that AddEvent attaches; Dispose uses it too.
        /// </summary>
        private void RemoveEvent()
        {
            m_SignalSelect.SelectionChanged -= m_SignalSelect_SelectionChanged;
            txtBlockSize.LostFocus -= txtBlockSize_LostFocus;
            txtE.ValueChanged -= txtE_ValueChanged;
            cmbDataType.SelectionChanged -= cmbDataType_SelectionChanged;
            txtW1.LostFocus -= txtW1_LostFocus;
            txtW2.LostFocus -= txtW2_LostFocus;
            txtW1.KeyDown -= txtW1_KeyDown;
            txtW2.KeyDown -= txtW2_KeyDown;
            txtBlockSize.KeyDown -= txtBlockSize_KeyDown;
            txtK.ValueChanged -= txtA_ValueChanged;
            txtL.ValueChanged -= txtL_ValueChanged;
            cbDataLimit.Unchecked -= cbDataLimit_Unchecked;
            cbDataLimit.Checked -= cbDataLimit_Checked;
            nbSecond.ValueChanged -= nbSecond_ValueChanged;
            mathLeftView.btnpre.Click -= btnpre_Click;
            mathLeftView.btnback.Click -= btnback_Click;
        }

        private void AddEvent()
        {
            mathLeftView.btnback.Click += btnback_Click;
            mathLeftView.btnpre.Click += new RoutedEventHandler(btnpre_Click);
            m_SignalSelect.SelectionChanged += m_SignalSelect_SelectionChanged;
            txtW1.LostFocus += txtW1_LostFocus;
            txtW2.LostFocus += txtW2_LostFocus;
            txtW1.KeyDown += txtW1_KeyDown;
            txtW2.KeyDown += txtW2_KeyDown;
            txtL.ValueChanged += txtL_ValueChanged;
            txtK.ValueChanged += txtA_ValueChanged;           
            txtE.ValueChanged += txtE_ValueChanged;            
            cmbDataType.SelectionChanged += cmbDataType_SelectionChanged;
            cbDataLimit.Unchecked += cbDataLimit_Unchecked;
            cbDataLimit.Checked += cbDataLimit_Checked;
            nbSecond.ValueChanged += nbSecond_ValueChanged;
            txtBlockSize.KeyDown += txtBlockSize_KeyDown;
            txtBlockSize.LostFocus += txtBlockSize_LostFocus;
        }

        /// <summary>
        /// Rejects values with more than four decimals. For 0.12345 the string "0.12345" has its
        /// dot at 1 and length 7 &gt; 6, so the group is left unchanged and the box is reset from
        /// the group. Accepted values update seconds and then the block size.
        /// </summary>
        private void nbSecond_ValueChanged(object sender, RoutedEventArgs e)
        {           
            double second=nbSecond.Value;
            if (second <= 0)
            {
                return;
            }
            string secondStr= second.ToString();
            if (secondStr.Contains("."))
            {
                int index = secondStr.IndexOf(".");
                int count = secondStr.Length;
                if (count > index + 1 + 4)
                {
                    InitSecondAndBlockSize();
                    return;
                }
            }
            m_Group.SetSecond(second);
            // Truncating cast: 0.5 s at a sample frequency of 1000 gives a block size of 500;
            // fractional samples are dropped.
            int blocksize = (int)(second * m_Group.GetSampleFreq());
            m_Group.SetAnalysisBlockSize(blocksize);
            InitSecondAndBlockSize();
        }

        private void txtBlockSize_LostFocus(object sender, RoutedEventArgs e)
        {
            // Values of zero or below are ignored; the box keeps showing them while the group
            // keeps its old size.
            int blocksize = (int)txtBlockSize.Value;
            if (blocksize <= 0)
            {
                return;
            }
            m_Group.SetAnalysisBlockSize(blocksize);
            // Derives the seconds from the new block size and the sample frequency so both fields
            // describe the same span.
            m_Group.SetSecond(blocksize / m_Group.GetSampleFreq());
            InitSecondAndBlockSize();
        }

        private void txtBlockSize_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies the value the same way as leaving the box.
            if (e.Key == Key.Return)
            {
                txtBlockSize_LostFocus(sender, e);
            }
        }

        private void txtW1_LostFocus(object sender, RoutedEventArgs e)
        {
            // Nonpositive widths are ignored, leaving the previous group value in place.
            double val = txtW1.Value;
            if (val <= 0)
            {
                return;
            }
            m_Group.SetW1(val);
        }

        private void txtW1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtW1_LostFocus(sender, e);
            }
        }

        private void txtW2_LostFocus(object sender, RoutedEventArgs e)
        {
            double val = txtW2.Value;
            if (val <= 0)
            {
                return;
            }
            m_Group.SetW2(val);
        }

        private void txtW2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                txtW2_LostFocus(sender, e);
            }
        }

        private void txtE_ValueChanged(object sender, RoutedEventArgs e)
        {
            float val = (float)txtE.Value;
            if (val <= 0)
            {
                return;
            }
            m_Group.SetE(val);
        }

        private void cmbDataType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int dataIndex = cmbDataType.SelectedIndex;
            if (dataIndex == -1)
            {
                return;
            }
            // The combo's item order is taken to match the DataType enum order, the same mapping
            // InitUI uses when it loads the selection.
            DataType dataType = (DataType)dataIndex;
            m_Group.SetDataType(dataType);
        }

        private void txtA_ValueChanged(object sender, RoutedEventArgs e)
        {
            float val = (float)txtK.Value;
            if (val <= 0)
            {
                return;
            }
            m_Group.SetK(val);
        }

        private void txtL_ValueChanged(object sender, RoutedEventArgs e)
        {
            float val = (float)txtL.Value;
            if (val <= 0)
            {
                return;
            }
            m_Group.SetL(val);
        }

        private void cbDataLimit_Checked(object sender, RoutedEventArgs e)
        {
            // Checked and Unchecked share this logic and read the final IsChecked state rather
            // than assuming it from the event.
            bool limit = (cbDataLimit.IsChecked).Value;
            m_Group.SetDataLimit(limit);
        }

        private void cbDataLimit_Unchecked(object sender, RoutedEventArgs e)
        {
            bool limit = (cbDataLimit.IsChecked).Value;
            m_Group.SetDataLimit(limit);
        }

        private void m_SignalSelect_SelectionChanged(List<YBData.WpfYBDataSignal> lstSelect)
        {
            // Ignores partial selections; the group is relinked only when all six slots are
            // reported.
            if (lstSelect == null || lstSelect.Count != SourceSignalCount)
            {
                return;
            }
            List<Signal> lstSignal = new List<Signal>();
            List<int> lstIndex = new List<int>();
            foreach (YBData.WpfYBDataSignal item in lstSelect)
            {
                lstSignal.Add(item.SelectSignal);
                // Index flag per source: 0 when the slot is marked as averaged, otherwise 1.
                lstIndex.Add(item.IsAvg ? 0 : 1);
            }
            m_Group.LinkSourceSignal(lstSignal, lstIndex);
            // For Dot data the block size is kept and the seconds follow. For other types the
            // seconds are kept and the block size is recomputed from the possibly new sample
            // frequency.
            if (m_Group.GetDataType() == DataType.Dot)
            {
                m_Group.SetSecond(m_Group.GetAnalysisBlockSize() / m_Group.GetSampleFreq());
            }
            else
            {
                m_Group.SetAnalysisBlockSize((int)(m_Group.GetSecond() * m_Group.GetSampleFreq()));
            }
            InitSecondAndBlockSize();
            ShowOutText();
            // The group is updated before destination algorithms are created, so creation sees the
            // new links.
            m_Group.UpdateGroup();
            DesGroupAutoCreateAlg();         
        }

        private void btnpre_Click(Object sender, System.Windows.RoutedEventArgs e)
        {
            // May go to -1 on repeated clicks; ShowOutText calls GetDesSignal, which clamps it
            // back.
            m_index--;
            ShowOutText();
        }
        private void btnback_Click(Object sender, System.Windows.RoutedEventArgs e)
        {
            m_index++;
            ShowOutText();            
        }

        /// <summary>
        /// Resolves the current signal, pushes it to the preview, titles it by data type, and sets
        /// the page buttons. They are hidden for zero or one signal and disabled at either end of
        /// the list.
        /// </summary>
        private void ShowOutText()
        {
            this.GetDesSignal();
            if (null != dhPreview)
            {
                dhPreview.SetSignal(m_curSignal);
            }
            if (null != m_curSignal)
            {
                YBDataAttri attr = m_curSignal.GetAttri() as YBDataAttri;
                // Assumes the attribute is a YBDataAttri with m_DataType within the nine loaded
                // titles.
                mathLeftView.m_signaltitle.Text = lstOutPutSignalName[attr.m_DataType];
            }

            if (m_DesCount <= 1)
            {
                mathLeftView.btnback.Visibility = System.Windows.Visibility.Collapsed;
                mathLeftView.btnpre.Visibility = System.Windows.Visibility.Collapsed;
                mathLeftView.Refresh();
                return;
            }
            mathLeftView.btnback.Visibility = System.Windows.Visibility.Visible;
            mathLeftView.btnpre.Visibility = System.Windows.Visibility.Visible;

            if (m_index == 0)
            {
                mathLeftView.btnpre.IsEnabled = false;
            }
            else
            {
                mathLeftView.btnpre.IsEnabled = true;
            }
            if (m_index == (m_DesCount - 1))
            {
                mathLeftView.btnback.IsEnabled = false;
            }
            else
            {
                mathLeftView.btnback.IsEnabled = true;
            }
            mathLeftView.Refresh();
        }

        private void btnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        //父容器更新
        private void UpdataParent()
        {
            if (m_Group != null)
            {
                m_Group.UpdateGroup();
            }
        }

        private void EditChannal_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only presses in the top 20 pixels across the full width start a drag.
            Rect rect = new Rect(0, 0, this.Width, 20);
            if (rect.Contains(e.GetPosition(this)))
            {
                this.DragMove();
            }
        }

        #region 资源释放
        /// <summary>
        /// Detaches handlers and releases the preview control.
        /// </summary>
        public void Dispose()
        {
            RemoveEvent();
            dhPreview.Dispose();

        }

        /// <summary>
        /// Destination algorithms are created automatically only when the window was initialised
        /// with isConsiderLink true.
        /// </summary>
        private void DesGroupAutoCreateAlg()
        {
            if (m_Group != null)
            {
                if (m_IsConsiderLink)
                {
                    m_Group.DesGroupAutoCreateAlg();
                }
            }
        }

        public void SetGroupParam()
        {
            // Stores a copy of the current parameters in the static m_StaticParam field shared by
            // YBDataGroup.
            YBDataGroup.m_StaticParam = m_Group.m_Param.Clone();
        }

        /// <summary>
        /// Links one source signal with an empty index list and updates the group; a null signal
        /// leaves the group untouched.
        /// </summary>
        public void SetInputSignal(Signal sourceSignal)
        {
            if (sourceSignal == null)
            {
                return;
            }
            List<Signal> lstSourceSignal = new List<Signal>();
            lstSourceSignal.Add(sourceSignal);
            List<int> lstIndex = new List<int>() ;
            m_Group.LinkSourceSignal(lstSourceSignal,lstIndex);
            m_Group.UpdateGroup();
        }


        /// <summary>
        /// True only when both the snapshot and the group exist and IsSameParam reports a
        /// difference; otherwise false.
        /// </summary>
        public bool IsNeedSet()
        {
            bool ret;
            if (m_CloneParam == null || m_Group == null)
            {
                ret = false;
            }
            else
            {
                if (!m_CloneParam.IsSameParam(m_Group.m_Param))
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            return ret;
        }
        #endregion
    }
}
