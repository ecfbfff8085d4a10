/*
 * Builds a flat ribbon mesh from pairs of points, so each two consecutive entries of Point3Ds form
 * one separate segment of width Thickness. Any change to Point3Ds or Thickness runs
 * PropertyChanged, which clears and rebuilds the positions, texture coordinates and triangle
 * indices in place. The mesh, the collections and the material are created once and shared by the
 * model.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace QUANOFEN
{
  public class Line3D : ModelVisual3D 
  {
      public static readonly DependencyProperty Point3DsProperty = DependencyProperty.Register("Point3Ds", typeof(Point3DCollection), typeof(Line3D), new UIPropertyMetadata(new Point3DCollection(), new PropertyChangedCallback(PropertyChanged), null, true));
      public Point3DCollection Point3Ds
    {
        get
        {
            return (Point3DCollection)GetValue(Point3DsProperty);
        }
        set
        {
            SetValue(Point3DsProperty, value);
        }
    }

    /// <summary>
    /// One material serves both faces, so the ribbon shows from either side; Fill swaps its brush.
    /// </summary>
    DiffuseMaterial diff = new DiffuseMaterial { Brush = Brushes.Black };

    public Brush Fill
    {
        get
        {
            return diff.Brush;
        }
        set
        {
            diff.Brush = value;
        }
    }

    MeshGeometry3D mesh = new MeshGeometry3D();
    Int32Collection indices = new Int32Collection();
    PointCollection textures = new PointCollection();

    public Line3D()
    {
        mesh.Positions = new Point3DCollection();
        mesh.TextureCoordinates = textures;
        mesh.TriangleIndices = indices;
        Content = new GeometryModel3D { BackMaterial = diff, Material = diff, Geometry = mesh };
    }

    protected static void PropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
        (obj as Line3D).PropertyChanged(args);
    }

    protected void PropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        mesh.Positions.Clear();
        textures.Clear();
        indices.Clear();

        // Fewer than two points leave the mesh empty, and an odd final point is ignored.
        if (Point3Ds.Count > 1)
        {
            for (int i = 0; i < Point3Ds.Count; i += 2)
            {
                Point3D u = Point3Ds[i];
                if (Point3Ds.Count == i + 1)
                    return;
                Point3D v = Point3Ds[i + 1];
                Vector3D vector = v - u;
                // The offset is perpendicular to the segment in the XY plane, with length
                // Thickness / 2, and Z is left unchanged; a segment from (0,0) to (2,0) with
                // Thickness 1 gets corners at y = 0.5 and y = -0.5.
                double dx = (Thickness / 2) * vector.Y / vector.Length;
                double dy = (Thickness / 2) * vector.X / vector.Length;
                mesh.Positions.Add(new Point3D(u.X - dx, u.Y + dy, u.Z));
                mesh.Positions.Add(new Point3D(u.X + dx, u.Y - dy, u.Z));
                mesh.Positions.Add(new Point3D(v.X - dx, v.Y + dy, v.Z));
                mesh.Positions.Add(new Point3D(v.X + dx, v.Y - dy, v.Z));

                textures.Add(new Point(0, 0));
                textures.Add(new Point(1, 0));
                textures.Add(new Point(0, 1));
                textures.Add(new Point(1, 1));

                // Segment i / 2 starts at vertex 2 * i because each segment adds four vertices;
                // its two triangles are (0, 1, 3) and (0, 3, 2) relative to that start.
                indices.Add(2 * i);
                indices.Add(2 * i + 1);
                indices.Add(2 * i + 3);

                indices.Add(2 * i);
                indices.Add(2 * i + 3);
                indices.Add(2 * i + 2);
            }
        }
    }

    public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness", typeof(double), typeof(Line3D), new UIPropertyMetadata(1.0, new PropertyChangedCallback(PropertyChanged), null, true));
    public double Thickness
    {
        get
        {
            return (double)GetValue(ThicknessProperty);
        }
        set
        {
            SetValue(ThicknessProperty, value);
        }
      }
    }
}
