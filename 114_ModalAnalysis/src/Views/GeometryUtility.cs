/*
 * Helpers for building and colouring WPF meshes: one appends a quad as two triangles, one maps two
 * angles to a point on a sphere, and one paints a mesh with a gradient based on height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace ModalAnalysis.Views
{
    static class GeometryUtility
    {
        /// <summary>
        /// Appends six new positions with indices equal to their own positions, forming triangles
        /// (left_top, left_bottom, right_bottom) and (left_top, right_bottom, right_top). The three
        /// collections must stay in step, because indices come from vertices.Count and texture
        /// coordinates are matched by position. The texture maps left_top to (0,0), left_bottom to
        /// (0,1), right_bottom to (1,1) and right_top to (1,0). Which side faces front depends on
        /// the order in which callers pass the corners.
        /// </summary>
        public static void TriangulateRectangle(
            Point3D left_top, Point3D right_top, Point3D left_bottom, Point3D right_bottom, 
            Point3DCollection vertices, Int32Collection indices, PointCollection textures)
        {
            vertices.Add(new Point3D(left_top.X, left_top.Y, left_top.Z));
            indices.Add(vertices.Count - 1);
            vertices.Add(new Point3D(left_bottom.X, left_bottom.Y, left_bottom.Z));
            indices.Add(vertices.Count - 1);
            vertices.Add(new Point3D(right_bottom.X, right_bottom.Y, right_bottom.Z));
            indices.Add(vertices.Count - 1);
            vertices.Add(new Point3D(left_top.X, left_top.Y, left_top.Z));
            indices.Add(vertices.Count - 1);
            vertices.Add(new Point3D(right_bottom.X, right_bottom.Y, right_bottom.Z));
            indices.Add(vertices.Count - 1);
            vertices.Add(new Point3D(right_top.X, right_top.Y, right_top.Z));
            indices.Add(vertices.Count - 1);
            textures.Add(new Point(0, 0));
            textures.Add(new Point(0, 1));
            textures.Add(new Point(1, 1));
            textures.Add(new Point(0, 0));
            textures.Add(new Point(1, 1));
            textures.Add(new Point(1, 0));
        }

        /// <summary>
        /// Latitude sets Y and scales X and Z by its cosine; the result is offset by center.
        /// </summary>
        public static Point3D GetSurfaceLocation(double longitude, double latitude, Point3D center, double radius)
        {
            // Angles are in radians. Latitude 0 and longitude 0 give center + (radius, 0, 0), and
            // longitude π/2 gives Z = center.Z − radius.
            var result = new Point3D
            {
                Y = center.Y + Math.Sin(latitude) * radius,
                X = center.X + Math.Cos(latitude) * Math.Cos(longitude) * radius,
                Z = center.Z - Math.Cos(latitude) * Math.Sin(longitude) * radius
            };
            return result;
        }

        public static void ApplyGradientMaterial(GeometryModel3D model, double maxHeight)
        {
            var gb = new LinearGradientBrush();
            gb.StartPoint = new Point(0, 0);
            gb.EndPoint = new Point(0, 1);
            // Only the stops up to the model's height, as a fraction of maxHeight, are added.
            // SizeY 5 with maxHeight 10 gives 0.5, which adds Blue, Cyan and Lime, and points past
            // the last stop take its colour.
            var current = model.Bounds.SizeY / maxHeight;
            if (current >= 0.0) gb.GradientStops.Add(new GradientStop(Colors.Blue, 0.0));
            if (current >= 0.2) gb.GradientStops.Add(new GradientStop(Colors.Cyan, 0.2));
            if (current >= 0.4) gb.GradientStops.Add(new GradientStop(Colors.Lime, 0.4));
            if (current >= 0.6) gb.GradientStops.Add(new GradientStop(Colors.Yellow, 0.6));
            if (current >= 0.8) gb.GradientStops.Add(new GradientStop(Colors.Red, 0.8));
            var material = new DiffuseMaterial(gb);
            var texture = new PointCollection();
            // Requires model.Geometry to be a MeshGeometry3D. Each vertex's V coordinate is its
            // absolute Y over maxHeight, so with the vertical brush a vertex at Y = 5 of 10
            // samples the gradient at 0.5. Any existing texture coordinates are replaced.
            var mesh = model.Geometry as MeshGeometry3D;
            foreach(Point3D i in mesh.Positions )
            {
                var v = i.Y / maxHeight;
                texture.Add(new Point (0, v));
            }
            model.Material = material;
            mesh.TextureCoordinates = texture;
        }
    }
}
