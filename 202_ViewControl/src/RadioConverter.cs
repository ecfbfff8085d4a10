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
		/// Returns the parameter even when the button is unchecked.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return parameter;
		}
	}
}
