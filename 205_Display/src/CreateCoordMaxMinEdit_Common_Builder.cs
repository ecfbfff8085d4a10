/*
 * Builds the coordinate max/min edit responder for a line. It passes in the line's condition,
 * area, origin condition and coordinate data, and uses the chat as the view controller.
 */
using Display;

namespace Display
{
    public class CreateCoordMaxMinEdit_Common_Builder : ICreateCoordMaxMinEdit_Type_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            bool sampleX = true;
            int type = singleline.GetCondition().m_YDataType;
            // Only Y data type 0 turns sample-X editing off; every other type keeps it on.
            if (type == 0)
                sampleX = false;

            CoordMaxMinEdit respond = new CoordMaxMinEdit();
            respond.m_bSampleXEdit = sampleX;
            respond.SetCondition(singleline.GetCondition());
            respond.SetSingleLineArea(singleline.GetLineArea());
            respond.SetViewController(m_Chat);
            respond.SetOriginDataCondition(singleline.GetOriginDataCondition());
            respond.SetLineCoordData(singleline.GetLineCoordData());

            DrawGraph draw = singleline.GetDrawGraph();
            // Without a draw graph the drawing coordinate is simply left unset.
            if (draw != null)
                respond.SetDrawCoordinate(draw.GetDrawCoordinate());

            return respond;
        } // end_fun
    } // end_class
} // end_namespace
