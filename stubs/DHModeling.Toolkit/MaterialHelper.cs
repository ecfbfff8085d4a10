// Stand-in for DHModeling.Toolkit.MaterialHelper (Helix Toolkit based 3D library, not served by any registry).
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace DHModeling.Toolkit
{
    public static class MaterialHelper
    {
        /// <summary>Diffuse material of one colour with the given opacity.</summary>
        public static Material CreateMaterial(Color color, double opacity)
        {
            SolidColorBrush brush = new SolidColorBrush(color);
            brush.Opacity = opacity;
            brush.Freeze();
            DiffuseMaterial material = new DiffuseMaterial(brush);
            material.Freeze();
            return material;
        }

        /// <summary>Diffuse material showing the image at path, with the given opacity.</summary>
        public static Material CreateImageMaterial(string path, double opacity, UriKind uriKind)
        {
            BitmapImage image = new BitmapImage(new Uri(path, uriKind));
            ImageBrush brush = new ImageBrush(image);
            brush.Opacity = opacity;
            return new DiffuseMaterial(brush);
        }
    }
}
