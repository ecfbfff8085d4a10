/*
 * Base ProcessZoom builder; CreateModel returns null unless a subclass overrides it.
 */
namespace Display
{
    public class ICreateProcessZoom_Builder
    {
        public MiddleData m_MiddleData = null;

        public virtual ProcessZoom CreateModel(BaseLineController singleline)
        {
            return null;
        }

    }
}
