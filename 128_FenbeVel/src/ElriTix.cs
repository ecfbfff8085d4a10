using System.Windows.Interop;
using System.Windows.Media;
using System.Windows;
using System.Drawing;
using System.Drawing.Imaging;

namespace FenbeVel
{
    /// <summary>
    /// Color dialog helpers.
    /// </summary>
    public static class ElriTix
    {
        /// <summary>
        /// Shared color dialog.
        /// </summary>
        public static System.Windows.Forms.ColorDialog Dialog = new System.Windows.Forms.ColorDialog();
        /// <summary>
        /// Shows the dialog preset with the given color and returns the dialog color.
        /// </summary>
        /// <param name="color">color value</param>
        /// <returns>Dialog color</returns>
        public static System.Windows.Media.Color GetColor(int color)
        { 
            System.Drawing.Color clr; 
            // The int is read as ARGB, e.g. 0xFF0000FF is opaque blue. The dialog result is
            // ignored, so cancelling returns the preset colour.
            Dialog.Color = System.Drawing.Color.FromArgb(color); 
            Dialog.ShowDialog();
            clr = Dialog.Color; 
            return System.Windows.Media.Color.FromArgb(clr.A, Dialog.Color.R, Dialog.Color.G, Dialog.Color.B);
        }
        
        /// <summary>
        /// Shows the dialog preset with the given color and returns the selected color.
        /// </summary>
        /// <param name="color">color value</param>
        /// <returns>Selected color, or the given color if the dialog was cancelled</returns>
        public static System.Windows.Media.Color GetColor(System.Windows.Media.Color color)
        {
            System.Drawing.Color clr;

            // Dialog is shared, so the preset must be set on every call or the last caller's
            // colour would show.
            Dialog.Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);

            if (Dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                clr = Dialog.Color;
                return System.Windows.Media.Color.FromArgb(clr.A, Dialog.Color.R, Dialog.Color.G, Dialog.Color.B);
            }
            else
            {
                // On cancel the caller's colour is returned unchanged, including its alpha.
                return color;
            }
        }
        
        /// <summary>
        /// Creates a brush from an ARGB value.
        /// </summary>
        /// <param name="color">color value</param>
        /// <returns>Color</returns>
        public static System.Windows.Media.SolidColorBrush GetColorBrush(int color)
        {
            // Converts between the Windows Forms and WPF colour types by copying the A, R, G and B
            // bytes.
            System.Drawing.Color clr = System.Drawing.Color.FromArgb(color);
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(clr.A,clr.R,clr.G,clr.B));
        }
        
        /// <summary>
        /// Creates a brush from a drawing color.
        /// </summary>
        /// <param name="color">color value</param>
        /// <returns>Color</returns>
        public static System.Windows.Media.SolidColorBrush GetColorBrush(System.Drawing.Color color)
        {
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A,color.R,color.G,color.B));
        }
        
        /// <summary>
        /// Shows the dialog and returns the selected color as a brush.
        /// </summary>
        /// <param name="color">color value</param>
        /// <param name="brush">Brush</param>
        /// <returns>Color</returns>
        public static System.Windows.Media.SolidColorBrush GetColorBrush(ref int color,System.Windows.Media.Brush brush = null)
        {
            System.Drawing.Color clr;
            if (brush != null) 
            { 
                // Only a SolidColorBrush presets the dialog; any other brush leaves the colour
                // from the previous use of the shared dialog.
                Dialog.SetColor(brush); 
            } 
            if (Dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) 
            {
                // The ref argument gets the chosen colour as an ARGB int; on cancel it is set to
                // black's ARGB value and null is returned, so callers must check for null.
                color = Dialog.Color.ToArgb();
                clr = Dialog.Color; 
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(clr.A, Dialog.Color.R, Dialog.Color.G, Dialog.Color.B)); 
            } 
            color = System.Drawing.Color.Black.ToArgb();
            return null;
        }

        /// <summary>
        /// Set color for ColorDialog.
        /// </summary>
        /// <param name="dialog">Dialog</param>
        /// <param name="color">color</param>
        public static void SetColor(this System.Windows.Forms.ColorDialog dialog, System.Drawing.Color color)
        {
            dialog.Color = System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
        
        /// <summary>
        /// Set color for ColorDialog.
        /// </summary>
        /// <param name="dialog">Dialog</param>
        /// <param name="brush">Brush</param>
        public static void SetColor(this System.Windows.Forms.ColorDialog dialog, System.Windows.Media.Brush brush)
        {
            System.Windows.Media.SolidColorBrush clr; 
            // Brushes of other types leave the dialog colour unchanged.
            if (brush is System.Windows.Media.SolidColorBrush) 
            { 
                clr = brush as SolidColorBrush; 
                dialog.Color = System.Drawing.Color.FromArgb(clr.Color.A, clr.Color.R, clr.Color.G, clr.Color.B); 
            } 
        }
    }
}
