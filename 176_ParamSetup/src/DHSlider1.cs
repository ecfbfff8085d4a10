/*
 * Subclasses Slider and adds nothing, so it behaves as a plain Slider.
 */
using System.Windows;
using System.Windows.Controls;

namespace ParamSetup
{
    public class DHSlider1 : Slider
    {
        public DHSlider1()
        {
        }
    }
}
