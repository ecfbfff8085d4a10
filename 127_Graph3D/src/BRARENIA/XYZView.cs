using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Graph3D;

namespace BRARENIA
{
    /// <summary>
    /// XYZ三维视图(曲面图)
    /// </summary>
    public partial class XYZView : UserControl, I3DView
    {
        public XYZView()
        {
            // 模型宽高与曲面(Surface)默认的绘制宽高40一致，Z方向按TransZtoView换算为0~10
            MODELWIDTH = 40d;
            MODELHEIGHT = 40d;
            MODELDEPTH = 10d;
            trackball = new Trackball();
            observePoints = new List<ObservePoint>();
            dataPoint3Ds = new List<List<Point3D>>();
            InitializeComponent();
            modelData.Fill = new FillMaterial();
            Pigments = new List<Color> { Colors.Blue, Colors.Cyan, Colors.Lime, Colors.Yellow, Colors.Red };
            InitializeBase();
        }

        /// <summary>
        /// 轨迹球从该元素接收鼠标操作
        /// </summary>
        private static void SetTrackballContainer(Trackball trackball, FrameworkElement container)
        {
            trackball.Container = container;
        }

        /// <summary>
        /// 轨迹球的旋转(不含缩放)
        /// </summary>
        private static Transform3D GetTrackballRotation(Trackball trackball)
        {
            return trackball.Rotation;
        }

        private static void SetCameraTransform(Camera camera, Transform3D transform)
        {
            camera.Transform = transform;
        }
    }
}
