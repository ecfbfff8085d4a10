using System.Drawing;
using System.Windows.Forms;
using Display;

namespace ViewControl
{
    /// <summary>
    /// 速度里程显示窗：the running speed (km/h) and mileage (km) that GongliBiaoControl hands it,
    /// drawn in the chart's info font and colours.
    /// </summary>
    public class LineControl : UserControl
    {
        private Font m_Font;
        private Color m_TextColor = Color.White;

        public double Speed { get; private set; }
        public double Mileage { get; private set; }

        public LineControl()
        {
            this.DoubleBuffered = true;
            m_Font = this.Font;
        }

        public void SetParam(StyleParamter sp, GongliBiaoControl parent, bool isAnalysis)
        {
            if (sp != null)
            {
                if (sp.FontInfo != null)
                {
                    m_Font = sp.FontInfo;
                }
                if (!sp.ClrInfo.IsEmpty)
                {
                    m_TextColor = sp.ClrInfo;
                }
            }
            Invalidate();
        }

        public void SetDisplayValue(double speed, double mileage)
        {
            Speed = speed;
            Mileage = mileage;
            Invalidate();
        }

        public string SpeedText
        {
            get { return string.Format("{0:F1} km/h", Speed); }
        }

        public string MileageText
        {
            get { return string.Format("{0:F3} km", Mileage); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush brush = new SolidBrush(m_TextColor))
            {
                int half = this.ClientSize.Height / 2;
                e.Graphics.DrawString(SpeedText, m_Font, brush, new RectangleF(4, 4, this.ClientSize.Width - 8, half - 4));
                e.Graphics.DrawString(MileageText, m_Font, brush, new RectangleF(4, half, this.ClientSize.Width - 8, half - 4));
            }
        }
    }
}
