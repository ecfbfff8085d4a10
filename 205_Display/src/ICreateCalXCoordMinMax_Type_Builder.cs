/*
 * Base builder for coordinate min-max models; CreateModel returns null unless overridden.
 */
namespace Display
{
    public class ICreateCalXCoordMinMax_Type_Builder
    {
        public MiddleData m_MiddleData;

        public virtual GetCoordMinMax CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
