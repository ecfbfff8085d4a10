/*
 * Base Y coordinate value drawer builder; its default CreateModel returns null.
 */
namespace Display
{
    public class ICreateDrawYCoordValue_Builder
    {
        public MiddleData m_MiddleData = null;
        //子类重载
        public virtual DrawCoordValueBase CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
