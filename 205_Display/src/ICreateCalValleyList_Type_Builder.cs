/*
 * Base valley-list builder; CreateModel returns null unless a subclass overrides it.
 */
namespace Display
{
    public class ICreateCalValleyList_Type_Builder
    {
        public MiddleData m_MiddleData = null;

        public virtual CalValleyList CreateModel(BaseLineController singleline)
        {

            return null;
        }
    }
}
