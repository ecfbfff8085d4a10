/*
 * Base builder that keeps middle data; CreateModel returns null unless overridden.
 */
namespace Display
{
    public class ICalCoordScalePels_Builder
    {
        public MiddleData m_MiddleData;

        public virtual CalCoordScalePels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
