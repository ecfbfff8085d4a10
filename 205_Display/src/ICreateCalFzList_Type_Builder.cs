/*
 * Base builder holding MiddleData; the default CreateModel returns null unless it is overridden.
 */
namespace Display
{
    public class ICreateCalFzList_Type_Builder
    {
        public MiddleData m_MiddleData;
        public virtual CalFzList CreateModel(BaseLineController singleline)
        {
            return null;
        }
       
    }
}
