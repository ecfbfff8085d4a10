using System;
using System.Globalization;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;

namespace ThreeDGraph
{
    /// <summary>
    /// Borderless popup that parses the typed text as a double into Value when Enter or OK is used,
    /// then closes.
    /// </summary>
    public class DoubleBox : Form
    {
        private ToolTip tt = new ToolTip();
        public double Value;
        string text;
        string tip;
        private TextBox tb;

        /// <summary>
        /// A small popup box for entering a double value; Enter or OK accepts the input
        /// </summary>
        /// <param name="x">location x</param>
        /// <param name="y">location y</param>
        /// <param name="initValue">Starting text value</param>
        /// <param name="caption">User-specified caption field</param>
        public DoubleBox(int x, int y, string initValue, string caption=null)
            :this(new Point(x,y),initValue, caption)
        { }

        public DoubleBox(Point startPoint, string initValue, string caption = null)
        {
            // Set up components
            tb = new TextBox();
            tb.Location = new Point(2, 2);
            tb.Size = new Size(100, 22);
            tb.TabIndex = 0;
            double initNumber;
            if (double.TryParse(initValue, out initNumber))
                initValue = initNumber.ToString(CultureInfo.InvariantCulture);
            text = initValue;
            tb.Text = initValue;
            // Caps typed input at 13 characters.
            tb.MaxLength = 13;                                      // Don't need extra sig figs
            tb.KeyPress += new KeyPressEventHandler(tb_KeyPress);   // click button on enter pushes
            tb.GotFocus += new EventHandler(tb_GotFocus);           // Caption popup
            tip = caption;
            if (tip != null)
            {
                tt.IsBalloon = true;                                // Set so the caption popups
                // Hint balloon is attached only when a caption was given.
                tt.SetToolTip(tb, tip);                             // Add ze caption
            }

            Button btn = new Button();
            btn.Location = new Point(105, 1);
            btn.Size = new Size(44, 22);
            btn.TabIndex = 1;
            btn.Text = "OK";
            btn.Click += new EventHandler(Button_Click);

            // Main window stuffs; sizes, no border, not in taskbar, manually placeable.
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            // OnResize forces a 150 by 24 size, so this setting does not hold.
            this.ClientSize = new Size(140, 24);
            this.Location = new Point(startPoint.X, startPoint.Y);
            // Add components
            this.Controls.Add(tb);
            this.Controls.Add(btn);

        }

        protected override void OnResize(EventArgs e)
        {
            // Pins the popup at a fixed size whenever a resize happens.
            this.Width = 150;
            this.Height = 24;
        }

        /// <summary>
        /// triggers result writing and closing
        /// </summary>
        /// <param name="sender">obvs</param>
        /// <param name="e">obvs</param>
        private void Button_Click(object sender, EventArgs e)
        {
            // Unparseable text leaves the box open; a failed TryParse also sets Value to 0.
            if (double.TryParse(tb.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out Value))
            {
                tt.RemoveAll();
                // After this the tooltip is null; the box closes, so tb_GotFocus is not expected
                // to run again.
                tt.Dispose();
                tt = null;
                this.Close();
            }
        }

        /// <summary>
        /// if it's an enter, we'll wanna do our thing
        /// </summary>
        /// <param name="sender">obvs</param>
        /// <param name="e">obvs</param>
        private void tb_KeyPress(object sender, KeyPressEventArgs e)
        {
            char c = e.KeyChar;
            if (c=='\r')
            {
                // Enter goes through the same path as the OK button.
                Button_Click(null,null);
                return;
            }
            // Only digits, backspace (char 8), '.' and '-' are let through; text that still fails
            // to parse is rejected on accept.
            if (!char.IsNumber(c) && c != (char)8 && c!='.' && c!='-')
            { 
                e.Handled = true; 
            }
        }

        /// <summary>
        /// shows the caption
        /// </summary>
        /// <param name="sender">obvs</param>
        /// <param name="e">obvs</param>
        private void tb_GotFocus(object sender, EventArgs e)
        {
            // Re-shows the balloon each time the box gets focus when a caption exists.
            if (tip != null)
            {
                tt.Show(tip, tb);
            }
        }
    }
}
