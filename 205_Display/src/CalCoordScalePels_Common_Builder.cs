/*
 * Returns a new CalCoordScalePels on each call; the line controller argument is never read, so
 * nothing is configured.
 */
using System.Windows.Forms;

namespace Display
{
    public class CalCoordScalePels_Common_Builder : ICalCoordScalePels_Builder
    {
        //建立実体
        public override CalCoordScalePels CreateModel(BaseLineController singleline)
        {
            CalCoordScalePels calcoordscalepels = new CalCoordScalePels();
            return calcoordscalepels;
        }

    }
}
