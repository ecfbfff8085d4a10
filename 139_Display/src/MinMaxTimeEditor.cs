/*
 * A borderless popup that edits an axis time bound held as seconds from a reference time. The
 * constructor turns the initial seconds into a picker date, and the OK button or the Enter key
 * turns the picked date back into seconds, stores it in Value and closes the form. Value is
 * written only on that confirm path, so a caller reading it after any other close gets the field's
 * default of zero.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Display
{
    public class MinMaxTimeEditor : Form
    {
        private DateTimePicker timePicker;
        private CAL_TYPE_X m_nXCalType;
        /// <summary>
        /// Reference time in DateTime binary form, used both to seed the picker and to convert the
        /// picked date back into seconds.
        /// </summary>
        private long m_nStartTime;
        public double Value;

        public MinMaxTimeEditor(CAL_TYPE_X xType, long starttime, Point startPoint, double initValue)
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;

            m_nXCalType = xType;
            DateTime systemTime = DateTime.Today;
            // Only absolute and GPS time measure from the given start time. Other axis types
            // measure from today's midnight, so starttime is ignored.
            m_nStartTime = (xType == CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE || xType == CAL_TYPE_X.CAL_TYPE_X_TIME_GPS) ? starttime : systemTime.ToBinary();
            timePicker = new DateTimePicker();
            timePicker.CustomFormat = (xType == CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE || xType == CAL_TYPE_X.CAL_TYPE_X_TIME_GPS) ? "yyyy/MM/dd HH:mm:ss" : "HH:mm:ss";
            timePicker.Format = DateTimePickerFormat.Custom;
            this.ClientSize = new Size(140, 24);
            this.Location = new Point(startPoint.X + 30, startPoint.Y - 21);
            if (xType == CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE || xType == CAL_TYPE_X.CAL_TYPE_X_TIME_GPS) {
                timePicker.Size = new Size(140, 22);
            }
            else {
                timePicker.Size = new Size(100, 22);
            }

            timePicker.Location = new Point(2, 2);
            timePicker.ShowUpDown = true;
            this.Controls.Add(timePicker);

            // Button
            Button button_ok = new Button();
            if (xType == CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE || xType == CAL_TYPE_X.CAL_TYPE_X_TIME_GPS) {
                button_ok.Location = new Point(145, 1);
            }
            else {
                button_ok.Location = new Point(105, 1);
            }
            button_ok.Size = new Size(44, 22);
            button_ok.TabIndex = 1;
            button_ok.Text = ObdeVio.MultiLanguage.GetText(92);
            button_ok.Click += new EventHandler(Button_Click);
            this.Controls.Add(button_ok);

            // initValue is in seconds and a tick is 100 ns, so 90.5 seconds adds 905,000,000 ticks
            // and the picker shows 1 min 30.5 s after the reference.
            timePicker.Value = DateTime.FromBinary(m_nStartTime + (long)(initValue * 10000000L));
            timePicker.TabIndex = 0;
            timePicker.KeyDown += new KeyEventHandler(TimePicker_KeyDown);
        }

        protected override void OnResize(EventArgs e)
        {
            bool useDate = (m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE || m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIME_GPS);
            // These widths fit the OK button, which spans 145 to 189 with a date or 105 to 149
            // without, so they override the narrower ClientSize set in the constructor.
            this.Width = useDate ? 190 : 150;
            this.Height = 24;
        }

        private void Button_Click(object sender, EventArgs e)
        {
            TimeSpan rtn;
            // The reference is midnight for time-only types, so picking 00:01:30 gives 90 seconds.
            rtn = timePicker.Value - DateTime.FromBinary(m_nStartTime);
            Value = rtn.TotalSeconds;
            this.Close();
        }

        private void TimePicker_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter confirms the same way as the OK button.
            if (e.KeyData == Keys.Return) {
                Button_Click(null, null);
            }
        }
    }
}
