/*
 * Base builder for Y-grid drawers. The default CreateModel returns null.
 */
using System.Windows.Forms;

namespace Display
{
    public class ICreateDrawYGrid_Builder
    {
        public MiddleData m_MiddleData;

        public virtual DrawGridY CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
