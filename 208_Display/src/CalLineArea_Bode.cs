/*
 * Runs the inherited area layout only when middle data exists, then hides the X zoom display
 * because the X axis shows frequency.
 */
namespace Display
{
    public class CalLineArea_Bode : CalLineArea_Self
    {

        public override void CalArea()
        {
            if (m_MiddleData != null)
            {
                base.CalArea();
                //X轴显示频率，不显示坐标自动缩放
                m_PelsPosition.m_bShowZoomX = false;
            }
        }
    }
}
