// Stand-in for DHModeling.Toolkit.HelixViewport3D (Helix Toolkit based 3D library, not served by any registry):
// a Viewport3D with a perspective camera and default lights.
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace DHModeling.Toolkit
{
    public class HelixViewport3D : ContentControl
    {
        private readonly Viewport3D viewport = new Viewport3D();

        public HelixViewport3D()
        {
            viewport.Camera = new PerspectiveCamera(new Point3D(0, 0, 10), new Vector3D(0, 0, -10), new Vector3D(0, 1, 0), 45);
            Model3DGroup lights = new Model3DGroup();
            lights.Children.Add(new AmbientLight(Color.FromRgb(96, 96, 96)));
            lights.Children.Add(new DirectionalLight(Color.FromRgb(160, 160, 160), new Vector3D(-1, -1, -2)));
            lights.Children.Add(new DirectionalLight(Color.FromRgb(96, 96, 96), new Vector3D(1, 1, 2)));
            viewport.Children.Add(new ModelVisual3D { Content = lights });
            Content = viewport;
        }

        /// <summary>The visuals shown in the view.</summary>
        public Visual3DCollection Children
        {
            get { return viewport.Children; }
        }

        public ProjectionCamera Camera
        {
            get { return (ProjectionCamera)viewport.Camera; }
            set { viewport.Camera = value; }
        }
    }
}
