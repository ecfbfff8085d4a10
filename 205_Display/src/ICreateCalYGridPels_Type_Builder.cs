/*
 * Base Y grid pixel builder; CreateModel returns null unless a subclass overrides it.
 */
namespace Display
{
    public class ICreateCalYGridPels_Type_Builder 
    {

        public MiddleData m_MiddleData = null;
        public virtual CalYGridPels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
