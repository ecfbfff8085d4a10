/*
 * Shows a small borderless popup for typing one number, with a text box, a confirm button and an
 * optional balloon tip. The constructor converts the initial text to invariant-culture form. The
 * key filter lets only digits, backspace, '.' and '-' through. Enter or the button parses the text
 * into Value and closes the form only when parsing succeeds. Callers read Value after the form
 * closes.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace FenbeVel
{
    public class DoubleBox : Form
    {
        /// <summary>
        /// Holds the confirmed number. Read it only after the form has closed.
        /// </summary>
        public double Value;

        private string text;
        private string tip;

        private TextBox tb;
        private ToolTip tt = new ToolTip();

        public DoubleBox(int x, int y, string initValue, string caption = null)
            : this(new Point(x, y), initValue, caption)
        { }

        public DoubleBox(Point startPoint, string initValue, string caption = null)
        {
            FormBorderStyle = FormBorderStyle.None;
            Button btn;
            #region   tb
            tb = new TextBox();
            tb.Location = new Point(2, 2);
            tb.Size = new Size(100, 22);
            tb.TabIndex = 0;
            tb.GotFocus += tb_GotFocus;
            double initNumber;
            // The text is parsed with the current culture and rewritten in invariant form. For
            // example, "1,5" in a culture that uses a decimal comma becomes "1.5", so the
            // invariant parse in Button_Click accepts it.
            if (double.TryParse(initValue, out initNumber))
                initValue = initNumber.ToString(CultureInfo.InvariantCulture);
            tb.Text = initValue;
            tb.MaxLength = 13;
            text = initValue;
            this.Controls.Add(tb);
            #endregion

            #region   btn
            btn = new Button();
            btn.Location = new Point(105, 1);
            btn.Size = new Size(44, 22);
            btn.Text = ObdeVio.MultiLanguage.GetText(92);
            btn.Click += Button_Click;
            btn.TabIndex = 1;
            this.Controls.Add(btn);
            #endregion

            #region   tip
            tip = caption;
            if (tip is object)
            {
                tt.IsBalloon = true;
                tt.SetToolTip(tb, tip);
            }
            #endregion

            #region   this Form
            // Manual start position is needed, or the Location set below would be ignored.
            StartPosition = FormStartPosition.Manual;
            this.ClientSize = new Size(140, 24);
            // The popup opens 13 pixels right of and 10 pixels above the given point.
            this.Location = new Point(startPoint.X + 13, startPoint.Y - 10);
            this.ShowInTaskbar = false;
            tb.KeyPress += tb_KeyPress;
            #endregion
        }

        /// <summary>
        /// Any resize is forced back to a fixed outer size of 150 by 24.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            Width = 150;
            this.Height = 24;
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // If parsing fails, TryParse sets Value to 0 and the form stays open. The tooltip is
            // disposed only on the success path, just before closing.
            if (double.TryParse(tb.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
            {
                tt.RemoveAll();
                tt.Dispose();
                tt = null;
                this.Close();
            }
        }

        private void tb_KeyPress(object sender, KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            // The filter checks single characters, not their position or count, so text like
            // "1.2.3" can be typed. That text then fails the parse, and the form stays open.
            if (c == 13)
            {
                // 回车标志
                Button_Click(null, null);
            }
            else if (char.IsNumber(c))
            {
                // 数字标志
            }
            else
            {
                // 退格、小数点、负号可输入
                e.Handled = c != 8 && c != 46 && c != 45;
            }
        }

        /// <summary>
        /// The tip is shown as soon as the box gets focus, not only when the mouse hovers over it.
        /// </summary>
        private void tb_GotFocus(object sender, EventArgs e)
        {
            if (tip is object)
            {
                tt.Show(tip, tb);
            }
        }
    }
}
