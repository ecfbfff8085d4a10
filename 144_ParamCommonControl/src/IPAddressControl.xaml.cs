/*
 * Edits a dotted address as four separate boxes and keeps them in step with the Text dependency
 * property both ways. Typing runs tb_TextChanged, which cleans the box, rebuilds Text and raises
 * IpAddressChangedEvent; setting Text from outside runs TextPropertyChanged, which splits it back
 * into the boxes. m_IsNeedCallBack keeps the first path from re-entering the second, and detaching
 * the box handlers keeps the second from re-entering the first. Key handlers move focus forward on
 * a period key or after three characters.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using ObdeVio;

namespace ParamCommonControl
{
    /// <summary>
    /// IPAddressControl.xaml 的交互逻辑
    /// </summary>
    public partial class IPAddressControl : UserControl
    {
        /// <summary>
        /// Set when a period press has just moved focus on from tb1 or tb2; while set, the next
        /// box's key-up handler skips its three-character jump, so the key-up of that same press
        /// cannot move focus a second time when the new box already holds three characters.
        /// </summary>
        private bool moveNext;

        public IPAddressControl()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(IPAddressControl_Loaded);
        }

        /// <summary>
        /// 当IP控制改变后触发的事件
        /// </summary>
        public event Action IpAddressChangedEvent;


        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(IPAddressControl), new FrameworkPropertyMetadata("", new PropertyChangedCallback(TextPropertyChanged)));


        /// <summary>
        /// Keeps only numeric characters and caps the value at 255, e.g. "3a00" becomes "300" and
        /// then "255"; blank or whitespace-only text is left as it is.
        /// </summary>
        private void IPCheck(TextBox tb)
        {
            if (!string.IsNullOrWhiteSpace(tb.Text))
            {
                tb.Text = GetNumber(tb.Text.Trim());
                if (ExtFun.ToInt(tb.Text) > 255)
                {
                    tb.Text = "255";
                }
                else if (ExtFun.ToInt(tb.Text) < 0)
                {
                    tb.Text = "0";
                }
            }
            // Puts the caret after the last character so typing continues at the end after the
            // text was rewritten.
            tb.CaretIndex = tb.Text.Length;
        }

        private string GetNumber(string str)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in str)
            {
                if (char.IsNumber(c))
                {
                    sb.Append(c);
                }
            }
            string strResult = sb.ToString();
            sb = null;
            return strResult;
        }
        /// <summary>
        /// Cleared while tb_TextChanged writes Text, so TextPropertyChanged ignores that write
        /// instead of splitting it back into the boxes.
        /// </summary>
        private bool m_IsNeedCallBack = true;

        void IPAddressControl_Loaded(object sender, RoutedEventArgs e)
        {
            tb1.Focus();
        }

        private void tb_TextChanged(object sender, TextChangedEventArgs e)
        {
            IPCheck(sender as TextBox);
            m_IsNeedCallBack = false;
            // Empty boxes still add their dots, e.g. "192", "168", "", "" gives "192.168..".
            this.Text = this.tb1.Text + "." + this.tb2.Text + "." + this.tb3.Text + "." + this.tb4.Text;
            m_IsNeedCallBack = true;

            if (IpAddressChangedEvent != null)
            {
                IpAddressChangedEvent();
            }
        }

        private void AddTextChangedEvent()
        {
            tb1.TextChanged += new TextChangedEventHandler(tb_TextChanged);
            tb2.TextChanged += new TextChangedEventHandler(tb_TextChanged);
            tb3.TextChanged += new TextChangedEventHandler(tb_TextChanged);
            tb4.TextChanged += new TextChangedEventHandler(tb_TextChanged);
        }

        private void RemoveTextChangedEvent()
        {
            tb1.TextChanged -= new TextChangedEventHandler(tb_TextChanged);
            tb2.TextChanged -= new TextChangedEventHandler(tb_TextChanged);
            tb3.TextChanged -= new TextChangedEventHandler(tb_TextChanged);
            tb4.TextChanged -= new TextChangedEventHandler(tb_TextChanged);
        }

        /// <summary>
        /// The period jumps to tb2 with its text selected so new digits replace it; marking the
        /// event handled keeps the period out of tb1.
        /// </summary>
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
                // A period while moveNext is still set only clears the flag; otherwise it jumps to
                // tb3 and sets the flag for tb3's key-up handler.
                if (!moveNext)
                {
                    tb3.Focus();
                    tb3.SelectAll();
                    e.Handled = true;
                    moveNext = true;
                }
                else
                {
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

        private void tb1_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            TextBox tb = sender as TextBox;
            // Three characters is the most any value up to 255 needs, so the box advances then.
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

        /// <summary>
        /// Null or blank becomes "..." so all four boxes are cleared; a string that does not split
        /// into exactly four parts, such as "10.0.0", leaves the boxes unchanged.
        /// </summary>
        private static void TextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IPAddressControl ctrl = (IPAddressControl)d;

            if (!ctrl.m_IsNeedCallBack)
            {
                return;
            }

            object text = e.NewValue ?? "";
            // null is an invalid IP address
            string strIp = text.ToString();
            if (string.IsNullOrWhiteSpace(strIp))
            {
                strIp = "...";
            }
            string[] parts = strIp.Split('.');
            if (parts.Length == 4)
            {
                // With handlers detached, the assignments neither rewrite Text nor raise
                // IpAddressChangedEvent, and the parts skip IPCheck, so "300" stays as given.
                ctrl.RemoveTextChangedEvent();
                ctrl.tb1.Text = parts[0];
                ctrl.tb2.Text = parts[1];
                ctrl.tb3.Text = parts[2];
                ctrl.tb4.Text = parts[3];
                ctrl.AddTextChangedEvent();
            }
        }
    }
}
