/*
 * Base for CalUnitPels builders; it holds MiddleData, and CreateModel returns null unless
 * overridden.
 */
namespace Display
{
    public class ICreateCalUnitPels_Builder
    {
        public MiddleData m_MiddleData;
        public virtual CalUnitPels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
