// Stand-in for DHModeling.Toolkit.BillboardTextVisual3D (Helix Toolkit based 3D library, not served by any registry):
// the text drawn on a rectangle centred at Position, upright in the XZ plane (one size unit per pixel).
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace DHModeling.Toolkit
{
    public class BillboardTextVisual3D : ModelVisual3D
    {
        private string text;
        private Brush foreground = Brushes.Black;
        private Brush background;
        private Thickness padding;
        private Point3D position;

        public string Text
        {
            get { return text; }
            set { text = value; UpdateModel(); }
        }

        public Brush Foreground
        {
            get { return foreground; }
            set { foreground = value; UpdateModel(); }
        }

        public Brush Background
        {
            get { return background; }
            set { background = value; UpdateModel(); }
        }

        public Thickness Padding
        {
            get { return padding; }
            set { padding = value; UpdateModel(); }
        }

        public Point3D Position
        {
            get { return position; }
            set { position = value; UpdateModel(); }
        }

        private void UpdateModel()
        {
            if (string.IsNullOrEmpty(text))
            {
                Content = null;
                return;
            }
            FormattedText ft = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Arial"), 12, foreground ?? Brushes.Black, 1.0);
            double w = ft.Width + padding.Left + padding.Right;
            double h = ft.Height + padding.Top + padding.Bottom;

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                dc.DrawRectangle(background ?? Brushes.Transparent, null, new Rect(0, 0, w, h));
                dc.DrawText(ft, new Point(padding.Left, padding.Top));
            }
            VisualBrush brush = new VisualBrush(dv);
            Material material = new DiffuseMaterial(brush);

            MeshBuilder builder = new MeshBuilder();
            Vector3D dx = new Vector3D(w / 2, 0, 0);
            Vector3D dz = new Vector3D(0, 0, h / 2);
            builder.AddQuad(position - dx - dz, position + dx - dz, position + dx + dz, position - dx + dz);
            Content = new GeometryModel3D(builder.ToMesh(true), material) { BackMaterial = material };
        }
    }
}
