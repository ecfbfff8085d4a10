// Stand-in for DHModeling.Toolkit.MeshElement3D (Helix Toolkit based 3D library, not served by any registry):
// a visual whose single GeometryModel3D holds the mesh made by Tessellate.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace DHModeling.Toolkit
{
    public abstract class MeshElement3D : ModelVisual3D
    {
        public static readonly DependencyProperty MaterialProperty = DependencyProperty.Register("Material", typeof(Material), typeof(MeshElement3D), new UIPropertyMetadata(MaterialHelper.CreateMaterial(Colors.Blue, 1.0), MaterialChanged));

        public static readonly DependencyProperty BackMaterialProperty = DependencyProperty.Register("BackMaterial", typeof(Material), typeof(MeshElement3D), new UIPropertyMetadata(null, MaterialChanged));

        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(MeshElement3D), new UIPropertyMetadata(null, FillChanged));

        private readonly GeometryModel3D model = new GeometryModel3D();

        protected MeshElement3D()
        {
            Content = model;
            model.Material = Material;
        }

        public Material Material
        {
            get { return (Material)GetValue(MaterialProperty); }
            set { SetValue(MaterialProperty, value); }
        }

        public Material BackMaterial
        {
            get { return (Material)GetValue(BackMaterialProperty); }
            set { SetValue(BackMaterialProperty, value); }
        }

        /// <summary>Setting a brush sets Material and BackMaterial to a diffuse material of it.</summary>
        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        /// <summary>Rebuilds the mesh from Tessellate and applies the current materials.</summary>
        public void UpdateModel()
        {
            model.Geometry = Tessellate();
            model.Material = Material;
            model.BackMaterial = BackMaterial;
        }

        protected abstract MeshGeometry3D Tessellate();

        protected static void GeometryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((MeshElement3D)d).UpdateModel();
        }

        private static void MaterialChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MeshElement3D element = (MeshElement3D)d;
            element.model.Material = element.Material;
            element.model.BackMaterial = element.BackMaterial;
        }

        private static void FillChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MeshElement3D element = (MeshElement3D)d;
            Material material = e.NewValue == null ? null : new DiffuseMaterial((Brush)e.NewValue);
            element.Material = material;
            element.BackMaterial = material;
        }
    }
}
