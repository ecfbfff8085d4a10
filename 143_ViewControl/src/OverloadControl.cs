/*
 * A user-painted, double-buffered control that passes each of its own resize events to the
 * OverLoadSizeChange callback, with the control as the argument.
 */
using System;
using System.Windows.Forms;

namespace ViewControl
{
    public class OverloadControl : BaseControl
    {
        /// <summary>
        /// When this is null, resizes are ignored.
        /// </summary>
        public EventSizeChange OverLoadSizeChange;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public OverloadControl()
        {
            // Painting all in WM_PAINT into a back buffer avoids flicker on redraw.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.Resize += new EventHandler(OverloadControl_Resize);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OverloadControl_Resize(object sender, EventArgs e)
        {
            if (OverLoadSizeChange != null)
            {
                OverLoadSizeChange(sender as Control);
            }
        }

        public delegate void EventSizeChange(Control control);
    }
}
