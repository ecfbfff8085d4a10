/*
 * Turns mouse input on a container element into a scale-then-rotate 3D transform for a view.
 * Assigning Container hooks the preview button and wheel events. A button press starts a drag by
 * capturing the mouse, projecting the press point onto a unit hemisphere and subscribing to
 * MouseMove. Each move with the left button held composes an incremental rotation into the shared
 * axis-angle rotation. The wheel rescales uniformly, and both paths, plus ObverseType presets,
 * raise ViewChanged.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Media3D;

namespace BRARENIA
{
    public class Trackball
    {
        /// <summary>
        /// Raised through OnViewChanged after wheel zoom, drag rotation, and whenever the transform
        /// group reports a change.
        /// </summary>
        public event EventHandler ViewChanged;

        private Point _prePosition2D = new Point();
        /// <summary>
        /// Hemisphere point of the last processed drag position; each Track step rotates from here
        /// to the new point.
        /// </summary>
        private Vector3D _prePosition3D = new Vector3D();
        private bool _canRotate = false;
        /// <summary>
        /// Shared rotation that ObverseType presets, Track and RotationAxis/RotationAngle all read
        /// or write.
        /// </summary>
        private AxisAngleRotation3D _axisAngleTran = new AxisAngleRotation3D();
        private FrameworkElement _container = null;
        private ObverseType _obverseType;
        private Transform3DGroup _transform;
        private ScaleTransform3D _scale;
        private RotateTransform3D _rotation;

        public Trackball()
        {
            // 先缩放后旋转；缩放与旋转(含预置观察方向)的任何变化都通过_transform_Changed通知视图
            _scale = new ScaleTransform3D(1, 1, 1);
            _rotation = new RotateTransform3D(_axisAngleTran);
            _transform = new Transform3DGroup();
            _transform.Children.Add(_scale);
            _transform.Children.Add(_rotation);
            _transform.Changed += new EventHandler(_transform_Changed);
        }

        private void _transform_Changed(object sender, EventArgs e)
        {
            OnViewChanged(sender, e);
        }

        public bool CanRotate
        {
            get { return _canRotate; }
            set { _canRotate = value; }
        }

        public Transform3DGroup Transform3D
        {
            get { return _transform; }
            private set { _transform = value; }
        }

        public ScaleTransform3D Scale
        {
            get { return _scale; }
            private set { _scale = value; }
        }

        public RotateTransform3D Rotation
        {
            get { return _rotation; }
            private set { _rotation = value; }
        }

        public Vector3D RotationAxis
        {
            get { return _axisAngleTran.Axis; }
        }

        public double RotationAngle
        {
            get { return _axisAngleTran.Angle; }
        }

        public FrameworkElement Container
        {
            get { return _container; }
            // Handlers are removed from the old element before switching so one element never
            // receives events for two containers.
            set
            {
                if (_container != null)
                {
                    _container.PreviewMouseDown -= new MouseButtonEventHandler(_container_MouseDown);
                    _container.PreviewMouseUp -= new MouseButtonEventHandler(_container_MouseUp);
                    _container.PreviewMouseWheel -= new MouseWheelEventHandler(_container_MouseWheel);
                }
                _container = value;
                // The hooks are preview events, so they run on the container before descendants
                // handle the same input.
                _container.PreviewMouseDown += new MouseButtonEventHandler(_container_MouseDown); ;
                _container.PreviewMouseUp += new MouseButtonEventHandler(_container_MouseUp);
                _container.PreviewMouseWheel += new MouseWheelEventHandler(_container_MouseWheel);
            }
        }

        public ObverseType ObverseType
        {
            get { return _obverseType; }
            set
            {
                _obverseType = value;
                // Each preset replaces the current rotation with a fixed axis and angle; an
                // unlisted value only stores the enum and leaves the rotation as it was.
                switch(_obverseType)
                {
                    case ObverseType.XYZ:
                        _axisAngleTran.Axis = new Vector3D(0, 0, 1);
                        _axisAngleTran.Angle = 0;
                        break;
                    case ObverseType.YXZ:
                        _axisAngleTran.Axis = new Vector3D(0, 0, 1);
                        _axisAngleTran.Angle = 270;
                        break;
                    case ObverseType.YZX:
                        // A 120 degree turn about the (1,1,1) direction cycles the coordinate
                        // axes; the negated axis below cycles them the other way.
                        _axisAngleTran.Axis = new Vector3D(0.5, 0.5, 0.5);
                        _axisAngleTran.Angle = 120;
                        break;
                    case ObverseType.ZXY:
                        _axisAngleTran.Axis = new Vector3D(-0.5, -0.5, -0.5);
                        _axisAngleTran.Angle = 120;
                        break;
                    default:
                        break;
                }
            }
        }

        #region Router Event

        private void _container_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            double value;
            // Scrolling down (negative Delta) enlarges by 5 percent, scrolling up shrinks by 5
            // percent, e.g. ScaleX 1.0 becomes 1.05 or 0.95.
            value = (e.Delta < 0) ? 1.05 : 0.95;
            value = Scale.ScaleX * value;
            // A step that would leave [0.1, 9] is dropped entirely, e.g. 8.9 * 1.05 = 9.345 keeps
            // the scale at 8.9.
            if (value >= 0.1 && value <= 9)
            {
                Scale.ScaleY = Scale.ScaleZ = Scale.ScaleX = value;
                OnViewChanged(Scale, new RoutedEventArgs());
            }
        }

        private void _container_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Removing before adding keeps exactly one MouseMove subscription however many presses
            // arrive.
            _container.MouseMove -= new MouseEventHandler(_container_MouseMove);
            // Capture keeps move events coming to the container while the pointer leaves it during
            // a drag.
            Mouse.Capture(Container, CaptureMode.Element);
            _prePosition2D = e.GetPosition(Container);
            _prePosition3D = ProjectToTrackball(Container.ActualWidth, Container.ActualHeight, _prePosition2D);
            _container.MouseMove += new MouseEventHandler(_container_MouseMove);
        }

        private void _container_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(Container, CaptureMode.None);
        }

        private void _container_MouseMove(object sender, MouseEventArgs e)
        {
            Point x;
            // With CanRotate false, moves change neither the rotation nor the stored position.
            if (CanRotate)
            {
                x = e.GetPosition(Container);
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Track(x);
                    OnViewChanged(_axisAngleTran, new System.Windows.RoutedEventArgs());
                }
                _prePosition2D = x;
            }
        }

        private void Track(Point currentPosition)
        {
            Vector3D pos = ProjectToTrackball(Container.ActualWidth, Container.ActualHeight, currentPosition);
            // The cross product of start and end hemisphere points gives the rotation axis, and
            // the angle between them gives the amount to turn.
            Vector3D axis = Vector3D.CrossProduct(_prePosition3D, pos);
            double angle = Vector3D.AngleBetween(_prePosition3D, pos);
            // If the two points coincide or are opposite the axis is zero and constructing the
            // quaternion can throw; the empty catch then leaves both the rotation and the stored
            // start point unchanged.
            try
            {
                Quaternion quaternion = new Quaternion(axis, -angle);
                Quaternion rotation = new Quaternion(_axisAngleTran.Axis, _axisAngleTran.Angle);
                // Multiplying composes the negated drag increment onto the accumulated rotation,
                // which is then written back as axis and angle.
                rotation *= quaternion;
                _axisAngleTran.Angle = rotation.Angle;
                _axisAngleTran.Axis = rotation.Axis;
                _prePosition3D = pos;
            }
            catch
            {
            }
        }

        #endregion

        #region Helper
        private Vector3D ProjectToTrackball(double width, double height, Point point)
        {
            double X, Y, Z;

            // Maps the element to [-1, 1] on both axes with Y pointing up, e.g. width 200, height
            // 100, point (150, 25) gives X 0.5, Y 0.5.
            X = point.X / (width / 2);
            Y = point.Y / (height / 2);
            X = X - 1;
            Y = 1 - Y;
            // Continuing the example, Z = 1 - 0.25 - 0.25 = 0.5, whose square root is about 0.707;
            // points outside the unit circle get Z 0 and lie on the rim.
            Z = 1 - X * X - Y * Y;

            if (Z > 0)
                Z = Math.Sqrt(Z);
            else
                Z = 0d;

            return new Vector3D(X, Y, Z);
        }
        #endregion

        #region Private Method
        private void OnViewChanged(object sender, EventArgs e)
        {
            if (ViewChanged != null)
                ViewChanged(sender, e);
        }
        #endregion

    }
}
