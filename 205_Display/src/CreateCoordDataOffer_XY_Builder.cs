/*
 * Builds the coordinate data provider for an XY line according to the condition's Y data type. It
 * then gives whichever provider was chosen the line's condition, origin data condition, coordinate
 * data and pixel position.
 */
using System.Windows.Forms;

namespace Display
{
    public class CreateCoordDataOffer_XY_Builder:ICreateCoordDataOffer_Type_Builder
    {
        //建立実体
        public override CoordDataOffer CreateModel(BaseLineController singlelinecontroller)
        {
            Condition condition = singlelinecontroller.GetCondition();
            CoordDataOffer coord = null;           
            CoordDataOffer_XY coordoffer_xy = null;
            CoordDataOffer_VA_XY coordoffer_xy_vasis = null;
            int value = condition.m_YDataType;
            switch (value)
            {
                // Types 0 and 2 take the same path. Under the VA test flag, the VA provider gets
                // this builder's chat object; otherwise, the plain XY provider gets the middle
                // data.
                case 0:
                case 2:
                    if (MiddleData.m_bVATest)
                    {
                        coordoffer_xy_vasis = new CoordDataOffer_VA_XY();
                        coordoffer_xy_vasis.m_Chat = m_Chat;
                        coord = coordoffer_xy_vasis;
                    }
                    else
                    {
                        coordoffer_xy = new CoordDataOffer_XY();
                        coord = coordoffer_xy;
                        coordoffer_xy.m_MiddleData = m_MiddleData;
                    }
                    break;
                case 1:
                    coord = new CoordDataOffer_XY_Analysis();
                    break;
            }
            // A Y data type other than 0, 1 or 2 matches no case and leaves coord null at this
            // point.
            coord.m_Condition = singlelinecontroller.GetCondition();
            coord.m_OriginDataCondition = singlelinecontroller.GetOriginDataCondition();
            coord.m_LineCoordData = singlelinecontroller.GetLineCoordData();
            coord.m_PelsPosition = singlelinecontroller.GetPelsPosition();
            return coord;
        }

    }
}
