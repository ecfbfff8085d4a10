/*
 * Bundles a cursor position starting at (0,0), a move flag, and an index starting at -1.
 */
namespace Display
{
    using System.Drawing;

  public  class CURSOR_MOVE
    {
        public Point ipPos = new Point();
        public bool bCursorMove = false;
        public int nCursorIndex = -1;

        public CURSOR_MOVE()
        {
            this.ipPos.X = this.ipPos.Y = 0;
        }
    }
}
