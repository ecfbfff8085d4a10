/*
 * Base Y unit builder holding middle data; its default CreateModel returns null.
 */
using Display;

namespace Display
{
    public class ICreateGetYUnit_Type_Builder
    {
        public MiddleData m_MiddleData = null;
        //子类重载
        public virtual GetUnit CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
