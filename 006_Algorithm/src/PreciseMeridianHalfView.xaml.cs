/*
 * Variant of PreciseMeridianView that keeps the same input columns but swaps in the half-meridian
 * diagram once the control has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace Algorithm
{
    public class PreciseMeridianHalfView : PreciseMeridianView
    {
        public PreciseMeridianHalfView()
        {
            // The image is swapped on Loaded, after the base constructor has already set the
            // full-meridian diagram, so this image replaces that one.
            this.Loaded += (PreciseMeridianHalfView_Loaded);
        }

        private void PreciseMeridianHalfView_Loaded(object sender, RoutedEventArgs e)
        {
            this.diagramView.Source = DHNode.LoadConfigBitmapByLanguageType("Acoustics/PreciseMeridianHalfImage.png");
        }
    }
}
