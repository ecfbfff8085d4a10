/*
 * Builds a log-X precision calculator only when the condition's X axis is logarithmic, and
 * otherwise returns null, so callers must handle a null result. Signal type 34 gets the SaoAmp
 * variant, which carries the condition. Every other type gets the plain class. Both receive the
 * line's information, coord data and scale.
 */
namespace Display
{
    public class CreateCalPrecisionLogX_Common_Builder : ICreateCalPrecisionLogX_Type_Builder
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override CalPrecisionLogX CreateModel(BaseLineController singleline)
        {
            Condition condition = singleline.GetCondition();
            CalPrecisionLogX precisionLogX = null;
            if (condition.m_nXType != AXIS_X_TYPE.AXIS_XTYPE_LOG)
            {
                return precisionLogX;
            }

            int signalType = condition.m_YSignalType;
            if (signalType != 34)
            {
                precisionLogX = new CalPrecisionLogX();
            }
            else
            {
                // Only this variant gets m_Condition, and it gets it before the shared fields are
                // set.
                CalPrecisionLogX_SaoAmp saoAmp = new CalPrecisionLogX_SaoAmp();
                saoAmp.m_Condition = condition;
                precisionLogX = saoAmp;
            }

            precisionLogX.m_Information = singleline.GetInformation();
            precisionLogX.m_LineCoordData = singleline.GetLineCoordData();
            precisionLogX.m_Scale = (singleline.GetCondition()).m_Scale;
            return precisionLogX;
        }
    }
}
