/*
 * Builds a FitChangeRespond, gives it this builder's m_Chat and middle data plus the line's draw
 * information and coordinate data, and returns it as an IRespond.
 */
namespace Display
{
public class CreateFitChangeRespond_XY_Builder : ICreateFitChangeRespond_Type_Builder
{
    public override IRespond CreateModel(BaseLineController singleline)
    {
        FitChangeRespond fitChangeRespond = new FitChangeRespond();
        fitChangeRespond.SetChat(m_Chat);
        fitChangeRespond.SetMiddleData(m_MiddleData);
        fitChangeRespond.SetDrawInfromation(singleline.GetDrawGraph().m_DrawInformation);
        fitChangeRespond.SetLineCoordData(singleline.GetLineCoordData());
        return fitChangeRespond;
    }
}
}
