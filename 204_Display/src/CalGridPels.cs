/*
 * Runs the X grid pixel calculation and then the Y one, skipping whichever calculator is null.
 */
using DisplayCommon;

namespace Display
{
    public class CalGridPels
    {
        public CalXGridPels m_CalXGridPels;
        public CalYGridPels m_CalYGridPels;
        public void CalPels()
        {
            if (null != m_CalXGridPels)
            {
                m_CalXGridPels.CalGridPels();
            }
            if (null != m_CalYGridPels)
            {
                m_CalYGridPels.CalGridPels();
            }
        }
    }
}
