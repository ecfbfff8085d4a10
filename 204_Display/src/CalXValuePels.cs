/*
 * Measures and places axis label text in pixels for the X axis. GetXValuePels does nothing here
 * and is virtual. CalScaleValueRect sizes a label and centers it horizontally on a point.
 */
using System.Drawing;

namespace Display
{
    public class CalXValuePels : CalValuePels//計算X軸文字位置(像素）
    {
        public virtual void GetXValuePels()//GetXValuePels()
        {
        }

        /// <summary>
        /// 計算軸文字顯示區域(像素）
        /// </summary>
        protected void CalScaleValueRect(Graphics graph, string strData, Point ipPos, out Rectangle rect)
        {
            rect = new Rectangle();
            SizeF sizef = graph.MeasureString(strData, m_Graph.m_lfCoordX);
            rect.Width = (int)sizef.Width;
            rect.Height = (int)sizef.Height;
            // The left edge sits half the text width left of the anchor. For example, a
            // 40-pixel-wide label at X 100 starts at 80.
            rect.X = (int)(ipPos.X - sizef.Width / 2);
            rect.Y = ipPos.Y;
        }
    }
}
