/*
 * Builds a LineAreaMove responder for a line by handing it the shared MiddleData and chat plus the
 * line's area, position, coordinate data and conditions.
 */
namespace Display
{
    public class CreateLineMove_Common_Builder : ICreateLineAreaMove_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            LineAreaMove move = new LineAreaMove();
            move.SetMiddleData(m_MiddleData);
            move.SetLineArea(singleline.GetLineArea());
            move.SetChat(m_Chat);
            move.SetPelsPosition(singleline.GetPelsPosition());
            move.SetLineCoordData(singleline.GetLineCoordData());
            move.SetOriginDatacondition(singleline.GetOriginDataCondition());
            move.SetCondition(singleline.GetCondition());
            // The max/min handler is hooked only when the line's Y min/max calculator is a
            // CalYCoordMinMax; otherwise no handler is attached here.
            CalYCoordMinMax cal = singleline.m_CalInformation.m_GetCoordYMinMax as CalYCoordMinMax;
            if (cal != null)
            {
                move.EventGetLineMaxMin += cal.GetLineMaxMin;
            }

            return move;
        }
    }
}
