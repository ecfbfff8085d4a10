/*
 * Exposes Minimum, Maximum and Value as bindable properties of a user control and mirrors them
 * onto the inner Slider named slider. Data flows both ways: each property callback pushes the new
 * number into the inner slider, and the inner slider's ValueChanged handler writes user drags back
 * into Value. A layout handler keeps the tick spacing at a quarter of the current range.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ParamSetup
{
    public partial class DHSlider : UserControl
    {
        public DHSlider()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Defaults to 0.0, and change callbacks run only on a real change, so the inner slider
        /// keeps its own minimum until this is set to another value.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(DHSlider), new UIPropertyMetadata(0.0, MinimumPropertyChangedCallback));
        
        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }
        public static void MinimumPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DHSlider slider = (d as DHSlider);
            slider.slider.Minimum = (double)e.NewValue;
        }

        public static readonly DependencyProperty MaximumProperty =
    DependencyProperty.Register(
    name: "Maximum",
    propertyType: typeof(double),
    ownerType: typeof(DHSlider),
    typeMetadata: new UIPropertyMetadata(10.0, MaximumPropertyChangedCallback));
        
        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static void MaximumPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DHSlider slider = (d as DHSlider);
            slider.slider.Maximum =(double)e.NewValue;
        }

        public static readonly DependencyProperty ValueProperty =
    DependencyProperty.Register(
    name: nameof(Value),
    propertyType: typeof(double),
    ownerType: typeof(DHSlider),
    typeMetadata: new UIPropertyMetadata(defaultValue: 0.0, propertyChangedCallback: ValueChangedCallback));
      
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        /// <summary>
        /// After a drag, slider_ValueChanged sets Value, which lands here and assigns the same
        /// number back; WPF raises no change for an equal value, so the round trip stops.
        /// </summary>
        public static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DHSlider slider = (d as DHSlider);
            slider.slider.Value = slider.Value; 



        }

        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            this.Value = e.NewValue;
        }

        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void label2_LayoutUpdated(object sender, EventArgs e)
        {
            // Splits the range into four equal steps, e.g. 0 to 10 gives 2.5 with ticks at 0, 2.5,
            // 5, 7.5 and 10; it reruns on every layout pass.
            slider.TickFrequency = (slider.Maximum - slider.Minimum)/4;
        }
    }
}
