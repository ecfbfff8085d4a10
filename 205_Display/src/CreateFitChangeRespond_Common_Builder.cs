
/*
 * Builds a FitChangeRespond and returns it as an IRespond. It combines the builder's chat and
 * middle data with the line's draw information and coordinate data.
 */
namespace Display
{
    public class CreateFitChangeRespond_Common_Builder: ICreateFitChangeRespond_Type_Builder
    {
        public override IRespond CreateModel(BaseLineController singleline)
        {
            FitChangeRespond g = new FitChangeRespond();

            // Both values are passed as they stand on the base builder, so the caller sets them
            // before CreateModel.
            g.SetChat(m_Chat);
            g.SetMiddleData(m_MiddleData);
            g.SetDrawInfromation(singleline.GetDrawGraph().m_DrawInformation);
            g.SetLineCoordData(singleline.GetLineCoordData());

            return g;
        }
    }
}
