/*
 * Lets the user edit a sensor's frequency calibration settings: point count, default magnitude,
 * start and end frequency, line or octave spacing, magnitude unit, and the per-point rows in a
 * grid. SetParam must run before Init, because Init and every handler reach the calibrate-freq
 * object through m_SensorType. Init fills the controls from that object, wraps its items in a
 * WpfCalibrateFreq for the grid, and only then attaches handlers. From then on each edit is
 * written back to the sensor object at once, and edits that change the point list rebuild the rows
 * from it. CheckParam reports problems with the current entries, and Dispose detaches everything.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObdeVio;
namespace CalibrateSystem
{
    /// <summary>
    /// SensorCalibrateFreqView.xaml 的交互逻辑
    /// </summary>
    public partial class SensorCalibrateFreqView : UserControl
    {
        private SensorBase m_SensorType;
        /// <summary>
        /// Row wrappers bound to the grid; ResetDatagridItemSource refills its collection in place
        /// rather than replacing it.
        /// </summary>
        private WpfCalibrateFreq m_CaliFreqParam;

        /// <summary>
        /// Frequency the generated point list is expected to contain; SetParam takes it from the
        /// sensor, and ResetRefFreq can change it later.
        /// </summary>
        private float m_RefFreq;
        public SensorCalibrateFreqView()
        {
            InitializeComponent();
        }

        public void SetParam(SensorBase _Sensor)
        {
            this.m_SensorType = _Sensor;
            m_RefFreq = m_SensorType.GetRefFreq();
        }

        public void ResetUnit()
        {
            // Replaces the unit choices and the selection with the sensor object's current list
            // and unit.
            this.cmbCfpRangeUnit.ItemsSource = m_SensorType.GetCalibrateFreq().GetMageUnitList();
            this.cmbCfpRangeUnit.SelectedItem = m_SensorType.GetCalibrateFreq().GetMageUnit();
        }

        public void ResetRefFreq(float freq)
        {
            m_RefFreq = freq;
        }

        private void InitComboBox()
        {
            this.cmbCfpRangeUnit.ItemsSource = m_SensorType.GetCalibrateFreq().GetMageUnitList();
            this.cmbOctaveList.ItemsSource = m_SensorType.GetCalibrateFreq().GetOctaveValueList();
        }
        public void Init()
        {
            InitComboBox();
            // The grid is bound once to this collection; later rebuilds refill the same
            // collection, so the binding stays live.
            m_CaliFreqParam = new WpfCalibrateFreq(m_SensorType.GetCalibrateFreq().GetCalibrateFreqItems());
            calibrationGrid.ItemsSource = m_CaliFreqParam.CalibrationFreqList;
            // Each number is passed through its string form to get the double that the numeric
            // boxes take.
            this.txtCfpFreqNum.Value = Double.Parse(m_SensorType.GetCalibrateFreq().GetFreqCount() + "");
            this.cmbCfpRangeUnit.SelectedItem = this.m_SensorType.GetCalibrateFreq().GetMageUnit();
            this.txtCfpDefaultMag.Value = Double.Parse(m_SensorType.GetCalibrateFreq().GetDefaultMage() + "");
            this.txtCfpStartFreq.Value = Double.Parse(m_SensorType.GetCalibrateFreq().GetStartFreq() + "");
            this.txtCfpEndFreq.Value = Double.Parse(m_SensorType.GetCalibrateFreq().GetEndFreq() + "");
            // Any spacing type other than Line shows as octave.
            if (m_SensorType.GetCalibrateFreq().GetCoiefType() == CoiefType.Line)
            {
                rbCfpLine.IsChecked = true;
            }
            else
            {
                rbCfpOctave.IsChecked = true;
            }
            // The octave combo is matched by the value's string form, and its SelectionChanged
            // handler parses the selection back with int.Parse.
            this.cmbOctaveList.SelectedItem = m_SensorType.GetCalibrateFreq().GetOctaveValue() + "";
            // Handlers are attached only after the controls are filled, so setting the boxes,
            // radio buttons and combos above doesn't write back to the sensor object.
            AddEvent();
        }

        private void AddEvent()
        {
            this.txtCfpFreqNum.KeyDown += new System.Windows.Input.KeyEventHandler(tbFreqNum_KeyDown);
            this.txtCfpFreqNum.LostFocus += new System.Windows.RoutedEventHandler(tbFreqNum_LostFocus);
            this.txtCfpDefaultMag.KeyDown += new System.Windows.Input.KeyEventHandler(txtCfpDefaultMag_KeyDown);
            this.txtCfpDefaultMag.LostFocus += new System.Windows.RoutedEventHandler(txtCfpDefaultMag_LostFocus);
            this.txtCfpStartFreq.KeyDown += new System.Windows.Input.KeyEventHandler(txtCfpStartFreq_KeyDown);
            this.txtCfpStartFreq.LostFocus += new System.Windows.RoutedEventHandler(txtCfpStartFreq_LostFocus);
            this.txtCfpEndFreq.KeyDown += new System.Windows.Input.KeyEventHandler(txtCfpEndFreq_KeyDown);
            this.txtCfpEndFreq.LostFocus += new System.Windows.RoutedEventHandler(txtCfpEndFreq_LostFocus);
            this.cmbOctaveList.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cmbOctaveList_SelectionChanged);
            this.rbCfpLine.Checked += new RoutedEventHandler(rbCfpLine_Checked);
            this.rbCfpOctave.Checked += new RoutedEventHandler(rbCfpOctave_Checked);
            btnCreateFreq.Click += new RoutedEventHandler(btnCreateFreq_Click);
        }

        private void RemoveEvent()
        {
            // Removing with a new delegate works because delegates compare equal when they have
            // the same target and method.
            this.txtCfpFreqNum.KeyDown -= new System.Windows.Input.KeyEventHandler(tbFreqNum_KeyDown);
            this.txtCfpFreqNum.LostFocus -= new System.Windows.RoutedEventHandler(tbFreqNum_LostFocus);
            this.txtCfpDefaultMag.KeyDown -= new System.Windows.Input.KeyEventHandler(txtCfpDefaultMag_KeyDown);
            this.txtCfpDefaultMag.LostFocus -= new System.Windows.RoutedEventHandler(txtCfpDefaultMag_LostFocus);
            this.txtCfpStartFreq.KeyDown -= new System.Windows.Input.KeyEventHandler(txtCfpStartFreq_KeyDown);
            this.txtCfpStartFreq.LostFocus -= new System.Windows.RoutedEventHandler(txtCfpStartFreq_LostFocus);
            this.txtCfpEndFreq.KeyDown -= new System.Windows.Input.KeyEventHandler(txtCfpEndFreq_KeyDown);
            this.txtCfpEndFreq.LostFocus -= new System.Windows.RoutedEventHandler(txtCfpEndFreq_LostFocus);
            this.cmbOctaveList.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(cmbOctaveList_SelectionChanged);
            this.rbCfpLine.Checked -= new RoutedEventHandler(rbCfpLine_Checked);
            this.rbCfpOctave.Checked -= new RoutedEventHandler(rbCfpOctave_Checked);
            btnCreateFreq.Click -= new RoutedEventHandler(btnCreateFreq_Click);
        }

        private void tbFreqNum_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter commits the count at once by running the lost-focus logic, without the user
            // leaving the box.
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                this.tbFreqNum_LostFocus(sender, e);
            }
        }
        private void tbFreqNum_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Valid counts are 1 to 24; anything else shows a warning and the count is reset to
            // the number of items that exist.
            // A fractional value does not parse and counts as zero, so it gets the warning too.
            int value;
            int.TryParse(this.txtCfpFreqNum.Value.ToString(), out value);
            if (value <= 0 || value > 24)
            {
                FenbeVel.WpfUtil.WinMsgBox(37953, FenbeVel.DHMsgBoxIcon.Warning);
                this.m_SensorType.GetCalibrateFreq().SetFreqCount(this.m_SensorType.GetCalibrateFreq().GetCalibrateFreqItems().Count);
                return;
            }
            // A valid count is applied to the model, then the grid and the count box are refreshed
            // from it, so the box shows whatever count the model ends up with.
            m_SensorType.GetCalibrateFreq().SetFreqCount(value);
            ResetDatagridItemSource();
        }

        private void txtCfpDefaultMag_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                this.txtCfpDefaultMag_LostFocus(sender, e);
            }
        }
        private void txtCfpDefaultMag_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Written through without a range check here; a zero is only flagged later by
            // CheckParam.
            m_SensorType.GetCalibrateFreq().SetDefaultMage((float)txtCfpDefaultMag.Value);
        }

        private void txtCfpStartFreq_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                this.txtCfpStartFreq_LostFocus(sender, e);
            }
        }
        private void txtCfpStartFreq_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            // Start and end are stored separately without comparing them; CheckParam flags a start
            // at or above the end.
            m_SensorType.GetCalibrateFreq().SetStartFreq((float)txtCfpStartFreq.Value);
        }

        private void txtCfpEndFreq_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                this.txtCfpEndFreq_LostFocus(sender, e);
            }
        }

        private void txtCfpEndFreq_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            m_SensorType.GetCalibrateFreq().SetEndFreq((float)txtCfpEndFreq.Value);
        }

        private void rbCfpLine_Checked(object sender, RoutedEventArgs e)
        {
            // Each radio button writes its spacing type only when it becomes checked.
            m_SensorType.GetCalibrateFreq().SetCoiefType(CoiefType.Line);
        }
        private void rbCfpOctave_Checked(object sender, RoutedEventArgs e)
        {
            m_SensorType.GetCalibrateFreq().SetCoiefType(CoiefType.Octave);
        }

        private void cmbOctaveList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skipped when nothing is selected.
            if (cmbOctaveList.SelectedItem != null)
            {
                m_SensorType.GetCalibrateFreq().SetOctaveValue(int.Parse(cmbOctaveList.SelectedItem.ToString()));
            }
        }


        //校频率项参数
        /// <summary>
        /// 编辑幅值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbMage_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                // The event args are passed as null; the lost-focus handler only uses the sender.
                this.tbMage_LostFocus(sender, null);
            }
        }

        private void tbMage_LostFocus(object sender, System.EventArgs e)
        {
            // The sender is a text box inside a grid row whose data context is that row's
            // CalibrateSystemFreq; anything else is ignored.
            TextBox tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }
            if (!(tb.DataContext is CalibrateSystemFreq))
            {
                return;
            }
            CalibrateSystemFreq item = tb.DataContext as CalibrateSystemFreq;
            string value = tb.Text;
            float result = 0.0f;
            // Both the row, for display, and its underlying item are updated; text that doesn't
            // parse as a number leaves both unchanged.
            if (Single.TryParse(value, out result))
            {
                item.Mage = result;
                item.item.SetMage(result);
            }
        }
       

        private void tbFreq_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                this.tbFreq_LostFocus(sender, null);
            }
        }
        private void tbFreq_LostFocus(object sender, System.EventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }
            if (!(tb.DataContext is CalibrateSystemFreq))
            {
                return;
            }
            CalibrateSystemFreq item = tb.DataContext as CalibrateSystemFreq;
            string value = tb.Text;
            float result = 0.0f;
            if (Single.TryParse(value, out result))
            {
                item.Freq = result;
                item.item.SetFreq(result);
            }
            // Sorting and rebuilding run even when the text didn't parse, so after every commit
            // the grid is rebuilt in sorted order and every row object is replaced.
            m_SensorType.GetCalibrateFreq().Sort();
            ResetDatagridItemSource();
        }

        private void Image_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Image img = sender as Image;

            // Clicking the image toggles the row between used (1) and unused (0) on both the row
            // and its item; any value other than 1 becomes 1.
            CalibrateSystemFreq item = img.DataContext as CalibrateSystemFreq;

            if (item.IsUse == 1)
            {
                item.IsUse = 0;
                item.item.SetIsUse(false);
            }
            else
            {
                item.IsUse = 1;
                item.item.SetIsUse(true);
            }
        }

        private void ResetDatagridItemSource()
        {
            // Refills the existing row collection from the model's items, then shows the model's
            // count.
            m_CaliFreqParam.Init(m_SensorType.GetCalibrateFreq().GetCalibrateFreqItems());
            this.txtCfpFreqNum.Value = m_SensorType.GetCalibrateFreq().GetFreqCount();
        }

        private void btnCreateFreq_Click(object sender, RoutedEventArgs e)
        {
            // Regenerates the point list in the model, then offers to add the reference frequency
            // if the new list lacks it; the rows are rebuilt either way.
            m_SensorType.GetCalibrateFreq().AutoProduce();
            if (!m_SensorType.GetCalibrateFreq().IsExistRefFreq(m_RefFreq))
            {
                if (FenbeVel.DHMsgBox.Show(40512, FenbeVel.DHMsgBoxIcon.Question, null, false, 9))
                {
                    m_SensorType.GetCalibrateFreq().AddRefFreq(m_RefFreq);
                }
            }
            ResetDatagridItemSource();
        }

        public string CheckParam(float refFreq)
        {
            // Checks the values currently shown, not the model, and returns one localized message
            // per failed check, each followed by a semicolon; an empty string means every check
            // passed.
            string res = "";
            bool isExist = false;
            foreach (CalibrateSystemFreq freq in m_CaliFreqParam.CalibrationFreqList)
            {
                // Exact float comparison: the reference frequency must equal a row's frequency
                // exactly, so 159.2 against 159.20001 does not count.
                if (freq.Freq == refFreq)
                {
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                res += MultiLanguage.GetText(37966) + ";";
            }
            // Same 1 to 24 range as the count box handler.
            if (this.txtCfpFreqNum.Value <= 0 || this.txtCfpFreqNum.Value > 24)
            {
                res += MultiLanguage.GetText(37993) + ";";
            }
            if (this.txtCfpDefaultMag.Value == 0)
            {
                res += MultiLanguage.GetText(37987) + ";";
            }
            if (this.txtCfpStartFreq.Value == 0)
            {
                res += MultiLanguage.GetText(37988) + ";";
            }
            // Equal values fail too, for example a start of 100 and an end of 100.
            if (this.txtCfpStartFreq.Value >= this.txtCfpEndFreq.Value)
            {
                res += MultiLanguage.GetText(37989) + ";";
            }
            return res;
        }

        public void SaveParam()
        {
            // Only the magnitude unit is saved here; the other settings were already written to
            // the model as they were edited.
            m_SensorType.GetCalibrateFreq().SetMageUnit(this.cmbCfpRangeUnit.SelectedItem.ToString());
        }

        public void Dispose()
        {
            // Empties the grid rows and detaches the handlers attached in Init.
            m_CaliFreqParam.Dispose();
            RemoveEvent();
        }
    }
}
