/*
 * Background drawer whose DrawBackGround override is empty, so it paints nothing on the given
 * Graphics.
 */
using System.Drawing;

namespace Display
{
    /// <summary>
    /// 绘制背景
    /// </summary>
    public class DrawBackGround_Base : IDrawBackGround
    {
        public GraphAttribute m_Graph;
        public SingleLineArea m_SingleLineArea;

        public override void DrawBackGround(Graphics graph)
        {
        }
    }
}
