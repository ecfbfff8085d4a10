// Stands in for HelixToolkit.Wpf.HelixViewport3D: a control holding a Viewport3D and a perspective
// camera, with the camera commands the program calls (zoom, pan, orbit, reset, zoom to extents).
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    public class HelixViewport3D : ContentControl
    {
        private const double RotationStep = 10;
        private const double MoveStep = 0.1;
        private const double ZoomStep = 1.25;

        private readonly Viewport3D viewport = new Viewport3D();

        public HelixViewport3D()
        {
            viewport.Camera = new PerspectiveCamera { FieldOfView = 45, UpDirection = new Vector3D(0, 0, 1) };
            ResetCamera();
            Content = viewport;
            PanGesture = new MouseGesture(MouseAction.RightClick, ModifierKeys.Shift);
            ZoomRectangleGesture = new MouseGesture(MouseAction.RightClick, ModifierKeys.Control | ModifierKeys.Shift);
            PanCursor = Cursors.Hand;
        }

        public Viewport3D Viewport { get { return viewport; } }

        public ProjectionCamera Camera { get { return viewport.Camera as ProjectionCamera; } }

        public MouseGesture PanGesture { get; set; }

        public MouseGesture ZoomRectangleGesture { get; set; }

        public Cursor PanCursor { get; set; }

        private Point3D Target { get { return Camera.Position + Camera.LookDirection; } }

        public void ResetCamera()
        {
            ProjectionCamera c = Camera;
            c.LookDirection = new Vector3D(-100, -100, -100);
            c.Position = new Point3D(100, 100, 100);
            c.UpDirection = new Vector3D(0, 0, 1);
        }

        public void ZoomIn() { Zoom(1 / ZoomStep); }

        public void ZoomOut() { Zoom(ZoomStep); }

        private void Zoom(double factor)
        {
            Point3D target = Target;
            Camera.LookDirection = Camera.LookDirection * factor;
            Camera.Position = target - Camera.LookDirection;
        }

        /// <summary>
        /// 让全部可见物体充满视野；animationTime 在这里不做动画
        /// </summary>
        public void ZoomExtents(double animationTime)
        {
            Rect3D bounds = Rect3D.Empty;
            foreach (Visual3D v in viewport.Children)
            {
                bounds.Union(GetBounds(v, Transform3D.Identity));
            }
            if (bounds.IsEmpty)
                return;
            Point3D center = new Point3D(bounds.X + bounds.SizeX / 2, bounds.Y + bounds.SizeY / 2, bounds.Z + bounds.SizeZ / 2);
            double radius = new Vector3D(bounds.SizeX, bounds.SizeY, bounds.SizeZ).Length / 2;
            PerspectiveCamera pc = Camera as PerspectiveCamera;
            double fov = pc != null ? pc.FieldOfView : 45;
            double distance = Math.Max(radius, 1e-6) / Math.Sin(fov * Math.PI / 360);
            Vector3D dir = Camera.LookDirection;
            dir.Normalize();
            Camera.LookDirection = dir * distance;
            Camera.Position = center - Camera.LookDirection;
        }

        private static Rect3D GetBounds(Visual3D visual, Transform3D parent)
        {
            Rect3D bounds = Rect3D.Empty;
            ModelVisual3D mv = visual as ModelVisual3D;
            if (mv == null)
                return bounds;
            Transform3DGroup t = new Transform3DGroup();
            if (mv.Transform != null)
                t.Children.Add(mv.Transform);
            t.Children.Add(parent);
            if (mv.Content != null)
                bounds.Union(t.TransformBounds(mv.Content.Bounds));
            foreach (Visual3D child in mv.Children)
                bounds.Union(GetBounds(child, t));
            return bounds;
        }

        public void MoveLeft() { Move(-MoveStep, 0); }

        public void MoveRight() { Move(MoveStep, 0); }

        public void MoveUp() { Move(0, MoveStep); }

        public void MoveDown() { Move(0, -MoveStep); }

        // 平移距离按相机到目标点的距离比例
        private void Move(double right, double up)
        {
            Vector3D look = Camera.LookDirection;
            Vector3D r = Vector3D.CrossProduct(look, Camera.UpDirection);
            r.Normalize();
            Vector3D u = Vector3D.CrossProduct(r, look);
            u.Normalize();
            double d = look.Length;
            Camera.Position = Camera.Position + r * (right * d) + u * (up * d);
        }

        public void RotateLeft() { Orbit(Camera.UpDirection, -RotationStep); }

        public void RotateRight() { Orbit(Camera.UpDirection, RotationStep); }

        public void RotateUp() { Orbit(Vector3D.CrossProduct(Camera.LookDirection, Camera.UpDirection), -RotationStep); }

        public void RotateDown() { Orbit(Vector3D.CrossProduct(Camera.LookDirection, Camera.UpDirection), RotationStep); }

        // 绕目标点转动相机
        private void Orbit(Vector3D axis, double angle)
        {
            if (axis.LengthSquared == 0)
                return;
            Point3D target = Target;
            Matrix3D m = Matrix3D.Identity;
            m.Rotate(new Quaternion(axis, angle));
            Vector3D look = m.Transform(Camera.LookDirection);
            Camera.LookDirection = look;
            Camera.Position = target - look;
        }
    }
}
