/*
 * Chooses the formatter for a line's Y coordinate values. Mantissa Y axes get the exponent
 * formatter at once. Otherwise, the measure type in the origin data's Y-axis condition decides: 56
 * or 57 give the simple NTP-time formatter. Failing that, the static VA test flag selects the VA
 * formatter, which is given that Y-axis condition, over the default one. The base builder returns
 * null.
 */
namespace Display
{
    using System.Runtime.CompilerServices ;


    
    public class ICreateGetStringValue_YCoordValue_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual GetStringValue CreateModel( BaseLineController singleline )
        {
            return null;
        }
        public MiddleData m_MiddleData;
    }

    public class CreateGetStringValue_YCoordValue_Common_Builder : ICreateGetStringValue_YCoordValue_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override GetStringValue CreateModel( BaseLineController singleline )
        {
            GetStringValue getstringvalue = null ;
            Condition condition = singleline.GetCondition() ;
            AXIS_Y_TYPE nDispType = condition.m_nYType ;
            // The mantissa check comes first, so the origin data condition is never read for such
            // axes.
            if( nDispType == AXIS_Y_TYPE.AXIS_YTYPE_MANT )
            {
                getstringvalue = new Display.GetStringValue_Exponent();
                return getstringvalue ;
            }

            OriginDataCondition cond = singleline.GetOriginDataCondition() ;

            int nMeasureType = cond.m_YAxisDataCondition.m_nMeasureType ;

            // The measure type outranks the VA flag: type 56 in VA test mode still gets the
            // NTP-time formatter.
            if( nMeasureType == 56 || nMeasureType == 57 )
            {
                Display.GetStringValue_NTPTime_Simple tempValue = new GetStringValue_NTPTime_Simple() ;
                getstringvalue = tempValue ;
            }
            else if( true == MiddleData.m_bVATest )
            {
                GetStringValue_VA tempValue = new GetStringValue_VA() ;
                tempValue.m_Condition = cond.m_YAxisDataCondition ;
                getstringvalue = tempValue ;
            }
            else
            {
                getstringvalue = new Display.GetStringValue_YDefault() ;
            }

            return getstringvalue ;
        }
    }

}
