/*
 * Base class whose virtual background-drawing hook does nothing until overridden.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Display
{
    //画背景的接口类
    public class IDrawBackGround
    {
        public virtual void DrawBackGround(Graphics graph)
        {

        }
    }
}
