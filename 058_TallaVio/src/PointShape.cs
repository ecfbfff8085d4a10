using System.Windows.Media;
using System.Windows.Media.Media3D;
using DHModeling.Toolkit;

namespace TallaVio
{
    /// <summary>
    /// 散点：每个数据点画一个数据集合颜色的小方块，点之间不连线
    /// </summary>
    internal class PointShape : D3Shape
    {
        private const double PointSize = 6;

        public override void Update()
        {
            base.Update();
            if (UnitX == 0 || UnitY == 0 || UnitZ == 0) return;
            if (DataSeries != null && DataSeries.Points != null)
            {
                Material material = MaterialHelper.CreateMaterial(DataSeries.Color, 1.0);
                foreach (ID3DataPoint point in DataSeries.Points)
                {
                    BoxVisual3D box = new BoxVisual3D();
                    box.Center = TransformToPoint3D(point);
                    box.Width = PointSize;
                    box.Length = PointSize;
                    box.Height = PointSize;
                    box.Material = material;
                    Children.Add(box);
                }
            }
        }

        public override void ForceUpdate()
        {
            Children.Clear();
            Update();
        }
    }
}
