/*
 * Base for CalRatioY builders; it holds MiddleData, and CreateModel returns null unless
 * overridden.
 */
namespace Display
{
    public class ICreateCalRatioY_Builder
    {
        public MiddleData m_MiddleData;
        public virtual CalRatioY CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
