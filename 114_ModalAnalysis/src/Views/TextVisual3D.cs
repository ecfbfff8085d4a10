// Written for ModalAnalysis: the axis labels of the MAC view. No part holds this 3D text visual; it draws Text on a
// rectangle centred at Position, written along TextDirection with Y as its up side.
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace ModalAnalysis.Views
{
    public class TextVisual3D : ModelVisual3D
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(TextVisual3D), new UIPropertyMetadata(null, OnChanged));

        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(
            "Position", typeof(Point3D), typeof(TextVisual3D), new UIPropertyMetadata(new Point3D(), OnChanged));

        public static readonly DependencyProperty TextDirectionProperty = DependencyProperty.Register(
            "TextDirection", typeof(Vector3D), typeof(TextVisual3D), new UIPropertyMetadata(new Vector3D(1, 0, 0), OnChanged));

        public static readonly DependencyProperty IsDoubleSidedProperty = DependencyProperty.Register(
            "IsDoubleSided", typeof(bool), typeof(TextVisual3D), new UIPropertyMetadata(false, OnChanged));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Point3D Position
        {
            get { return (Point3D)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public Vector3D TextDirection
        {
            get { return (Vector3D)GetValue(TextDirectionProperty); }
            set { SetValue(TextDirectionProperty, value); }
        }

        public bool IsDoubleSided
        {
            get { return (bool)GetValue(IsDoubleSidedProperty); }
            set { SetValue(IsDoubleSidedProperty, value); }
        }

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TextVisual3D)d).UpdateModel();
        }

        private void UpdateModel()
        {
            if (string.IsNullOrEmpty(Text) || TextDirection.Length == 0)
            {
                Content = null;
                return;
            }
            FormattedText ft = new FormattedText(Text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                new Typeface("Arial"), 12, Brushes.Black);
            double h = 1.0;
            double w = ft.Height > 0 ? h * ft.Width / ft.Height : h;

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                dc.DrawText(ft, new Point(0, 0));
            }
            VisualBrush brush = new VisualBrush(dv);
            Material material = new DiffuseMaterial(brush);

            Vector3D dx = TextDirection;
            dx.Normalize();
            Vector3D dy = new Vector3D(0, 1, 0);
            dx *= w / 2;
            dy *= h / 2;
            Point3D p = Position;

            MeshGeometry3D mesh = new MeshGeometry3D();
            mesh.Positions.Add(p - dx - dy);
            mesh.Positions.Add(p + dx - dy);
            mesh.Positions.Add(p + dx + dy);
            mesh.Positions.Add(p - dx + dy);
            mesh.TextureCoordinates.Add(new Point(0, 1));
            mesh.TextureCoordinates.Add(new Point(1, 1));
            mesh.TextureCoordinates.Add(new Point(1, 0));
            mesh.TextureCoordinates.Add(new Point(0, 0));
            foreach (int t in new[] { 0, 1, 2, 0, 2, 3 })
            {
                mesh.TriangleIndices.Add(t);
            }
            GeometryModel3D model = new GeometryModel3D(mesh, material);
            if (IsDoubleSided)
            {
                model.BackMaterial = material;
            }
            Content = model;
        }
    }
}
