/*
 * Builds a ControlMove respond for one line controller, copying its condition, line area and pixel
 * position plus the builder's m_Chat into it, then adding draw information when available.
 */
using System.Windows.Forms;
namespace Display
{
    public class CreateControlMoveRespond_XY_Builder : ICreateControlMoveRespond_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            ControlMove controlMove = null;
            controlMove = new ControlMove();
            controlMove.SetCondition(singleline.GetCondition());
            controlMove.SetSingleLineArea(singleline.GetLineArea());
            controlMove.SetPelsPosition(singleline.GetPelsPosition());
            controlMove.SetChat(m_Chat);
            DrawGraph dg = singleline.GetDrawGraph();
            // Without a DrawGraph the draw information stays unset instead of being read through
            // null.
            if(dg != null)
            {
                controlMove.SetDrawInformation(dg.m_DrawInformation);
            }
            return controlMove;
        }
    }
}
