using System.Drawing;
using Display;
using Xunit;

namespace Tests.ViewFunctionTests
{
    public class DrawGridTests
    {
        [Fact]
        public void VerticalGridLinesSpanThePlotHeight()
        {
            DrawGridX_Common grid = new DrawGridX_Common();
            grid.m_Graph = new GraphAttribute();
            grid.m_Graph.m_clrGrid = Color.Black;
            grid.m_Graph.m_BoldGrid = 1;
            grid.m_Graph.m_LineStyleGrid = 0;
            grid.m_SingleLineArea = new SingleLineArea();
            grid.m_SingleLineArea.m_FrtPoint = new Point(50, 5);    // top
            grid.m_SingleLineArea.m_FlbPoint = new Point(0, 45);    // bottom
            grid.m_PelsPosition = new PelsPosition();
            grid.m_PelsPosition.m_aXGridPels.Add(new Point(20, 0));
            using (Bitmap bmp = new Bitmap(50, 50))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                grid.DrawX(g);
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(20, 25).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(20, 2).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(30, 25).ToArgb());
            }
        }
    }
}
