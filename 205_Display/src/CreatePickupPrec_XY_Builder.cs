/*
 * Builds a PickupPrec that pairs one X pickup with one Y pickup, each chosen from the axis types
 * in the line's condition. A log axis gets the log variant. A linear or unrecognised axis gets the
 * linear variant, or the VA variant when the static MiddleData.m_bVATest flag is set. After each
 * choice, the shared fields go on the base type, so every variant gets the same information, pixel
 * position and scale.
 */
namespace Display
{
    public class CreatePickupPrec_XY_Builder: ICreatePickupPrec_Type_Builder
    {
        public override PickupPrec CreateModel(BaseLineController singleline)
        {
            PickupPrec g = new PickupPrec();

            PickupX t_X = null;
            PickupY t_Y = null;
            Condition nCondition = singleline.GetCondition();
            AXIS_X_TYPE xtype = nCondition.m_nXType;
            AXIS_Y_TYPE ytype = nCondition.m_nYType;

            switch (xtype)
            {
                case AXIS_X_TYPE.AXIS_XTYPE_LOG:
                    t_X = new PickupX_Log();
                    break;
                case AXIS_X_TYPE.AXIS_XTYPE_LIN:
                // Default falls through with the linear case, so any X type other than log is
                // handled as linear.
                default:
                    // The flag is read from the MiddleData type itself, while the VA variant below
                    // takes the builder's m_MiddleData instance.
                    if (MiddleData.m_bVATest)
                    {
                        PickupX_VA_Lin t_tmpX = new PickupX_VA_Lin();
                        t_tmpX.m_MiddleData = m_MiddleData;
                        t_tmpX.m_OriginDataCondition = singleline.GetOriginDataCondition();
                        t_tmpX.m_LineArea = singleline.GetLineArea();
                        t_tmpX.m_CalXPels = 
                            singleline.GetCalXPels();
                        t_X = t_tmpX;
                    }
                    else
                    {
                        t_X = new PickupX_Lin();
                    }
                    break;
            }

            // These assignments follow the switch so that they apply to whichever X variant was
            // chosen.
            t_X.m_Information = singleline.GetInformation();
            t_X.m_PelsPosition = singleline.GetPelsPosition();
            t_X.m_Scale = singleline.GetCondition().m_Scale;
            g.m_PickupX = t_X;

            switch (ytype)
            {
                case AXIS_Y_TYPE.AXIS_YTYPE_LOG:
                    t_Y = new PickupY_Log();                    
                    break;
                case AXIS_Y_TYPE.AXIS_YTYPE_LIN:
                default:
                    if (MiddleData.m_bVATest)
                    {
                        // Unlike the X VA variant, the Y one needs only the origin data condition,
                        // with no middle data, line area or pixel calculator.
                        PickupY_VA_Lin t_tmpY = new PickupY_VA_Lin();
                        t_tmpY.m_OriginDataCondition = singleline.GetOriginDataCondition();
                        t_Y = t_tmpY;
                    }
                    else
                    {
                        t_Y = new PickupY_Lin();
                    }
                    break;
            }

            t_Y.m_PelsPosition = singleline.GetPelsPosition();
            t_Y.m_Information = singleline.GetInformation();
            t_Y.m_Scale = singleline.GetCondition().m_Scale;
            g.m_PickupY = t_Y;

            return g;
        }

    }
}
