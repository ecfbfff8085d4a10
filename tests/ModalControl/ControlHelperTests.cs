using System.Windows.Forms;
using Algorithm;
using PelviFen;
using Xunit;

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
    }
}
