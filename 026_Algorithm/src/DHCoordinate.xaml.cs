/*
 * Shows four numeric readouts (Y1, Y2, dT and dY), each held as a string dependency property. Each
 * property's change callback reformats the new value through GetFloat and writes the result into a
 * matching named text element from the XAML. Data flows one way only, from property to text, and
 * nothing here reads the text back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZalneBex;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// DHCoordinate.xaml 的交互逻辑
    /// </summary>
    public partial class DHCoordinate : UserControl
    {
        public DHCoordinate()
        {
            // Builds the XAML tree, which creates the named text elements such as Y1Coor that the
            // change callbacks write into.
            InitializeComponent();
        }
        /// <summary>
        /// Registered under the name Y1, while the CLR wrapper is Y1Value. The default empty string
        /// does not raise the callback, so the text keeps its XAML value until a different value is
        /// set.
        /// </summary>
        public static readonly DependencyProperty Y1Property = DependencyProperty.Register("Y1", typeof(string), typeof(DHCoordinate), new PropertyMetadata("", OnIsY1Changed));
        public string Y1Value
        {
            get { return (string)this.GetValue(Y1Property); }
            set {  this.SetValue(Y1Property,value); }
        }
        public static readonly DependencyProperty Y2Property = DependencyProperty.Register("Y2", typeof(String), typeof(DHCoordinate), new PropertyMetadata("", OnIsY2Changed));
        public string Y2Value
        {
            get { return (string)this.GetValue(Y2Property); }
            set { this.SetValue(Y2Property,value); }
        }
        public static readonly DependencyProperty dTProperty = DependencyProperty.Register("dT", typeof(string), typeof(DHCoordinate), new PropertyMetadata("", OnIsDTChange));
        public string DeltaT
        {
            get { return (string)this.GetValue(dTProperty); }
            set { this.SetValue(dTProperty,value); }
        }

        public static readonly DependencyProperty dYProperty = DependencyProperty.Register("dY", typeof(string), typeof(DHCoordinate), new PropertyMetadata("", OnIsDYChange));
        public string DeltaY
        {
            get { return (string)this.GetValue(dYProperty); }
            set { this.SetValue(dYProperty, value); }
        }

        private static void OnIsDTChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast succeeds because this callback is registered only for DHCoordinate.
            var control = d as DHCoordinate;
            control.dTCoor.Text = GetFloat(e);
        }

        private static void OnIsDYChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as DHCoordinate;
            control.dYCoor.Text = GetFloat(e);
        }

        private static void OnIsY1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as DHCoordinate;
            control.Y1Coor.Text = GetFloat(e);
        }

        private static void OnIsY2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as DHCoordinate;
            control.Y2Coor.Text = GetFloat(e);
        }

        /// <summary>
        /// Gives the text shown for any of the four properties, so all readouts share one format.
        /// </summary>
        private static string GetFloat(DependencyPropertyChangedEventArgs e)
        {
            double aa;
            // Convert.ToString turns a null NewValue into an empty string, which fails to parse,
            // as does text like "abc". Both cases fall through to "0.000". A value like "3.14159"
            // parses and goes to ExtFun.ToString with 4 and "f".
            if (Double.TryParse(Convert.ToString(e.NewValue), out aa))
            {
                return ExtFun.ToString(aa, 4, "f");
            }
            return "0.000";
        }


       
    }
}
