/*
 * Shows a square matrix of mode values from a parameter file as a 3D bar chart, with a data grid,
 * a frequency list and an orbiting camera. Update validates the input and builds the Histogram,
 * then calls UpdateAxes, FillDataGrid and FillData in that order. FillData sets the camera state
 * (center, r, theta, phi and the radius limits). The mouse, timer, zoom and auto-fit handlers all
 * reuse that state. UpdateTextDir turns theta into a horizontal vector stored in viewerData, and
 * the y-axis labels are bound to it. SaveToExcel reuses SaveToTxt through a temporary file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;
using ZalneBex;
using ObdeVio;
using FenbeVel;
using Microsoft.Win32;
using Transform3D = System.Windows.Media.Media3D.Transform3D;

namespace ModalAnalysis.Views
{
    using System.Windows.Threading;

    /// <summary>
    /// This class provides a new method to show bar diagram in 3D. 
    /// </summary>
    public partial class MACView : UserControl
    {
        #region ## private consts

        /// <summary>
        /// Bar height for a value equal to the maximum, before ShowHistogram multiplies by 4, so
        /// the tallest bar is 12 * 4 = 48 units high.
        /// </summary>
        private const double maxLength = 12;
        /// <summary>
        /// Layout unit for axis lines and labels; one row or column step is 2 * cellLength = 10,
        /// the same pitch as the cell spacing in ShowHistogram.
        /// </summary>
        private const double cellLength = 5;
        #endregion ## private consts

        #region ## private fields

        /// <summary>
        /// Used as the first grid header and as the first header cell in saved files; MSFView
        /// overrides it.
        /// </summary>
        virtual public string ViewName { get { return "MAC"; } }

        private View3DUtility utility3D = new View3DUtility();
        private ViewerData viewerData = new ViewerData();
        /// <summary>
        /// Assigned only by Update after its checks pass, so SaveToTxt and SaveToExcel need a prior
        /// successful Update.
        /// </summary>
        protected Histogram data;

        /// <summary>
        /// Spherical camera parameters around center, passed to UpdateCamera on every change: theta
        /// is changed by dragging and by the timer, and r by zooming.
        /// </summary>
        double r;
        double theta;
        double phi;
        /// <summary>
        /// Radius set in FillData; minR and maxR are 0.4 and 4 times it, so with initR = 100
        /// zooming keeps r within 40..400.
        /// </summary>
        double initR;
        Point3D center;
        private double minR;
        private double maxR;
        /// <summary>
        /// Pools are keyed by row or column index, with two labels per index so both opposite edges
        /// of the floor carry a label facing outward.
        /// </summary>
        private Dictionary<int, TextVisual3D> xTextPool1; // x轴，图片文本正面朝向pad。
        private Dictionary<int, TextVisual3D> xTextPool2;  // x轴，图片文本正面朝向文字区，不是朝背后pad。
        private Dictionary<int, TextVisual3D> zTextPool1; // z轴，图片文本正面朝向左侧
        private Dictionary<int, TextVisual3D> zTextPool2; // z轴，图片文本正面朝向左侧文字区，不是朝背后pad。
        private List<TextVisual3D> yTextPool;
        /// <summary>
        /// Factor on the model's largest extent that gives the starting camera distance.
        /// </summary>
        private double zoom = 2.5;
        /// <summary>
        /// One frequency per parameter; SaveToTxt reads it by row index, so it needs at least as
        /// many entries as data rows.
        /// </summary>
        private double[] freqColumn;
        #endregion ## private fields

        #region ## initialize

        /// <summary>
        /// Initializes a new instance of the <see cref="MACView" /> class.
        /// </summary>
        public MACView()
        {
            // At 83 ms the timer fires about 12 times a second, and OnTick turns one degree each
            // time, so a full turn takes 360 ticks, about 30 seconds.
            this.InitializeComponent();
            this.timer.Interval = TimeSpan.FromMilliseconds(83);

            // Add handler for Tick event
            this.timer.Tick += this.OnTick;
            // create bindings to control text light direction
            Binding bind = new Binding();
            // This one binding is attached to every y label below, so assigning
            // viewerData.Direction turns all of them together.
            bind.Source = this.viewerData;
            bind.Path = new PropertyPath("Direction");

            // The y axis runs from the origin up to cellLength * 10 = 50.
            var yLengh = 10;
            this.sslY.Points.Clear();
            this.sslY.Points.Add(new Point3D(0d, 0d, 0d));
            this.sslY.Points.Add(new Point3D(0d, cellLength * yLengh, 0d));
            var st = 2;

            // create labels along the y axis.
            this.yTextPool = new List<TextVisual3D>();
            // i takes the values 0, 2, 4, 6, 8 and 10, giving six labels. The y position is 5/2 *
            // i * 2 = 5i, so the label for i = 10 sits at 50, the top of the axis. The 0.0..1.0
            // texts are replaced later by UpdateYDisplay.
            for (var i = 0; i <= yLengh; i += st)
            {
                // Only a starting value; the binding set below overrides TextDirection.
                var toward = new Vector3D(1d, 0d, 1d);
                TextVisual3D yText = new TextVisual3D();
                yText.Text = string.Format("{0:N1}", i * 0.1);
                yText.Position = new Point3D(-1.6, cellLength / 2 * i * st, -1.6);
                yText.TextDirection = toward;
                yText.IsDoubleSided = true;
                viewport3D.Children.Add(yText);
                yTextPool.Add(yText);
                // bind labels of y axis to the direction of viewer3D so they can always face toward it.
                BindingOperations.SetBinding(yText, TextVisual3D.TextDirectionProperty, bind);
            }
            // create labels along x z axis. label count of one axis equals double of data rows.
            // that means label along x or z axis is shared by data in different rows,
            // so we need label z toward opposite direction.
            var xzNum = 8;
            // Eight labels per pool are created in advance; GetXText and GetZText add more when a
            // matrix has more rows or columns.
            this.xTextPool1 = new Dictionary<int, TextVisual3D>(xzNum);
            this.xTextPool2 = new Dictionary<int, TextVisual3D>(xzNum);
            this.zTextPool1 = new Dictionary<int, TextVisual3D>(xzNum);
            this.zTextPool2 = new Dictionary<int, TextVisual3D>(xzNum);
            for (int i = 0; i < xzNum; i++)
            {
                Vector3D toward1 = new Vector3D(-1d, 0d, 0d);
                TextVisual3D xText = new TextVisual3D();
                xText.Text = string.Format("#{0}", i + 1);
                xText.TextDirection = toward1;
                viewport3D.Children.Add(xText);
                xTextPool1.Add(i, xText);

                TextVisual3D xText2 = new TextVisual3D();
                xText2.Text = string.Format("#{0}", i + 1);
                // Negate changes the vector in place, so the second x label faces +x, opposite to
                // the first.
                toward1.Negate();
                xText2.TextDirection = toward1;
                viewport3D.Children.Add(xText2);
                xTextPool2.Add(i, xText2);


                Vector3D towardVector = new Vector3D(0d, 0d, 1d);
                TextVisual3D zText = new TextVisual3D();
                zText.Text = string.Format("#{0}", i + 1);
                zText.TextDirection = towardVector;
                viewport3D.Children.Add(zText);
                zTextPool1.Add(i, zText);

                TextVisual3D zText2 = new TextVisual3D();
                zText2.Text = string.Format("#{0}", i + 1);
                // Flipped to -z so this label faces away from zText on the far edge.
                towardVector.Negate();
                zText2.TextDirection = towardVector;
                viewport3D.Children.Add(zText2);
                zTextPool2.Add(i, zText2);
            }
        }

        #endregion ## initialize

        #region ## private methods
        /// <summary>
        /// Takes the Mac array when mac is true and the Msf array otherwise, read as an Nm by Nm
        /// row-major matrix. For Nm = 3 the array must hold 9 values, and element [1,2] is at index
        /// 1 * 3 + 2 = 5. Any failed check clears the view through DisplayError.
        /// </summary>
        public void Update(ModelParamFileInfo paramFile, bool mac = true)
        {
            if (paramFile == null)
            {
                DisplayError();
                return;
            }

            var Nm = paramFile.Nm;
            var Msf = mac ? paramFile.Mac : paramFile.Msf;
            if (Nm < 1 || Msf == null || Nm * Nm != Msf.Length)
            {
                DisplayError();
                return;
            }

            double max = 0d;
            // A zero maximum is rejected because ShowHistogram divides every value by Max.
            ExtFun.GetMax(Msf, out max);
            if (max == 0)
            {
                DisplayError();
                return;
            }

            data = new Histogram(Nm, Nm);
            data.Max = max;
            for (var i = 0; i < Nm; i++)
            {
                for (var j = 0; j < Nm; j++)
                {
                    data.SetData(i, j, Msf[i * Nm + j]);
                }
            }

            // The length comes from Params.Count, which is not tied to Nm.
            freqColumn = new double[paramFile.Params.Count];
            for (int i = 0; i < freqColumn.Length; i++)
            {
                freqColumn[i] = paramFile.Params[i].Frequency;
            }
            // The order matters: UpdateAxes reads the data field just assigned, and FillData then
            // reveals the view and resets the camera.
            UpdateAxes(data);
            FillDataGrid(data, freqColumn);//update datagrid
            FillData(data);
            tbInfoText.Inlines.Clear();
            for (int i = 0; i < paramFile.Params.Count; i++)
            {
                var freqs = string.Format("{0:N2}Hz", paramFile.Params[i].Frequency);
                // Each line is the mode number followed by the frequency right-aligned to 12
                // characters, for example "#1" plus "     12.50Hz".
                tbInfoText.Inlines.Add(string.Format("#{0}{1}\n", i + 1, freqs.PadLeft(12, ' ')));
            }
        } 

        /// <summary>
        /// Clears the grid, the 3D content and the info text, and hides the container; FillData
        /// shows the container again on the next valid data. With Content null, the auto-fit and
        /// auto-rotate menu items do nothing.
        /// </summary>
        void DisplayError()
        {
            this.dgMeasureInfo.ItemsSource = null;
            this.viewer3DElements.Content = null;
            this.tbInfoText.Inlines.Clear();
            this.bdViewContainer.Visibility = Visibility.Hidden;
        }

        private void FillDataGrid(Histogram dataContext, double[] freqColumn)
        {
            dgMeasureInfo.Columns.Clear();

            var max1 = 60d;
            // The grid gets Columns + 2 columns. When there are more than 8 data columns each is
            // fixed at 60; otherwise they share the width as star columns. For example, 3 data
            // columns give 5 star columns.
            DataGridLength length = dataContext.Columns + 1 > 9 ? max1 : new DataGridLength(1, DataGridLengthUnitType.Star);
            for (int i = 0; i <= dataContext.Columns + 1; i++)
            {
                DataGridTextColumn column = new DataGridTextColumn();
                // Column 0 holds the view name and column 1 is relabelled as frequency just below,
                // so data column i is numbered i - 1, starting at 1 for i = 2.
                column.Header = i == 0 ? ViewName : string.Format(MultiLanguage.GetText((int)LangItem.TXT_Number), i - 1);
                if (i == 1)
                {
                    column.Header = MultiLanguage.GetText((int)LangItem.TXT_Frequency);
                }
                column.Width = length;
                column.IsReadOnly = true;
                // Each column binds to the indexer [i] of the row objects returned by
                // GetBindingData.
                column.Binding = new Binding(string.Format("[{0}]", i));
                dgMeasureInfo.Columns.Add(column);
            }
            dgMeasureInfo.ItemsSource = null;
            dgMeasureInfo.ItemsSource = dataContext.GetBindingData(freqColumn);
        }

        private void FillData(Histogram dataContext)
        {
            // valid data arrivetd, display 3D content.
            if (this.bdViewContainer.Visibility != Visibility.Visible)
            {
                this.bdViewContainer.Visibility = Visibility.Visible;
            }

            // Builds the bars from the data field; AutoFit then places the camera for the new
            // bounds.
            this.viewer3DElements.Content = this.ShowHistogram(this.data);
            utility3D.AutoFit(this.viewport3D.Camera as PerspectiveCamera, this.viewer3DElements.Content.Bounds, zoom, this.light);
            // Center and r are recomputed here because every later UpdateCamera call orbits with
            // these fields. The start angles are theta = -67.5 degrees and phi = 60 degrees.
            center = utility3D.FindCenter(this.viewer3DElements.Content.Bounds);
            r = utility3D.FindMaxSize(this.viewer3DElements.Content.Bounds) * zoom;
            theta = -Math.PI * 3 / 8;
            phi = Math.PI / 3;
            initR = r;
            this.minR = initR * 0.4;
            this.maxR = initR * 4;
            UpdateTextDir();
            // The y labels and the color scale span 0 to the data maximum.
            UpdateYDisplay(dataContext.Max, 0);
        }


        private void UpdateAxes(Histogram dataContext)
        {
            if (dataContext == null)
            {
                return;
            }

            // The size comes from this.data rather than the parameter. With 4 rows, lenghx = 5 *
            // (4 * 2 - 1) = 35.
            var lenghx = cellLength * (this.data.Rows * 2 - 1);
            var lenghz = cellLength * (this.data.Columns * 2 - 1);
            // These four segments outline the floor rectangle at y = 0.
            this.sslX0.Points.Clear();
            this.sslX0.Points.Add(new Point3D(0d, 0d, 0d));
            this.sslX0.Points.Add(new Point3D(lenghx, 0d, 0d));

            this.sslX1.Points.Clear();
            this.sslX1.Points.Add(new Point3D(0d, 0d, lenghz));
            this.sslX1.Points.Add(new Point3D(lenghx, 0d, lenghz));

            this.sslZ0.Points.Clear();
            this.sslZ0.Points.Add(new Point3D(0d, 0d, 0d));
            this.sslZ0.Points.Add(new Point3D(0d, 0d, lenghz));

            this.sslZ1.Points.Clear();
            this.sslZ1.Points.Add(new Point3D(lenghx, 0d, 0d));
            this.sslZ1.Points.Add(new Point3D(lenghx, 0d, lenghz));

            var ltm = 2.8;
            this.mvLabels.Children.Clear();
            // Blanks every pooled label so that labels left over from a larger earlier matrix
            // vanish; only the ones needed are given text again below.
            HideTextInAxes();
            for (int i = 0; i < dataContext.Rows; i++)
            {
                TextVisual3D xText = GetXText(i);
                xText.Text = string.Format("#{0}", i + 1);
                // The label for row i goes at x = 2.8 + 10i, three units below the floor on the z
                // = 0 edge, so row 2 is at x = 12.8. Its twin is placed on the far edge at z =
                // lenghz.
                xText.Position = new Point3D(ltm + i * cellLength * 2, -3, 0);

                TextVisual3D xzText2 = GetXText(i, false);
                xzText2.Text = string.Format("#{0}", i + 1);
                xzText2.Position = new Point3D(ltm + i * cellLength * 2, -3, lenghz);
            }
            for (int i = 0; i < dataContext.Columns; i++)
            {
                TextVisual3D zText = GetZText(i);
                zText.Text = string.Format("#{0}", i + 1);
                // Column labels go along z at the same 10-unit pitch, on the x = 0 edge and on the
                // far edge at x = lenghx.
                zText.Position = new Point3D(0,-3, ltm + i * cellLength * 2);

                TextVisual3D zText2 = GetZText(i, false);
                zText2.Text = string.Format("#{0}", i + 1);
                zText2.Position = new Point3D(lenghx, -3, ltm + i * cellLength * 2);
            }
        }

        /// <summary>
        /// Sets the rainbow thresholds at 0, 25, 50, 75 and 100 percent of the span. It then labels
        /// y tick i with min + span/10 * 2i, so with max 1 and min 0 the six labels read 0.0, 0.2,
        /// 0.4, 0.6, 0.8 and 1.0.
        /// </summary>
        private void UpdateYDisplay(double max = 1d, double min = 0)
        {
            var span = Math.Abs(max - min);
            var ten = span / 10;
            var formats = "f1";
            this.rainbow.Max = max;
            this.rainbow.ThreeQuarter = min + ten * 7.5;
            this.rainbow.Mid = min + ten * 5;
            this.rainbow.Quarter = min + ten * 2.5;
            this.rainbow.Min = min;
            for (var i = 0; i < this.yTextPool.Count; i++)
            {
                TextVisual3D yText = this.yTextPool[i];
                var val = min + ten * i * 2;
                yText.Text = val.ToString(formats);
            }
        }

        private void HideTextInAxes()
        {
            // The loop bound comes from xTextPool1 but indexes all four pools; TryGetValue skips
            // indices a pool lacks. Labels are only emptied and stay in the viewport.
            for (var i = 0; i < xTextPool1.Count; i++)
            {
                TextVisual3D c = null;
                if (this.xTextPool1.TryGetValue(i, out c))
                {
                    c.Text = string.Empty;
                }
                if (this.xTextPool2.TryGetValue(i, out c))
                {
                    c.Text = string.Empty;
                }
                if (this.zTextPool1.TryGetValue(i, out c))
                {
                    c.Text = string.Empty;
                }
                if (this.zTextPool2.TryGetValue(i, out c))
                {
                    c.Text = string.Empty;
                }
            }
        }
        /// <summary>
        /// Gets a label of the x axis from the pool of labels.
        /// If needed, a new label is added.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>A TextVisual3D instance.</returns>
        private TextVisual3D GetXText(int index, bool firstLine = true)
        {
            // firstLine picks the near-edge pool; false picks the far-edge pool.
            Dictionary<int, TextVisual3D> textPool = firstLine ? xTextPool1 : xTextPool2;

            // An existing label is reused; only missing indices create a new one.
            if (textPool.ContainsKey(index))
            {
                return textPool[index];
            }

            // These directions match the ones the constructor uses: -x for the first line and,
            // after Negate, +x for the second.
            Vector3D toward = new Vector3D(-1d, 0d, 0d);
            if (firstLine)
            {
                TextVisual3D xText = new TextVisual3D();
                xText.Text = string.Format("#{0}", index + 1);
                xText.TextDirection = toward;
                viewport3D.Children.Add(xText);
                xTextPool1.Add(index, xText);
                return xText;
            }

            TextVisual3D xText2 = new TextVisual3D();
            xText2.Text = string.Format("#{0}", index + 1);
            toward.Negate();
            xText2.TextDirection = toward;
            viewport3D.Children.Add(xText2);
            xTextPool2.Add(index, xText2);
            return xText2;
        }

        private TextVisual3D GetZText(int index, bool firstLine = true)
        {
            // Works the same way as GetXText, using the z pools and the +z / -z directions.
            Dictionary<int, TextVisual3D> textPool = firstLine ? zTextPool1 : zTextPool2;

            if (textPool.ContainsKey(index))
            {
                return textPool[index];
            }

            Vector3D toward = new Vector3D(0d, 0d, 1d);
            if (firstLine)
            {
                TextVisual3D zText = new TextVisual3D();
                zText.Text = string.Format("#{0}", index + 1);
                zText.TextDirection = toward;
                viewport3D.Children.Add(zText);
                zTextPool1.Add(index, zText);
                return zText;
            }

            TextVisual3D zText2 = new TextVisual3D();
            zText2.Text = string.Format("#{0}", index + 1);
            toward.Negate();
            zText2.TextDirection = toward;
            viewport3D.Children.Add(zText2);
            zTextPool2.Add(index, zText2);
            return zText2;
        }

        private void OnTick(object sender, EventArgs e)
        {
            // Each tick subtracts one degree. C# % keeps the sign of the dividend, so after
            // decreasing steps theta stays between -2π and 0.
            this.theta = (this.theta - (2 * Math.PI / 360)) % (2 * Math.PI);
            this.utility3D.UpdateCamera(this.viewport3D.Camera as PerspectiveCamera, this.center, this.r, this.theta, this.phi, this.light);
            this.UpdateTextDir();
        }

        private void UpdateTextDir()
        {
            // Offsets theta by a quarter turn, takes the point the camera utility gives at polar
            // angle π/2, and keeps only x and z. The normalized result goes to viewerData, whose
            // setter notifies the bound y labels only when the vector changes.
            double viewer3DAngle = (this.theta - Math.PI / 2) % (2 * Math.PI);
            Point3D lightPoint3D = this.utility3D.Cartesian(this.r, viewer3DAngle, Math.PI/2);
            Vector3D vector = new Vector3D(lightPoint3D.X, 0, lightPoint3D.Z);
            vector.Normalize();
            this.viewerData.Direction = vector;
        }

        /// <summary>
        /// Zooms in or out.
        /// </summary>
        /// <param name="zoom">The zoom factor.</param>
        private void Zoom(double zoom)
        {
            // to constraint to the scale.
            if (r * zoom < this.minR || r * zoom > this.maxR)
            {
                return;
            }
            this.r *= zoom;
            this.utility3D.UpdateCamera(this.viewport3D.Camera as PerspectiveCamera, this.center, this.r, this.theta, this.phi, this.light);
            UpdateTextDir();
        }

        #endregion ## private methods

        #region 显示柱状图及根据位置显示高度，及事件处理
        private Model3D ShowHistogram(Histogram his)
        {
            // Every bar goes into one group that replaces viewer3DElements.Content in FillData.
            Model3DGroup rootGroup = new Model3DGroup();

            var cell = 10.0;
            var opacity = 0.95;
            var shin = 6.0;
            DiffuseMaterial difRed = new DiffuseMaterial(new SolidColorBrush(Colors.Red) { Opacity = opacity });
            DiffuseMaterial difGreen = new DiffuseMaterial(new SolidColorBrush(Colors.LimeGreen) { Opacity = opacity });
            DiffuseMaterial difBlue = new DiffuseMaterial(new SolidColorBrush(Colors.RoyalBlue) { Opacity = opacity });

            MaterialGroup redGroup = new MaterialGroup();
            SpecularMaterial ms = new SpecularMaterial(new SolidColorBrush(Colors.White), shin);
            redGroup.Children.Add(difRed);
            redGroup.Children.Add(ms);
            MaterialGroup greenGroup = new MaterialGroup();
            SpecularMaterial ms1 = new SpecularMaterial(new SolidColorBrush(Colors.White), shin);
            greenGroup.Children.Add(difGreen);
            greenGroup.Children.Add(ms1);
            MaterialGroup blueGroup = new MaterialGroup();
            SpecularMaterial ms2 = new SpecularMaterial(new SolidColorBrush(Colors.White), shin);
            blueGroup.Children.Add(difBlue);
            blueGroup.Children.Add(ms2);
            for (var i = 0; i < his.Rows; i++)
            {
                for (var j = 0; j < his.Columns; j++)
                {
                    // Height is value / Max * 12, and the cube is four times that. A value of 0.5
                    // with Max 1 gives a height of 6 and a cube 24 tall. Each bar's footprint is 5
                    // by 5 at (10i, 0, 10j).
                    var cellHeight = his.GetData(i, j) / his.Max * maxLength;
                    var histogram = utility3D.CreateCube(new Point3D(i * cell, 0, j * cell), new Size3D(cell / 2, cellHeight * 4, cell / 2));
                    // 48 equals maxLength * 4, the height of a bar at the maximum.
                    GeometryUtility.ApplyGradientMaterial(histogram, 48);
                    rootGroup.Children.Add(histogram);
                }
            }
            return rootGroup;
        }

        private void Border_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // to constraint to the scale.
            if (e.Delta > 0 && r * 1.1 > maxR || e.Delta < 0 && r * 0.9 < this.minR)
            {
                return;
            }
            this.r = e.Delta > 0 ? this.r * 1.1 : this.r * 0.9;
            utility3D.UpdateCamera(this.viewport3D.Camera as PerspectiveCamera, this.center, this.r, this.theta, this.phi, this.light);
            UpdateTextDir();
        }

        /// <summary>
        /// (0,0) marks that no drag is in progress; MouseUp and MouseLeave reset it.
        /// </summary>
        private Point oldPosition;
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (MouseButton.Left == e.ChangedButton)
            {
                // Records where a left-button drag starts, so Border_MouseMove can measure
                // horizontal movement.
                oldPosition = e.GetPosition(this.bdViewContainer);
                this.bdViewContainer.Cursor = Cursors.ScrollWE;
            }
        }

        private void ProcessHitTest(object sender, MouseEventArgs e)
        {
            var pointLocationInViewport = e.GetPosition(this.viewport3D);

            // Only a GeometryModel3D reached through a mesh hit updates the readout; any other hit
            // leaves the text as it is.
            HitTestResult hitTestResult = VisualTreeHelper.HitTest(this.viewport3D, pointLocationInViewport);

            if (hitTestResult != null)
            {
                var rayResult = hitTestResult as RayHitTestResult;

                if (rayResult != null)
                {
                    var rayMeshResult = rayResult as RayMeshGeometry3DHitTestResult;

                    if (rayMeshResult != null)
                    {
                        var meshDataHit = rayMeshResult.ModelHit as GeometryModel3D;

                        if (meshDataHit != null)
                        {
                            // Bar origins lie on a 10-unit grid, so x / 10 + 1 and z / 10 + 1 give
                            // the 1-based row and column. A bar at x = 20, z = 10 reads data[#3,
                            // #2]. The value shown is the hit model's bounding-box height.
                            var color = string.Format("data[#{0:N0}, #{1:N0}] = {2:N2}", meshDataHit.Bounds.Location.X / 10 + 1, meshDataHit.Bounds.Location.Z / 10 + 1, meshDataHit.Bounds.SizeY);
                            // The text is assigned only when it differs from what is already
                            // shown.
                            if (!color.Equals(this.tbCurrentData.Text))
                            {
                                this.tbCurrentData.Text = color;
                            }
                        }
                    }
                }
            }
            else
            {
                if (!this.tbCurrentData.Text.Equals(string.Empty))
                {
                    this.tbCurrentData.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Ends any drag whatever button was released. Arguments are not read, so MouseLeave can
        /// pass nulls.
        /// </summary>
        private void bdViewContainer_MouseUp(object sender, MouseButtonEventArgs e)
        {
            {
                this.oldPosition.X = 0;
                this.oldPosition.Y = 0;
                this.bdViewContainer.Cursor = Cursors.Hand;
            }
        }

        private void bdViewContainer_MouseLeave(object sender, MouseEventArgs e)
        {
            bdViewContainer_MouseUp(null, null);
        }

        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (0 == oldPosition.X && 0 == oldPosition.Y)
                {
                    return;
                }
                Point pos = e.GetPosition(this.bdViewContainer);
                var offsetX = this.oldPosition.X - pos.X;

                // The horizontal movement turns the camera by half a degree per pixel. Moving 40
                // pixels left gives offsetX = +40, which adds 20 degrees to theta.
                this.theta = (this.theta + (Math.PI / 360) * offsetX) % (2 * Math.PI);
                this.utility3D.UpdateCamera(this.viewport3D.Camera as PerspectiveCamera, this.center, this.r, this.theta, this.phi, this.light);
                UpdateTextDir();
                // Storing the new position makes the next move use only the change since this one.
                oldPosition = pos;
            }
        }

        private void MenuItem_AutoFit(object sender, RoutedEventArgs e)
        {
            if (null == this.viewer3DElements.Content)
            {
                return;
            }
            utility3D.AutoFit(this.viewport3D.Camera as PerspectiveCamera, this.viewer3DElements.Content.Bounds, zoom, this.light);
            // Resets r, theta and phi the way FillData does, but keeps center, initR, minR and
            // maxR from the last Update.
            r = utility3D.FindMaxSize(this.viewer3DElements.Content.Bounds) * zoom;
            theta = -Math.PI * 3 / 8;
            phi = Math.PI / 3;
            UpdateTextDir();
        }
        private void MenuItem_AutoRotate(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (null == mi || null == viewer3DElements.Content)
            {
                return;
            }
            // The checked state of the menu item starts or stops the one-degree-per-tick rotation
            // in OnTick.
            if (mi.IsChecked)
            {
                this.timer.Start();
            }
            else
            {
                this.timer.Stop();
            }
        }

        private void MenuItem_SaveImg(object sender, RoutedEventArgs e)
        {
            WpfUtil.ExportToPicture(bdViewContainer, true);
        }
        private void MenuItem_ZoomIn(object sender, RoutedEventArgs e)
        {
            // A factor below 1 reduces r; Zoom rejects steps that leave the allowed radius range.
            Zoom(0.8);
        }
        private void MenuItem_ZoomOut(object sender, RoutedEventArgs e)
        {
            Zoom(1.2);
        }

        protected void Button_Click_Save(object sender, RoutedEventArgs e)
        {
            // Passes both writers as callbacks; SaveToExcel relies on SaveToTxt.
            WpfUtil.ExportToTxtXls(SaveToTxt, SaveToExcel);
        }
        /// <summary>
        /// Writes tab-separated lines with each field left-aligned in 10 characters. The header is
        /// the view name, the frequency label, then numbers 1..Columns. Each row is its number, its
        /// frequency and its values, all to two decimals. The loops stop one column early and the
        /// last field is written after them without a trailing tab, so at least one column is
        /// needed, which Update guarantees.
        /// </summary>
        public void SaveToTxt(string fileName)
        {
            int i = 0;
            int j = 0;

            using (StreamWriter sw = new StreamWriter(fileName, false))//true: append   false:overwrite
            {
                sw.Write("{0,-10}\t", ViewName);
                sw.Write("{0,-10}\t", MultiLanguage.GetText((int)LangItem.TXT_Freq));
                for (j = 0; j < data.Columns - 1; j++)
                {
                    sw.Write("{0,-10}\t", string.Format(MultiLanguage.GetText((int)LangItem.TXT_Number), j + 1));
                }
                sw.Write("{0,-10}", string.Format(MultiLanguage.GetText((int)LangItem.TXT_Number), j + 1));
                sw.WriteLine();
                for (i = 0; i < data.Rows; i++)
                {
                    sw.Write("{0,-10}\t", string.Format(MultiLanguage.GetText((int)LangItem.TXT_Number), i + 1));
                    sw.Write("{0,-10}\t", ExtFun.ToString(freqColumn[i], 2, "f"));
                    for (j = 0; j < data.Columns - 1; j++)
                    {
                        sw.Write("{0,-10}\t", ExtFun.ToString(data.GetData(i, j), 2, "f"));
                    }
                    sw.Write("{0,-10}", ExtFun.ToString(data.GetData(i, j), 2, "f"));
                    sw.WriteLine();
                }
                sw.Flush();
            }
        }
        public void SaveToExcel(string fileName)
        {

            // SaveToTxt writes into a uniquely named temporary file that is read back into an
            // array and deleted at the end.
            string tmpPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".txt");
            string line = "";
            SaveToTxt(tmpPath);

            int i = 0;
            int j = 0;
            // One header line plus one line per row, and two leading fields plus one per column. A
            // 3 by 3 matrix fills a 4 by 5 array.
            int Nrow = data.Rows + 1;
            int Ncol = data.Columns + 2;
            int[] Inhighlight = new int[0];

            object[,] rawData = null;
            rawData = new object[Nrow, Ncol];

            using (StreamReader rd = new StreamReader(tmpPath))
            {
                line = rd.ReadLine();
                while (line != null)
                {
                    string[] values = line.Split('\t');
                    j = 0;
                    foreach (string value in values)
                    {
                        // Trimming removes the padding SaveToTxt added.
                        rawData[i, j++] = value.Trim();
                    }
                    values = null;
                    i++;
                    line = rd.ReadLine();
                }
            }

            // The highlight list passed is empty.
            MSOffice.MSExcel.DataGridExport(fileName, Nrow, Ncol, rawData, Inhighlight);
            rawData = null;
            Inhighlight = null;

            File.Delete(tmpPath);
        }
        #endregion
    }
}
