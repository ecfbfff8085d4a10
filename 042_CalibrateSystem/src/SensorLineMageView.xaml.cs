/*
 * Edits the linear table of one sensor type. SetParam stores the SensorBase and must come before
 * Init, which builds the grid wrapper from the table's items and fills the count, Ms2 and G boxes.
 * Each box commits on Enter or when it loses focus. A new count or the create button changes the
 * table, and ResetDataGrid then reloads the wrapper from the table's items. The Ms2 and G boxes
 * stay in step because setting one reads the other back from the table.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenbeVel;
using ObdeVio;
using System;

namespace CalibrateSystem
{
	public partial class SensorLineMageView : UserControl, IDisposable
    {
        private SensorBase m_SensorType;
        /// <summary>
        /// Wrapper whose LinearAmplitudeList feeds the grid; ResetDataGrid calls Init on this same
        /// object rather than making a new one, so ItemsSource is set only once.
        /// </summary>
        private WpfLineMage m_LineMageParam;

        public SensorLineMageView()
        {
            this.InitializeComponent();
        }

        public void SetParam(SensorBase _Sensor)
        {
            m_SensorType = _Sensor;
        }

        public void Init()
        {
            // Unhooking first keeps a repeated Init from attaching each handler twice.
            RemoveEvent();

            m_LineMageParam = new WpfLineMage(m_SensorType.GetLineMage().GetLineMageItem());
            lineGrid.ItemsSource = m_LineMageParam.LinearAmplitudeList;

            // Going through the float's text keeps a value like 9.8 as 9.8 in the double box,
            // where a direct widening would give 9.80000019073486.
            txtLmpMageCount.Value = double.Parse(m_SensorType.GetLineMage().GetMageCount().ToString());
            txtMs2.Value = double.Parse(m_SensorType.GetLineMage().GetMs2Value().ToString());
            txtG.Value = double.Parse(m_SensorType.GetLineMage().GetGValue().ToString());

            AddEvent();
        }


        private void ResetDataGrid()
        {
            m_LineMageParam.Init(m_SensorType.GetLineMage().GetLineMageItem());
        }

        private void AddEvent()
        {
            txtLmpMageCount.KeyDown += new KeyEventHandler(txtLmpMageCount_KeyDown);
            txtLmpMageCount.LostFocus += new RoutedEventHandler(txtLmpMageCount_LostFocus);

            txtMs2.KeyDown += new KeyEventHandler(txtMs2_KeyDown);
            txtMs2.LostFocus += new RoutedEventHandler(txtMs2_LostFocus);

            txtG.KeyDown += new KeyEventHandler(txtG_KeyDown);
            txtG.LostFocus += new RoutedEventHandler(txtG_LostFocus);

            btnCreateLine.Click += new RoutedEventHandler(btnCreateLine_Click);
        }

        private void RemoveEvent()
        {
            txtLmpMageCount.KeyDown -= new KeyEventHandler(txtLmpMageCount_KeyDown);
            txtLmpMageCount.LostFocus -= new RoutedEventHandler(txtLmpMageCount_LostFocus);

            txtMs2.KeyDown -= new KeyEventHandler(txtMs2_KeyDown);
            txtMs2.LostFocus -= new RoutedEventHandler(txtMs2_LostFocus);

            txtG.KeyDown -= new KeyEventHandler(txtG_KeyDown);
            txtG.LostFocus -= new RoutedEventHandler(txtG_LostFocus);

            btnCreateLine.Click -= new RoutedEventHandler(btnCreateLine_Click);
        }

        private void txtLmpMageCount_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits the same way as leaving the box.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.txtLmpMageCount_LostFocus(sender, e);
            }
        }

        private void txtLmpMageCount_LostFocus(object sender, RoutedEventArgs e)
        {
            // Goes through the text of the double, so a fractional value does not parse and counts as zero.
            // Zero or negative counts are ignored and the table is left as it is.
            int iCount;
            int.TryParse(txtLmpMageCount.Value.ToString(), out iCount);
            if (iCount > 0)
            {
                m_SensorType.GetLineMage().SetMageCount(iCount);
                ResetDataGrid();
            }
        }

        private void txtMs2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.Return)
                return;
            else
                this.txtMs2_LostFocus(sender, e);
        }

        private void txtMs2_LostFocus(object sender, RoutedEventArgs e)
        {
            // An unchanged value returns early, so passing focus through the box leaves the table
            // untouched.
            if (m_SensorType.GetLineMage().GetMs2Value() == txtMs2.Value)
                return;

            m_SensorType.GetLineMage().SetMs2Value((float)(txtMs2.Value));
            // After Ms2 is set, G is read back from the table, so the G box shows what the table
            // now holds.
            txtG.Value = double.Parse(m_SensorType.GetLineMage().GetGValue().ToString());
        }

        private void txtG_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != System.Windows.Input.Key.Return)
                return;
            else
                this.txtG_LostFocus(sender, e);
        }

        private void txtG_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_SensorType.GetLineMage().GetGValue() == txtG.Value)
                return;

            m_SensorType.GetLineMage().SetGValue((float)(txtG.Value));
            // Mirrors the Ms2 handler: set G, then show the table's Ms2 in its box.
            txtMs2.Value = double.Parse(m_SensorType.GetLineMage().GetMs2Value().ToString());
        }

        private void datagridG_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Null is passed as the event data because the lost-focus handler only uses the
                // sender.
                datagridG_LostFocus(sender,null);
            }
        }

        private void datagridG_LostFocus(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Only a text box whose row is a CalibrateSystemLine is handled; any other sender is
            // ignored.
            if (textBox == null || !(textBox.DataContext is CalibrateSystemLine))
                return;

            CalibrateSystemLine line = textBox.DataContext as CalibrateSystemLine;
            string gvalue = textBox.Text;
            float fg = 0f;
            // Text that is not a float leaves the row and its item unchanged, yet the table is
            // still sorted and the grid reloaded. A valid value goes both on the row and on its
            // LineItem.
            if (float.TryParse(gvalue, out fg))
            {
                line.G = fg;
                line.LineItem.SetGValue(fg);
            }
            // The table is sorted after the edit and the grid reloaded from its items, so the rows
            // follow the table's new order.
            m_SensorType.GetLineMage().Sort();
            ResetDataGrid();
        }


        private void btnCreateLine_Click(object sender, RoutedEventArgs e)
        {
            m_SensorType.GetLineMage().AutoProduce();
            // The grid is reloaded after AutoProduce so that it shows what the table now holds.
            ResetDataGrid();
        }

        /// <summary>
        /// Returns an empty string when both the count and G are non-zero. Otherwise each zero
        /// field adds its localised text followed by a semicolon, so both at zero gives
        /// text1;text2;.
        /// </summary>
        public string CheckParam()
        {
            string strErrorInfo = "";
            if (txtLmpMageCount.Value == 0)
                strErrorInfo += MultiLanguage.GetText(37990) + ";";

            if (txtG.Value == 0)
                strErrorInfo += MultiLanguage.GetText(37991) + ";";

            return strErrorInfo;
        }

        /// <summary>
        /// Init must have run before this, because the wrapper is created there.
        /// </summary>
        public void Dispose()
        {
            m_LineMageParam.Dispose();
            RemoveEvent();
        }
    }
}
