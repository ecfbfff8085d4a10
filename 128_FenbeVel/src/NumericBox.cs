/*
 * A WPF text box for numeric entry keeps its text and a bindable double Value in step.
 * PreviewKeyDown filters key presses, and KeyUp re-parses the text to set IsValid and a red or
 * steel-blue border. Pressing Enter or losing focus commits the parsed text to Value. Every change
 * of Value passes through ResultChanged, which clamps it into Min..Max, rewrites the text with the
 * current Precision and raises ValueChanged; changing Max or Min pulls an out-of-range Value back
 * the same way.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenbeVel;
using ObdeVio;

namespace FenbeVel
{
	/// <summary>
	/// Numeric textbox to input numeric value
	/// </summary>
    public class NumericBox : TextBox
    {
        /// <summary>
        /// Set only by the KeyUp check. It is true from construction and keeps its last state while
        /// the text is empty or blank.
        /// </summary>
        public bool IsValid;

        /// <summary>
        /// Two-way by default, so a binding picks up values committed by Enter or lost focus. The
        /// default 0 matches the initial Text.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(NumericBox),
            new FrameworkPropertyMetadata((double)(0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(ResultChanged)));

        public static readonly DependencyProperty MaxProperty = DependencyProperty.Register("Max", typeof(double), typeof(NumericBox), new PropertyMetadata(double.MaxValue, new PropertyChangedCallback(NumericBox_MaxChanged)));
        public static readonly DependencyProperty MinProperty = DependencyProperty.Register("Min", typeof(double), typeof(NumericBox), new PropertyMetadata(double.MinValue, new PropertyChangedCallback(NumericBox_MinChanged)));
        public static readonly DependencyProperty IsIntegerProperty = DependencyProperty.Register("IsInteger", typeof(bool), typeof(NumericBox), new PropertyMetadata(false));
        public static readonly DependencyProperty IsNonnegativeProperty = DependencyProperty.Register("IsNonnegative", typeof(bool), typeof(NumericBox), new PropertyMetadata(false));

        /// <summary>
        /// The default -1 means no fixed decimal count; see PrecisionPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty PrecisionProperty = DependencyProperty.Register("Precision", typeof(int), typeof(NumericBox), new PropertyMetadata(-1, new PropertyChangedCallback(PrecisionPropertyChanged)));

        /// <summary>
        /// Shared parse target for the Enter, KeyUp and lost-focus handlers; each reads it right
        /// after its own TryParse.
        /// </summary>
        double d;

        static NumericBox()
        {
            // Makes WPF look up a default style keyed to NumericBox instead of the inherited
            // TextBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericBox), new FrameworkPropertyMetadata(typeof(NumericBox)));
        }

        public NumericBox()
        {
            this.ContextMenu = null;
            // Text starts as "0" to match the Value default; setting Text here does not change
            // Value.
            this.Text = "0";
            IsValid = true;

            this.KeyUp += new KeyEventHandler(NumericBox_KeyUp);
            this.LostFocus += new RoutedEventHandler(NumericBox_LostFocus);
            this.PreviewKeyDown += new KeyEventHandler(NumericBox_PreviewKeyDown);
        }
		/// <summary>
		/// key entering check 
		/// </summary>
        void NumericBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            // Stripping these prefixes reduces digit keys to one character: Key.D7 and Key.NumPad7
            // both become "7", while Key.A stays "A" and is rejected below.
            string keyString = key.ToString().Replace("NumPad", "").Replace("D", "");

            switch (key)
            {
                case Key.Return:
                    // Enter commits the text only if it parses, and the key is not marked handled.
                    if (double.TryParse(this.Text, out d))
                    {
                        this.SetValue(NumericBox.ValueProperty, d);
                    }
                    return;
                case Key.Back:
                case Key.Delete:
                case Key.Home:
                case Key.End:
                case Key.Left:
                case Key.Right:
                case Key.Tab:
                case Key.Subtract:
                case Key.OemMinus:
                case Key.Decimal:
                case Key.OemPeriod:
                    break;
                default:
                    // Any other key that is not a single digit is swallowed.
                    if (keyString.Length != 1 || !char.IsDigit(keyString, 0))
                    {
                        e.Handled = true;
                        return;
                    }
                    break;
            }

            // Decimal and minus keys got through the switch, but these flags can still block them.
            if (this.IsInteger && (key == Key.Decimal || key == Key.OemPeriod))
            {
                e.Handled = true;
                return;
            }
            if (this.IsNonnegative && (key == Key.Subtract || key == Key.OemMinus))
            {
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }

        void NumericBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Empty or blank text leaves IsValid and the border unchanged.
            if (string.IsNullOrEmpty(this.Text))
                return;
            if (this.Text.Trim() == "")
                return;

			if (double.TryParse(this.Text, out d))
			{
				this.IsValid = true;
				this.BorderBrush = Brushes.SteelBlue;
			}
			else
			{
				this.IsValid = false;
				this.BorderBrush = Brushes.Red;
				return;
			}	
        }

        private static void NumericBox_MaxChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            NumericBox nb = dobj as NumericBox;
            double val = Convert.ToDouble(e.NewValue);
            // This callback runs after the new Max is stored, so the Value set here reaches
            // ResultChanged with that Max in place and passes its check.
            if (nb.Value > val)
            {
                nb.Value = val;
                // Selects the replaced text so the clamped number is highlighted.
                nb.SelectAll();
            }
        }
		/// <summary>
		/// if minimum value changed, restrict the changd value
		/// </summary>
        private static void NumericBox_MinChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            NumericBox nb = dobj as NumericBox;
            double val = Convert.ToDouble(e.NewValue);
            if (nb.Value < val)
            {
                nb.Value = val;
                nb.SelectAll();
            }
        }
		/// <summary>
		/// lost focus check action
		/// </summary>
        void NumericBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Unparseable text is left as typed, and Value keeps its last value.
            if (double.TryParse(this.Text, out d))
            {
                this.SetValue(NumericBox.ValueProperty, d);
            }
        }

        public double Value
        {
            get
            {
                return (double)GetValue(ValueProperty);
            }
            set
            {
                // Bindings and direct SetValue calls bypass this setter, so ResultChanged also
                // formats the text.
                SetValue(ValueProperty, value);
                if (this.Precision > 0)
                    this.Text = ExtFun.ToString(value, this.Precision, "f");
                else
                    this.Text = value.ToString();
            }
        }

        public int Precision
        {
            get
            {
                return (int)GetValue(PrecisionProperty);
            }
            set
            {
                SetValue(PrecisionProperty, value);
            }
        }

        public bool IsInteger
        {
            get
            {
                return (bool)this.GetValue(IsIntegerProperty);
            }
            set
            {
                SetValue(IsIntegerProperty, value);
            }
        }

        public bool IsNonnegative
        {
            get
            {
                return (bool)this.GetValue(IsNonnegativeProperty);
            }
            set
            {
                SetValue(IsNonnegativeProperty, value);
            }
        }

        public double Max
        {
            get
            {
                return (double)this.GetValue(MaxProperty);
            }
            set
            {
                SetValue(MaxProperty, value);
            }
        }
        public double Min
        {
            get
            {
                return (double)GetValue(MinProperty);
            }
            set
            {
                SetValue(MinProperty, value);
            }
        }

        /// <summary>
        /// A plain CLR event, raised directly by OnValueChanged rather than routed through the
        /// element tree.
        /// </summary>
        public event RoutedEventHandler ValueChanged;

        protected void OnValueChanged(RoutedEventArgs e)
        {
            if (ValueChanged != null) ValueChanged(this, e);
        }

        /// <summary>
        /// Runs after each Value change. With Max 100 and a new value of 150, setting Value to 100
        /// re-enters this callback, which formats "100" and raises ValueChanged. The outer call
        /// then formats again from Value 100 and raises the event a second time.
        /// </summary>
        protected static void ResultChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            NumericBox nb = dobj as NumericBox;
            double v = (double)e.NewValue;

            if (v > nb.Max)
            {
                nb.Value = nb.Max;
                nb.SelectAll();
            }
            else if (v < nb.Min)
            {
                nb.Value = nb.Min;
                nb.SelectAll();
            }

            // Reuses the precision formatter, which reads nb.Value and ignores the event args, to
            // rewrite the text.
            PrecisionPropertyChanged(dobj, e);

            // Re-runs the text check so IsValid and the border match the newly written text; the
            // handler never reads its arguments, so nulls are accepted.
            nb.NumericBox_KeyUp(null, null);

            nb.OnValueChanged(new RoutedEventArgs());
        }

        /// <summary>
        /// Also called from ResultChanged. A Precision above 0 hands formatting to ExtFun.ToString
        /// with the "f" format, while 0 or below uses double.ToString.
        /// </summary>
        protected static void PrecisionPropertyChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            NumericBox nb = dobj as NumericBox;

            if (nb.Precision > 0)
                nb.Text = ExtFun.ToString(nb.Value, nb.Precision, "f");
            else
                nb.Text = nb.Value.ToString();
        }

        /// <summary>Whether the value is entered in scientific notation (YBHView sets it False).</summary>
        public bool IsNotianNumber { get; set; }
	}
}
