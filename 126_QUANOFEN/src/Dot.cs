/*
 * Shows a red ellipse in a 3D scene by hosting it as the visual of a Viewport2DVisual3D drawn on a
 * square mesh. Initialize sets the mesh's triangles and texture coordinates once, and Reload
 * rebuilds the four corner positions each time Center or Radius changes. When the menu is enabled,
 * its item removes the dot's Source from the parent View's data and then raises Deleted. DataPoint
 * holds a 2D point, a tag and a tooltip that falls back to the formatted coordinates.
 */
using System;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows;

namespace QUANOFEN
{
    /// <summary>
    /// 表示一个小圆圈的类
    /// </summary>
    public class Dot
    {

        private Viewport2DVisual3D model;
        private Ellipse ellipse = new Ellipse() { Fill = Brushes.Red };
        private MeshGeometry3D meshGeo = new MeshGeometry3D();

        public View Parent { get; set; }

        /// <summary>
        /// 获取或设置图片的右键菜单项
        /// </summary>
        public ContextMenu ContextMenu
        {
            get { return ellipse.ContextMenu; }
            set { ellipse.ContextMenu = value; }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        public Dot(bool menuEnable = true)
        {
            var mat = new DiffuseMaterial();
            // Marking the material as the visual host makes the quad display the ellipse as its
            // surface; a plain DiffuseMaterial alone would not show it.
            Viewport2DVisual3D.SetIsVisualHostMaterial(mat, true);


            model = new Viewport2DVisual3D()
            {
                Geometry = meshGeo,
                Material = mat,
                Visual = ellipse
            };

            // Initialize must run before Reload, because Reload clears and fills the Positions
            // collection that Initialize creates.
            Initialize(menuEnable);
            Reload();
        }

        private void Initialize(bool menuEnable = true)
        {
            meshGeo.Positions = new Point3DCollection();
            meshGeo.TextureCoordinates = new PointCollection();

            // Reload adds the vertices as 0 top-left, 1 top-right, 2 bottom-left and 3
            // bottom-right, so triangles (0,2,3) and (0,3,1) cover the square; texture (0,0) maps
            // to the top-left so the ellipse appears upright.
            meshGeo.TriangleIndices = new Int32Collection(new int[] { 0, 2, 3, 0, 3, 1 }); ;
            meshGeo.TextureCoordinates.Add(new Point(0, 0));
            meshGeo.TextureCoordinates.Add(new Point(1, 0));
            meshGeo.TextureCoordinates.Add(new Point(0, 1));
            meshGeo.TextureCoordinates.Add(new Point(1, 1));

            if (menuEnable)
            {
                ContextMenu = new ContextMenu();
                MenuItem addUnloadData = new MenuItem()
                {
                    Header = ObdeVio.MultiLanguage.GetText(132)
                };
                addUnloadData.Click += new RoutedEventHandler(Check_Deleted);
                ContextMenu.Items.Add(addUnloadData);
            }
        }

        void Check_Deleted(object sender, RoutedEventArgs e)
        {
            // If Source is not in the parent's list, IndexOf gives -1 and the click does nothing,
            // Deleted included.
            var index = Parent.SourceData.IndexOf(Source);
            if (index > -1)
            {
                // The index is recorded before LayoutUpdate runs, so that call already sees this
                // point as unloaded.
                Parent.UnLoadIndexs.Add(index);
                Parent.LayoutUpdate();
                OnDeleted();
            }
        }

        /// <summary>
        /// 颜色
        /// </summary>
        public Brush Fill
        {
            get { return ellipse.Fill; }
            set { ellipse.Fill = value; }
        }


        /// <summary>
        /// 可视化对象
        /// </summary>
        public Viewport2DVisual3D Model { get { return model; } }

        private DataPoint source;

        public DataPoint Source
        {
            get { return source; }
            set {
                source = value;
                // The tooltip text is read once here, so a later change to the DataPoint's ToolTip
                // shows only after Source is assigned again.
                ellipse.ToolTip = value.ToolTip;
            }
        }

        private Point3D center;

        /// <summary>
        /// 中心
        /// </summary>
        public Point3D Center {
            get { return center; }
            set {
                center = value;
                Reload();
            }
        }

        /// <summary>
        /// The default of 1.5 gives an ellipse and quad 3 units across.
        /// </summary>
        private double radius = 1.5;
        /// <summary>
        /// 半径
        /// </summary>
        public double Radius {
            get { return radius; }
            set {
                // Zero, negative and unchanged values are ignored and cause no redraw.
                if (value > 0 && value != radius)
                {
                    radius = value;
                    Reload();
                }
            }
        }


        /// <summary>
        /// 从新绘制的方法
        /// </summary>
        protected void Reload()
        {
            meshGeo.Positions.Clear();
            // The ellipse and the quad both span 2*Radius; for Center (10,20,0) and Radius 1.5 the
            // corners run from (8.5,21.5,0.5) to (11.5,18.5,0.5) and the ellipse is 3x3.
            ellipse.Width = ellipse.Height = 2*Radius;
            // The quad lies 0.5 units toward +Z from Center.Z.
            var z = Center.Z + 0.5;
            meshGeo.Positions.Add(new Point3D(Center.X - Radius, Center.Y + Radius, z));
            meshGeo.Positions.Add(new Point3D(Center.X + Radius, Center.Y + Radius, z));
            meshGeo.Positions.Add(new Point3D(Center.X - Radius, Center.Y - Radius, z));
            meshGeo.Positions.Add(new Point3D(Center.X + Radius, Center.Y - Radius, z));
        }


        #region 事件
        public event RoutedEventHandler Deleted;
        private void OnDeleted()
        {
            // With no handler attached, nothing is raised.
            if (Deleted != null)
                Deleted(this, new RoutedEventArgs());
        }

        #endregion

    }

    public class DataPoint
    {
        public Point Point { get; set; }
        public object Tag { get; set; }
        private string toolTip;
        public string ToolTip
        {
            get { 
                // Only null triggers the fallback, so an empty string is returned as is; Point
                // (1.234, 5) with no tooltip gives "(1.23,5.00)".
                if(toolTip == null)
                {
                    return string.Format("({0:0.00},{1:0.00})", Point.X, Point.Y);
                }
                return toolTip; 
            }
            set { toolTip = value; }
        }
    }
}
