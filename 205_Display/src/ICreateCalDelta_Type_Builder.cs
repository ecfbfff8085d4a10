/*
 * Base builder for delta calculators: subclasses override CreateModel, and this default returns
 * null.
 */
namespace Display
{
    public class ICreateCalDelta_Type_Builder
    {
        public MiddleData m_MiddleData;
        //デルタ算出用実体
        public virtual CalDelta CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
