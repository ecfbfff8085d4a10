/*
 * Base X grid builder; subclasses override CreateModel, whose default returns null.
 */
namespace Display
{
    public class ICreateDrawXGrid_Builder
    {
        public MiddleData m_MiddleData = null;
        //子类重载
        public virtual DrawGridX CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
