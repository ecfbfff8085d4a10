/*
 * Base for X-axis scale drawer builders. CreateModel yields null unless overridden, as
 * CreateDrawXCoordScale_XY_Builder does.
 */
using System.Windows.Forms;

namespace Display
{
    //------横坐标数据画图----------------
    public class ICreateDrawXCoordScale_Builder
    {
        public MiddleData m_MiddleData;
        
        public virtual DrawCoordScaleBase CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
