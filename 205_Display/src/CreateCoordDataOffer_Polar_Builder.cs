/*
 * Creates the coordinate data offer for a polar line, choosing its class by the condition's Y data
 * type. It gives the offer the line's condition, origin data condition, coordinate data and pixel
 * position.
 */
namespace Display
{
    public class CreateCoordDataOffer_Polar_Builder :ICreateCoordDataOffer_Type_Builder
    {
        public override CoordDataOffer CreateModel(BaseLineController singlelinecontroller)
        {
            CoordDataOffer cdo = null;

            Condition con = singlelinecontroller.GetCondition();
            // Types 0 and 2 both give a polar offer, and type 1 gives the XY analysis offer.
            switch (con.m_YDataType)
            {

                case 0:
                    cdo = new CoordDataOffer_Polar();
                    break;
                case 1:
                    cdo = new CoordDataOffer_XY_Analysis();
                    break;
                case 2:
                    cdo = new CoordDataOffer_Polar();
                    break;
            }

            cdo.m_Condition = singlelinecontroller.GetCondition();
            cdo.m_OriginDataCondition = singlelinecontroller.GetOriginDataCondition();
            cdo.m_LineCoordData = singlelinecontroller.GetLineCoordData();
            cdo.m_PelsPosition = singlelinecontroller.GetPelsPosition();

            return cdo;
        }
    }
    
}
