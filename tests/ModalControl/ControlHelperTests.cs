using System.Drawing;
using System.Windows.Forms;
using Algorithm;
using PelviFen;
using Xunit;
using DF = Tests.DisplayFacadeTests.DisplayFacadeTests;

namespace Tests.ModalControlTests
{
    public class ControlHelperTests
    {
        [Fact]
        public void DD2DC_PairsXWithY_AndEmptyGivesNull()
        {
            dcomplex[] c = ControlHelper.DD2DC(new double[] { 1, 2 }, new double[] { 5, 6, 7 });
            Assert.Equal(2, c.Length);
            Assert.Equal(2, c[1].re);
            Assert.Equal(6, c[1].im);
            Assert.Null(ControlHelper.DD2DC(new double[0], new double[] { 1 }));
        }

        [Fact]
        public void CheckStatus_CheckingOneSubItemUnchecksItsSiblings()
        {
            ToolStripMenuItem coord = new ToolStripMenuItem("coord");
            ToolStripMenuItem lin = new ToolStripMenuItem("lin") { Checked = true };
            ToolStripMenuItem log = new ToolStripMenuItem("log");
            coord.DropDownItems.Add(lin);
            coord.DropDownItems.Add(log);

            Assert.True(ControlHelper.CheckStatus(log));
            Assert.False(lin.Checked);
            // a second click unchecks it and leaves the others as they are
            Assert.False(ControlHelper.CheckStatus(log));
            Assert.False(lin.Checked);
        }

        [Fact]
        public void RemoveMenuItem_AndCheckStatus_PassOverASeparator()
        {
            ToolStripMenuItem coord = new ToolStripMenuItem("coord");
            ToolStripMenuItem lin = new ToolStripMenuItem("lin") { Checked = true };
            ToolStripMenuItem log = new ToolStripMenuItem("log");
            coord.DropDownItems.Add(lin);
            coord.DropDownItems.Add(new ToolStripSeparator());
            coord.DropDownItems.Add(log);
            Assert.True(ControlHelper.CheckStatus(log));
            Assert.False(lin.Checked);

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(new ToolStripMenuItem("copy"));
            menu.Items.Add(new ToolStripSeparator());
            menu.Items.Add(new ToolStripMenuItem("save"));
            Assert.True(menu.RemoveMenuItem("save", null));
            Assert.Equal(2, menu.Items.Count);
        }

        // A flat curve, whose values are all equal, is drawn as it is rather than stretched to infinity.
        [Fact]
        public void GetIPosByAutoYCoord_KeepsAFlatCurve()
        {
            using (Panel panel = new Panel { Size = new Size(400, 300) })
            {
                ModeChat chat = ModeChat.CreateCommonChat(panel.Handle, new Rectangle(0, 0, 400, 300));
                chat.m_Parent = panel;
                Assert.True(DF.AddLine(chat, null, DF.TimeSignal()));
                dcomplex[] data = ControlHelper.DD2DC(new double[] { 1, 2, 3 }, new double[] { 2, 2, 2 });

                Assert.NotNull(ControlHelper.GetIPosByAutoYCoord(chat, data));
                Assert.Equal(2, data[1].im);
                chat.CloseChat();
            }
        }
    }
}
