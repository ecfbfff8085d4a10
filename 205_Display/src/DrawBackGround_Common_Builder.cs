/*
 * Creates the background drawer for one line. With detached lines, every line gets its own
 * DrawBackGround_Common; otherwise only the line whose area index is 0 gets one and every other
 * line receives null. A created drawer is given the line's graph attribute and line area.
 */
using System.Runtime.CompilerServices;
namespace Display
{
    using Algorithm;

    /// <summary>
    /// 标准的曲线绘图背景
    /// </summary>
    public class DrawBackGround_Common_Builder : IDrawBackGround_Builder
    {           
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IDrawBackGround CreateModel(BaseLineController singleline)
        {
            DrawBackGround_Base DrawBackGround = null;

            if (m_MiddleData.m_bLineDetach)
            {
                DrawBackGround = new DrawBackGround_Common();
            }
            else
            {
                if (singleline.GetLineArea().GetLineIndex() == 0)
                {
                    DrawBackGround = new DrawBackGround_Common();
                }
            }

            if (DrawBackGround == null)
            {
                return null;
            }

            DrawBackGround.m_Graph = singleline.GetGraphAttribute();       
            DrawBackGround.m_SingleLineArea = singleline.GetLineArea();

            return DrawBackGround;
        }
    }
}
