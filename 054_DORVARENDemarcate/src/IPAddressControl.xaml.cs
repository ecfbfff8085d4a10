/*
 * Edits an IPv4-style address in four text boxes. Each box is cut down to digits and capped at 255
 * whenever its text changes. Typing a period, or filling three digits, moves focus to the next
 * box. The moveNext flag is shared by the handlers of the first three boxes, so a period that
 * already moved focus out of one box does not also move it out of the next. Text joins the four
 * parts with dots or splits them apart.
 */
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using System;

namespace DORVAREN.Demarcate
{
	public partial class IPAddressControl : UserControl
	{
		/// <summary>
		/// Set when a period key has just moved focus forward; the tb2 and tb3 handlers skip their
		/// own advance while it is set.
		/// </summary>
		private bool moveNext;
		private string _text;

		public IPAddressControl()
		{
			InitializeComponent();
			this.Loaded += new System.Windows.RoutedEventHandler(IPAddressControl_Loaded);
		}

		void IPCheck(TextBox tb)
		{
			if (!string.IsNullOrWhiteSpace(tb.Text))
			{
				// The text is trimmed and every non-digit is dropped: "3a00" becomes "300", which
				// the check below turns into "255". A digit string too long for int also fails
				// TryParse and becomes "255".
				tb.Text = GetNumber(tb.Text.Trim());

				if (tb.Text.Length > 0)
				{
					int segment;
					if (!int.TryParse(tb.Text, out segment) || segment > 255)
					{
						tb.Text = "255";
					}
				}
			}
			// The caret goes to the end because replacing the text would otherwise move it.
			tb.CaretIndex = tb.Text.Length;
		}

		string GetNumber(string str)
		{
			StringBuilder SB = new StringBuilder();
			foreach (char var in str)
			{
				if (var >= '0' && var <= '9')
				{
					SB.Append(var);
				}
			}

			string XX = SB.ToString();
			SB = null;
			return XX;
		}

		private void IPAddressControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			tb1.Focus();
		}

		private void tb_TextChanged(object sender, TextChangedEventArgs e)
		{
			IPCheck(sender as TextBox);
		}

		private void tb1_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.OemPeriod || e.Key == Key.Decimal)
			{
				tb2.Focus();
				tb2.SelectAll();
				e.Handled = true;
				moveNext = true;
			}
			else
			{
				moveNext = false;
			}
		}

		private void tb2_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.OemPeriod || e.Key == Key.Decimal)
			{
				if (!moveNext)
				{
					tb3.Focus();
					tb3.SelectAll();
					e.Handled = true;
					moveNext = true;
				}
				else
				{
					// The period arrived while moveNext was set, so it only clears the flag.
					moveNext = false;
				}
			}
			else
			{
				moveNext = false;
			}
		}

		private void tb3_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.OemPeriod || e.Key == Key.Decimal)
			{
				tb4.Focus();
				tb4.SelectAll();
				e.Handled = true;
			}
		}

		/// <summary>
		/// 文本
		/// </summary>
		public string Text
		{
			get
			{
				// Empty boxes give "...".
				_text = tb1.Text + "." + tb2.Text +
						"." + tb3.Text + "." + tb4.Text;
				return _text;
			}
			set
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					// Null or blank input clears all four boxes, since "..." splits into four
					// empty parts.
					value = "...";
				}
				var item = value.Split(new char[] { '.' });
				// Any value without exactly four dot-separated parts is ignored, and the boxes
				// keep their contents.
				if (item.Length != 4) return;
				tb1.Text = item[0];
				tb2.Text = item[1];
				tb3.Text = item[2];
				tb4.Text = item[3];
				_text = value;
				item = null;
			}
		}

		private void tb1_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			TextBox tb = sender as TextBox;
			// Three digits is the longest a segment can be, so focus moves on automatically.
			if (tb.Text.Length == 3)
			{
				tb2.Focus();
				tb2.SelectAll();
				e.Handled = true;
			}
		}

		private void tb2_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			TextBox tb = sender as TextBox;
			if (tb.Text.Length == 3 && !moveNext)
			{
				tb3.Focus();
				tb3.SelectAll();
				e.Handled = true;
			}
		}

		private void tb3_PreviewKeyUp(object sender, KeyEventArgs e)
		{
			TextBox tb = sender as TextBox;
			if (tb.Text.Length == 3 && !moveNext)
			{
				tb4.Focus();
				tb4.SelectAll();
				e.Handled = true;
			}
		}
	}
}
