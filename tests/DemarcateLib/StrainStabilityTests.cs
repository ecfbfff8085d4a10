using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Algorithm;
using Channel;
using DH.Windows.Forms;
using DORVAREN.Demarcate;
using Xunit;

namespace Tests.DemarcateLibTests
{
    // The strain stability item (StabilityEventHandler): at each interval every selected channel reads the largest
    // standard and then the low one, in channel order; the difference of the two readings at the first interval is
    // the channel's baseline, and each later interval's drift from it is judged (error in column 4, red when failed).
    public class StrainStabilityTests
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        [Fact]
        public void EachChannelsDriftIsTakenFromItsOwnBaseline()
        {
            Type type = typeof(DemarcateItem).Assembly.GetType("DORVAREN.Demarcate.StrainValueStability.StabilityEventHandler");
            ADemarcateEventHandler handler = (ADemarcateEventHandler)Activator.CreateInstance(type, true);
            Channel_Key first = new Channel_Key { m_nMachineID = 1, m_nMacChnID = 1 };
            Channel_Key second = new Channel_Key { m_nMachineID = 1, m_nMacChnID = 2 };
            RowMergedGrid grid = new RowMergedGrid();
            for (int c = 0; c < 6; c++)
                grid.Columns.Add(new DataGridViewTextBoxColumn());
            foreach (Channel_Key channel in new[] { first, second })
            {
                for (int interval = 0; interval < 2; interval++)
                    grid.Rows[grid.Rows.Add()].Tag = channel;
            }
            handler.DataGrid = grid;
            handler.CurrentDemarcateItem = new DemarcateItem();
            handler.SelectedChannel = new List<Channel_Key> { first, second };
            type.GetProperty("StabilityIntervals", Any).SetValue(handler, new List<int> { 0, 1 });
            type.GetProperty("MaxScope", Any).SetValue(handler, 1000);
            MethodInfo fillGrid = type.GetMethod("FillGrid", Any | BindingFlags.DeclaredOnly, null, new[] { typeof(Signal), typeof(float) }, null);

            Signal[] signals = new Signal[2];
            for (int i = 0; i < 2; i++)
            {
                signals[i] = new Signal();
                signals[i].SetMacAndChnID(0, i + 1, 1, i + 1, 0);
            }
            // the first channel reads 1000 and 0, the second 2000 and 0, at both intervals
            for (int interval = 0; interval < 2; interval++)
            {
                type.GetField("m_intervalIndex", Any).SetValue(handler, interval);
                foreach (int standard in new[] { 1000, 0 })
                {
                    type.GetField("m_currentStandard", Any).SetValue(handler, standard);
                    type.GetField("m_completedChnCount", Any).SetValue(handler, 0);
                    for (int i = 0; i < 2; i++)
                        fillGrid.Invoke(handler, new object[] { signals[i], standard == 0 ? 0f : 1000f * (i + 1) });
                }
            }

            Assert.Equal(0f, Convert.ToSingle(grid.Rows[1].Cells[4].Value), 3);
            Assert.Equal(Color.Black, grid.Rows[1].Cells[5].Style.ForeColor);
            Assert.Equal(0f, Convert.ToSingle(grid.Rows[3].Cells[4].Value), 3);
        }
    }
}
