using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Framework
{
    /// <summary>
    /// 任务构建出的网格可视物件：记住挂在哪个容器下，并能为另一个视图复制一份
    /// </summary>
    public interface IMeshVisual3D
    {
        Visual3D ParentVisual { get; set; }

        Visual3D Clone();
    }
}
