using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DH.Windows.Forms;
using DORVAREN.Demarcate;
using DORVAREN.Demarcate.SensorValue;
using Xunit;

namespace Tests.DemarcateLibTests
{
    // The sensor sensitivity item (SensorValueEventHandler with its SensorValueGridDisplayHelper): each template range is a
    // reference frequency with its standards, one grid row per standard (frequency in column 0, standard in column 1 and
    // the Tag); a reading goes to the row of the frequency and standard being calibrated, the sensitivity in column 4.
    public class SensorValueTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        [Fact]
        public void AReadingGoesToTheRowOfTheFrequencyBeingCalibrated()
        {
            Type type = typeof(DemarcateItem).Assembly.GetType("DORVAREN.Demarcate.SensorValue.SensorValueEventHandler");
            object handler = Activator.CreateInstance(type, true);
            object helper = Activator.CreateInstance(type.Assembly.GetType("DORVAREN.Demarcate.SensorValue.SensorValueGridDisplayHelper"), true);
            RowMergedGrid grid = new RowMergedGrid();
            for (int c = 0; c < 5; c++)
                grid.Columns.Add(new DataGridViewTextBoxColumn());
            foreach (int frequency in new[] { 80, 160 })
                grid.Rows[grid.Rows.Add(new object[] { frequency, "10" })].Tag = "10";
            helper.GetType().GetProperty("DataGrid").SetValue(helper, grid);
            helper.GetType().GetProperty("ExtendParameter").SetValue(helper, new SensorValueTemplateExtendParameter());
            type.GetProperty("GridHelper").SetValue(handler, helper);
            type.GetProperty("DemarcateFixedValue").SetValue(handler, 160);
            type.GetProperty("DemarcatingStandardValue", Any | BindingFlags.DeclaredOnly).SetValue(handler, 10f);
            type.GetMethod("FillGrid", Any, null, new[] { typeof(List<float>) }, null).Invoke(handler, new object[] { new List<float> { 2f, 5f } });

            Assert.Equal(string.Format("{0:F3}", 2.5f), grid.Rows[1].Cells[4].Value);
            Assert.Null(grid.Rows[0].Cells[4].Value);
        }
    }
}
