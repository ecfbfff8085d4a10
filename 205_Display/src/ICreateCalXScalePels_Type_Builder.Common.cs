/*
 * Base builder for CalXScalePels whose CreateModel returns null unless a subclass overrides it.
 */
using System.Windows.Forms;

namespace Display
{
    public class ICreateCalXScalePels_Type_Builder
    {
        public MiddleData m_MiddleData;

        public virtual CalXScalePels CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
