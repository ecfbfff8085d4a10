
/*
 * Picks the class that computes the X axis minimum and maximum for a line, based on the
 * condition's X scale type and the MiddleData.m_bVATest flag. It then connects that class to the
 * line's data. The default, auto and fixed scales each have a VA variant that is used when that
 * flag is set. Without the flag, the default scale splits further on the Y signal type, and any
 * other scale type falls back to the plain XY auto calculator. The chosen object receives the
 * origin data condition, scale, condition, line coordinate data and this builder's middle data.
 */
namespace Display
{
    public class CreateCalXCoordMinMax_XY_Builder : ICreateCalXCoordMinMax_Type_Builder
    {
        public override GetCoordMinMax CreateModel(BaseLineController singleline)
        {
            
            GetCoordMinMax getcoordminmax = null;
            Information info = singleline.GetInformation();
            SCALE_TYPE XAxisValueScaleType = singleline.GetCondition().m_Scale.m_nXScaleType;
            switch (XAxisValueScaleType)
            {
                case (SCALE_TYPE.SCALE_TYPE_DEFAULT):
                    if (MiddleData.m_bVATest == true)
                    {
                        getcoordminmax = new CalXCoordMinMax_XY_Auto_VA();
                    }
                    else
                    {
                        // Y signal type 26 selects the transform XY default calculator; every
                        // other type uses the plain default.
                        if (singleline.GetCondition().m_YSignalType == 26)
                        {
                            getcoordminmax = new CalXCoordMinMax_Default_Trans_XY();
                        }   
                        else
                        {
                            getcoordminmax = new CalXCoordMinMax_Default();
                        }
                    }
                    break;
                case (SCALE_TYPE.SCALE_TYPE_AUTO):

                    if (MiddleData.m_bVATest == true)
                    {
                        getcoordminmax = new CalXCoordMinMax_XY_Auto_VA();
                    }
                    else
                    {
                        getcoordminmax = new CalXCoordMinMax_XY_Auto();
                    }
                    break;

                case (SCALE_TYPE.SCALE_TYPE_FIXED):
                    if (MiddleData.m_bVATest == true)
                    {
                        getcoordminmax = new CalXCoordMinMax_Fixed_VA();
                    }
                    else
                    {
                        getcoordminmax = new CalXCoordMinMax_Fixed();
                    }
                    break;
               
                default:
                    getcoordminmax = new CalXCoordMinMax_XY_Auto();
                    break;
            }
            // Every branch sets getcoordminmax, so these assignments never see null.
            getcoordminmax.m_OriginDataCondition = singleline.GetOriginDataCondition();
            getcoordminmax.m_Scale = singleline.GetCondition().m_Scale;
            getcoordminmax.m_Condition = singleline.GetCondition();
            getcoordminmax.m_LineCoordData = singleline.GetLineCoordData();
            getcoordminmax.m_MiddleData = m_MiddleData;
            return getcoordminmax;
        }
    }
    
 
}
