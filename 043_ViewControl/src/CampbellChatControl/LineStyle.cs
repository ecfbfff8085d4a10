/*
 * Holds the colour, width and dash pattern of a line; defaults are black, 1.0 and DashStyle.Solid,
 * the enum's zero value. WinChartStyle's drawing takes only LineColor from its axis and grid
 * styles.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CampbellChatControl
{
    /// <summary>
    /// 线型类型
    /// </summary>
    public class LineStyle
    {
        private System.Drawing.Color m_LineColor=Color.Black;
        private float m_LineThickness = 1.0f;
        private DashStyle m_LinePattern;
        public float Thickness
        {
            get { return m_LineThickness; }
            set { m_LineThickness = value; }
        }
        public virtual DashStyle Pattern
        {
            get { return m_LinePattern; }
            set { m_LinePattern = value; }
        }
        public virtual Color LineColor
        {
            get { return m_LineColor; }
            set { m_LineColor = value; }
        }
    }
}
