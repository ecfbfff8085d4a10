using System;
using System.Windows.Data;

namespace ViewControl
{
	/// <summary>
	/// Checks a radio button when the bound value's text equals the parameter, ignoring case; a
	/// null value means unchecked.
	/// </summary>
	public class RadioConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
			{
				return false;
			}
			string checkValue = value.ToString();
			string targetValue = parameter.ToString();
			return checkValue.Equals(targetValue, StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Returns the parameter when the button is checked; an unchecked button leaves the source
		/// alone.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value is bool && !(bool)value)
			{
				return Binding.DoNothing;
			}
			return parameter;
		}
	}
}
