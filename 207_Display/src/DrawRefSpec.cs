using System.Drawing;

namespace Display
{
    /// <summary>
    /// 基准谱线、门阀线的画刷：按像素点连成折线
    /// </summary>
    public class DrawRefSpec
    {
        public void Draw(Graphics g, Point[] aPels, Color clr)
        {
            //不足两点无法成线
            if (g == null || aPels == null || aPels.Length < 2)
                return;
            using (Pen pen = new Pen(clr))
            {
                g.DrawLines(pen, aPels);
            }
        }
    }
}
