/*
 * Base X axis drawer builder; CreateModel returns null unless a subclass overrides it.
 */
namespace Display
{
    public class ICreateDrawXCoordAxis_Builder 
    {
        public MiddleData m_MiddleData = null;

        public virtual DrawCoordAxisBase CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
