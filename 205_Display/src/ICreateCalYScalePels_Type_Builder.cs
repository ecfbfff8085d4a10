/*
 * Base Y scale calculator builder; its default CreateModel returns null unless a subclass
 * overrides it.
 */
using Display;

namespace Display
{
    public class ICreateCalYScalePels_Type_Builder
    {
        public MiddleData m_MiddleData = null;
        //子类重载
        public virtual CalYScalePels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
