/*
 * Base for X-axis value drawer builders. Subclasses override CreateModel and read m_MiddleData,
 * and otherwise null is returned.
 */
using System.Windows.Forms;

namespace Display
{
    //------横坐标数据画图----------------
    public class ICreateDrawXCoordValue_Builder
    {
        public MiddleData m_MiddleData;
        
        public virtual DrawCoordValueBase CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
