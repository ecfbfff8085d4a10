/*
 * Edits the shock table of one sensor type, following the same pattern as the linear view.
 * SetParam stores the SensorBase, and Init, called after it, binds the grid to a WpfShockMage
 * built from the table's items and loads the count, Ms2 and G boxes. Edits commit on Enter or on
 * loss of focus, and any change to the count, to a row's G, or through the create button is
 * followed by ResetDataGrid. Setting Ms2 or G writes it to the table and shows the other value as
 * read back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using FenbeVel;
using ObdeVio;

namespace CalibrateSystem
{
	public partial class SensorShockMageView : UserControl, IDisposable
    {
        private SensorBase m_SensorType;
        /// <summary>
        /// Wrapper bound to the grid through ShockMageList; ResetDataGrid calls Init on this one
        /// object, so the grid's ItemsSource is assigned only in Init.
        /// </summary>
        private WpfShockMage m_ShockMageParam;

        public SensorShockMageView()
        {
            this.InitializeComponent();

        }

        public void SetParam(SensorBase _Sensor)
        {
            m_SensorType = _Sensor;
        }

        public void Init()
        {
            // m_SensorType must already be set through SetParam, since every value here comes from
            // its shock table.
            m_ShockMageParam = new WpfShockMage(m_SensorType.GetShockMage().GetShockMageItem());
            shockGrid.ItemsSource = m_ShockMageParam.ShockMageList;

            // Converting through text shows a float like 9.8 as 9.8 instead of its widened double
            // form.
            txtLmpMageCount.Value = double.Parse(m_SensorType.GetShockMage().GetMageCount().ToString());
            txtMs2.Value = double.Parse(m_SensorType.GetShockMage().GetMs2Value().ToString());
            txtG.Value = double.Parse(m_SensorType.GetShockMage().GetGValue().ToString());

            AddEvent();
        }


        private void ResetDataGrid()
        {
            m_ShockMageParam.Init(m_SensorType.GetShockMage().GetShockMageItem());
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
            // Enter runs the same commit as leaving the box.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                this.txtLmpMageCount_LostFocus(sender, e);
            }
        }

        private void txtLmpMageCount_LostFocus(object sender, RoutedEventArgs e)
        {
            // A fractional value is not a valid count. Counts of zero or below are ignored.
            int iCount;
            int.TryParse(txtLmpMageCount.Value.ToString(), out iCount);
            // Only a positive whole count changes the table, and the grid is then rebuilt from the
            // table's items.
            if (iCount > 0)
            {
                m_SensorType.GetShockMage().SetMageCount(iCount);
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
            // Equal values return early, so merely leaving the box does not write to the table.
            if (m_SensorType.GetShockMage().GetMs2Value() == txtMs2.Value)
                return;

            m_SensorType.GetShockMage().SetMs2Value((float)(txtMs2.Value));
            // The G box is refreshed from the table after Ms2 changes, so both boxes match the
            // table.
            txtG.Value = double.Parse(m_SensorType.GetShockMage().GetGValue().ToString());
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
            if (m_SensorType.GetShockMage().GetGValue() == txtG.Value)
                return;

            m_SensorType.GetShockMage().SetGValue((float)(txtG.Value));
            // Same exchange in the other direction: G is written, and Ms2 is read back and shown.
            txtMs2.Value = double.Parse(m_SensorType.GetShockMage().GetMs2Value().ToString());
        }

        private void datagridG_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // The lost-focus handler reads only the sender, so no event data is passed.
                datagridG_LostFocus(sender,null);
            }
        }

        private void datagridG_LostFocus(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Any sender that is not a text box on a CalibrateSystemShock row is ignored.
            if (textBox == null || !(textBox.DataContext is CalibrateSystemShock))
                return;

            CalibrateSystemShock Shock = textBox.DataContext as CalibrateSystemShock;
            string gvalue = textBox.Text;
            float fg = 0f;
            // A float that parses is stored on the row and on its ShockItem. Otherwise both stay
            // unchanged, but the table is still sorted and reloaded below.
            if (float.TryParse(gvalue, out fg))
            {
                Shock.G = fg;
                Shock.ShockItem.SetGValue(fg);
            }
            // After the sort the grid is rebuilt, so the rows appear in the table's order.
            m_SensorType.GetShockMage().Sort();
            ResetDataGrid();
        }


        private void btnCreateLine_Click(object sender, RoutedEventArgs e)
        {
            m_SensorType.GetShockMage().AutoProduce();
            ResetDataGrid();
        }

        /// <summary>
        /// An empty result means both the count and G are non-zero. Each zero field appends its
        /// localised message and a semicolon.
        /// </summary>
        public string CheckParam()
        {
            string strErrorInfo = "";
            if (txtLmpMageCount.Value == 0)
                strErrorInfo += MultiLanguage.GetText(38000) + ";";

            if (txtG.Value == 0)
                strErrorInfo += MultiLanguage.GetText(38001) + ";";

            return strErrorInfo;
        }

        public void Dispose()
        {
            // The wrapper is made in Init, so Dispose expects Init to have run.
            m_ShockMageParam.Dispose();
            RemoveEvent();
        }
    }
}
