/*
 * Shows an image as a flat textured rectangle one unit below the chart floor, covering Size.Length
 * by Size.Width. Each Update replaces the rectangle when ImageUri is non-blank and ImageOpacity is
 * positive, then repositions it. Later changes to either property only swap the material on the
 * existing rectangle through the shared change callback.
 */
using DHModeling.Toolkit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;

namespace TallaVio
{
    /// <summary>
    /// 显示一张背景图片。
    /// </summary>
    public class ImagePlugin : D3Plugin
    {
        /// <summary>
        /// Both properties share one callback that reapplies the material; the defaults are a null
        /// URI and an opacity of 1.0.
        /// </summary>
        public static readonly DependencyProperty ImageUriProperty = DependencyProperty.Register("ImageUri", typeof(string), typeof(ImagePlugin), new FrameworkPropertyMetadata(null, ImageProperty_Changed));
        public static readonly DependencyProperty ImageOpacityProperty = DependencyProperty.Register("ImageOpacity", typeof(double), typeof(ImagePlugin), new FrameworkPropertyMetadata(1.0, ImageProperty_Changed));

        /// <summary>
        /// 获取或设置图片Uri。
        /// </summary>
        public string ImageUri
        {
            get
            {
                return (string)GetValue(ImageUriProperty);
            }
            set
            {
                SetValue(ImageUriProperty, value);
            }
        }

        /// <summary>
        /// 获取或设置图片不透明度。
        /// </summary>
        public double ImageOpacity
        {
            get
            {
                return (double)GetValue(ImageOpacityProperty);
            }
            set
            {
                SetValue(ImageOpacityProperty, value);
            }
        }

        private D3Chart currentChart;

        private RectangleVisual3D surface;

        /// <summary>
        /// 刷新
        /// </summary>
        public override void Update()
        {
            TraceLog.Trace("正在加载ImagePlugin插件......");

            base.Update();

            if (currentChart == null || this.Chart != null && this.currentChart != this.Chart)
            {
                currentChart = Chart;
            }

            UpdatePlugin();

            TraceLog.Trace("加载ImagePlugin插件成功。");
        }

        private void UpdatePlugin()
        {
            if (!string.IsNullOrWhiteSpace(ImageUri) && ImageOpacity > 0)
            {
                // The previous rectangle is removed first, so each Update leaves at most one in
                // Children.
                if (Children.Contains(surface))
                {
                    Children.Remove(surface);
                }

                surface = new RectangleVisual3D();
                surface.Width = Size.Length;
                surface.Length = Size.Width;
                Material material = MaterialHelper.CreateImageMaterial(ImageUri, ImageOpacity, UriKind.RelativeOrAbsolute);
                surface.Material = material;
                surface.BackMaterial = material;
                this.Children.Add(surface);
            }

            // With a blank URI or zero opacity nothing new is built; an earlier rectangle, if any,
            // stays and is only repositioned.
            if (surface == null)
            {
                return;
            }

            // The centre is half of each extent, one unit below z = 0; the length axis runs toward
            // negative y.
            surface.Origin = new Point3D((double)surface.Width / 2, (double)surface.Length / 2, -1);
            surface.LengthDirection = new Vector3D(0, -1, 0);
        }

        public override void ForceUpdate()
        {
            Update();
        }

        private static void ImageProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ImagePlugin).ImagePropertyChanged(e);
        }

        /// <summary>
        /// Before the first Update the surface is null and nothing happens here; UpdatePlugin
        /// builds the material then. Clearing the URI or setting the opacity to 0 leaves the old
        /// material in place.
        /// </summary>
        private void ImagePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (this.surface != null && !string.IsNullOrWhiteSpace(this.ImageUri) && this.ImageOpacity > 0)
            {
                Material material = MaterialHelper.CreateImageMaterial(ImageUri, ImageOpacity, UriKind.RelativeOrAbsolute);
                surface.Material = material;
                this.surface.BackMaterial = material;
                this.surface.UpdateModel();
            }
        }
    }
}
