using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Algorithm;
using Channel;
using DH.Windows.Forms;
using DORVAREN.Demarcate;
using Xunit;

namespace Tests.DemarcateLibTests
{
    // The strain nonlinearity item (NonlinearEventSingleHandler, as StrainNonlinearHelper makes it): each averaged
    // reading goes to the handler's FillGrid at the standard being applied; at the largest standard the indications
    // are interpolated over the range and each point's error, relative to the full-scale reading, is judged against
    // the precision (verdict in column 5, red when failed).
    public class StrainNonlinearTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        [Fact]
        public void APointReadingFarBelowItsIndicationFails()
        {
            Type type = typeof(DemarcateItem).Assembly.GetType("DORVAREN.Demarcate.StrainNonlinear.NonlinearEventSingleHandler");
            ADemarcateEventHandler handler = (ADemarcateEventHandler)Activator.CreateInstance(type, true);
            Channel_Key channel = new Channel_Key { m_nMachineID = 1, m_nMacChnID = 3 };
            List<int> standards = new List<int> { 200, 400, 600, 800, 1000 };

            RowMergedGrid grid = new RowMergedGrid();
            for (int c = 0; c < 11; c++)
                grid.Columns.Add(new DataGridViewTextBoxColumn());
            foreach (int standard in standards)
            {
                int row = grid.Rows.Add();
                grid.Rows[row].Cells[1].Value = standard;
                grid.Rows[row].Cells[6].Value = -standard;
                grid.Rows[row].Tag = channel;
            }
            handler.DataGrid = grid;
            handler.CurrentDemarcateItem = new DemarcateItem();
            handler.Precision = 0.01f;
            handler.SelectedChannel = new List<Channel_Key> { channel };
            type.GetProperty("Standards", Any).SetValue(handler, standards);
            type.GetProperty("SelectedScope", Any).SetValue(handler, 1000);
            Type status = type.Assembly.GetType("DORVAREN.Demarcate.StrainNonlinear.NonlinearDecmarcateStatus");
            type.BaseType.GetField("m_decmarcateStatus", Any).SetValue(handler, Activator.CreateInstance(status, Any, null, new object[] { new List<int>(standards) }, null));
            PropertyInfo applied = typeof(AStrainDemarcateEventHandler).GetProperty("DemarcatingStandardValue", typeof(int));
            MethodInfo fillGrid = type.BaseType.GetMethod("FillGrid", Any, null, new[] { typeof(DataChangedEventArgs), typeof(float) }, null);

            Signal signal = new Signal();
            signal.SetMacAndChnID(0, 3, 1, 3, 0);
            // the reading at 400 lies 100 below its indication: -10 % of the full-scale reading
            foreach (int[] point in new[] { new[] { 0, 0 }, new[] { 200, 200 }, new[] { 400, 300 }, new[] { 600, 600 }, new[] { 800, 800 }, new[] { 1000, 1000 } })
            {
                applied.SetValue(handler, point[0]);
                fillGrid.Invoke(handler, new object[] { new DataChangedEventArgs(signal), (float)point[1] });
            }

            DataGridViewRow at400 = grid.Rows.Cast<DataGridViewRow>().Single(r => (int)r.Cells[1].Value == 400);
            DataGridViewRow at200 = grid.Rows.Cast<DataGridViewRow>().Single(r => (int)r.Cells[1].Value == 200);
            Assert.Equal(-10f, Convert.ToSingle(at400.Cells[4].Value), 3);
            Assert.Equal(Color.Red, at400.Cells[5].Style.ForeColor);
            Assert.Equal(Color.Black, at200.Cells[5].Style.ForeColor);
        }
    }
}
