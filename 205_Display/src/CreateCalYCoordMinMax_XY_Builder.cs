/*
 * Chooses a CalYCoordMinMax variant for the Y axis from the Y scale type, the VA test flag and the
 * Y signal type. The chosen instance then receives the line's origin data condition, scale,
 * condition, coordinate data and pels position, plus the builder's MiddleData.
 */
using Display;
using System.Runtime.CompilerServices;

namespace Display
{
    public class CreateCalYCoordMinMax_XY_Builder : ICreateCalYCoordMinMax_Type_Builder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override GetCoordMinMax CreateModel(BaseLineController singleline)
        {
            Condition condition = singleline.GetCondition();
            SCALE_TYPE scaleType = condition.m_Scale.m_nYScaleType;
            CalYCoordMinMax calYCoordMinMax = null;
            switch (scaleType)
            {
                case SCALE_TYPE.SCALE_TYPE_DEFAULT:
                    // In default and auto scale, the static MiddleData.m_bVATest flag is checked
                    // first and overrides the other tests. It is read from the class, while the
                    // instance m_MiddleData is what gets stored.
                    if (MiddleData.m_bVATest)
                    {
                        calYCoordMinMax = new CalYCoordMinMax_VA_XY();
                    }
                    else if (condition.m_YSignalType != 26)
                    {
                        // Any Y signal type other than 26 gets the default variant, and 26 alone
                        // reaches CalYCoordMinMax_Transfer_RealIm.
                        calYCoordMinMax = new CalYCoordMinMax_Default();
                    }
                    else
                    {
                        calYCoordMinMax = new CalYCoordMinMax_Transfer_RealIm();
                    }
                    break;
                case SCALE_TYPE.SCALE_TYPE_AUTO:
                    if (MiddleData.m_bVATest)
                    {
                        calYCoordMinMax = new CalYCoordMinMax_VA_XY();
                    }
                    else
                    {
                        calYCoordMinMax = new CalYCoordMinMax_Auto_Serial();
                    }
                    break;
                case SCALE_TYPE.SCALE_TYPE_FIXED:
                    // Fixed scale ignores the VA flag and the signal type.
                    calYCoordMinMax = new CalYCoordMinMax_Fixed();
                    break;
            }
            // A scale type outside these three cases leaves calYCoordMinMax null, and this
            // assignment then throws NullReferenceException.
            calYCoordMinMax.m_OriginDataCondition = singleline.GetOriginDataCondition();
            // This is the same Scale object held by the condition assigned on the next line.
            calYCoordMinMax.m_Scale = singleline.GetCondition().m_Scale;
            calYCoordMinMax.m_Condition = singleline.GetCondition();
            calYCoordMinMax.m_LineCoordData = singleline.GetLineCoordData();
            calYCoordMinMax.m_PelsPosition = singleline.GetPelsPosition();
            calYCoordMinMax.m_MiddleData = m_MiddleData;
            return calYCoordMinMax;
        }
    }
}
