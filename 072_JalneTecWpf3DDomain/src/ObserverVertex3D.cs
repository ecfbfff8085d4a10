/*
 * Lets a vertex's Position3D be viewed and edited in cylindrical and spherical coordinates as well
 * as rectangular ones. Assigning Position, or Position reporting a new Point3D through
 * PropertyStateChanged, recomputes both cached coordinate sets and raises their property names.
 * Setting any cylindrical or spherical property works the other way: it converts the cached values
 * of that system to rectangular and writes them into Position's X, Y and Z. BuildConvert picks the
 * CoordTransform routine for each pair of systems. Vertex, NodeIndex, MeasureIndex, MeshDomain and
 * VertexAxis are plain references with no logic here.
 */
using ObdeVio;
using System;
using System.Windows.Media.Media3D;

namespace JalneTec.Wpf3D.Domain
{
    public class ObserverVertex3D : NotifyPropertyChanged
    {
        /// <summary>
        /// Cylindrical cache: radius in the XY plane, azimuth in degrees, and height.
        /// </summary>
        private double columnR;
        private double columnTheta;
        private double columnZ;

        /// <summary>
        /// Spherical cache: distance from the origin, azimuth in degrees, and polar angle from +Z
        /// in degrees.
        /// </summary>
        private double shpareR;
        private double shpareTheta;
        private double shparePhi;

        /// <summary>
        /// e.NewValue must box a Point3D or the cast throws InvalidCastException; a null value
        /// leaves both caches as they were.
        /// </summary>
        private void position_PropertyStateChanged(object sender, StateArgs e)
        {
            if (e.NewValue != null)
            {
                Point3D p = (Point3D)e.NewValue;
                ConvertToColumn(p);
                ConvertToShpare(p);
            }
        }

        /// <summary>
        /// Writes the backing fields, not the properties, so refreshing the cache does not call
        /// CalColumn and write back into Position.
        /// </summary>
        private void ConvertToColumn(Point3D p)
        {
            Func<double, double, double, Point3D> fun = BuildConvert(CoordSystem.Rectangular, CoordSystem.Cylindrical);
            if (fun != null)
            {
                var place = fun(p.X, p.Y, p.Z);
                this.columnR = place.X;
                this.columnTheta = place.Y;
                this.columnZ = place.Z;
                this.OnPropertyChanged("ColumnR");
                this.OnPropertyChanged("ColumnTheta");
                this.OnPropertyChanged("ColumnZ");
            }
        }

        private void ConvertToShpare(Point3D p)
        {
            Func<double, double, double, Point3D> fun = BuildConvert(CoordSystem.Rectangular, CoordSystem.Spherical);
            if (fun != null)
            {
                var place = fun(p.X, p.Y, p.Z);
                this.shpareR = place.X;
                this.shpareTheta = place.Y;
                this.shparePhi = place.Z;
                this.OnPropertyChanged("ShpareR");
                this.OnPropertyChanged("ShpareTheta");
                this.OnPropertyChanged("ShparePhi");
            }
        }

        /// <summary>
        /// Needs Position to be non-null. It uses all three cached spherical values, with the one
        /// just changed already stored by its setter.
        /// </summary>
        private void ConvertToRectange()
        {
            Func<double, double, double, Point3D> fun = BuildConvert(CoordSystem.Spherical, CoordSystem.Rectangular);
            if (fun != null)
            {
                var place = fun(this.ShpareR, this.ShpareTheta, this.ShparePhi);
                this.Position.X = place.X;
                this.Position.Y = place.Y;
                this.Position.Z = place.Z;
            }
        }

        public double ColumnR
        {
            get { return columnR; }
            set
            {
                // Equals skips the work when the value is unchanged. For doubles it also treats
                // NaN as equal to NaN, so assigning NaN twice does nothing the second time.
                if (!columnR.Equals(value))
                {
                    this.columnR = value;
                    // The field is stored before CalColumn runs, so the conversion sees the new
                    // value together with the other two cached ones: r = 2, theta = 90, z = 1 give
                    // Position ≈ (0, 2, 1).
                    this.CalColumn();
                    this.OnPropertyChanged("ColumnR");
                }
            }
        }

        public double ColumnTheta
        {
            get { return columnTheta; }
            set
            {
                if (!columnTheta.Equals(value))
                {
                    this.columnTheta = value;
                    this.CalColumn();
                    this.OnPropertyChanged("ColumnTheta");
                }
            }
        }

        public double ColumnZ
        {
            get { return columnZ; }
            set
            {
                if (!columnZ.Equals(value))
                {
                    this.columnZ = value;
                    this.CalColumn();
                    this.OnPropertyChanged("ColumnZ");
                }
            }
        }

        /// <summary>
        /// Needs Position to be non-null. It converts the cached cylindrical triple to rectangular
        /// and sets Position's components one by one.
        /// </summary>
        private void CalColumn()
        {
            Func<double, double, double, Point3D> fun = BuildConvert(CoordSystem.Cylindrical, CoordSystem.Rectangular);
            if (fun != null)
            {
                var place = fun(this.columnR, this.columnTheta, this.columnZ);
                this.Position.X = place.X;
                this.Position.Y = place.Y;
                this.Position.Z = place.Z;
            }
        }

        public double ShpareR
        {
            get { return shpareR; }
            set
            {
                if (!shpareR.Equals(value))
                {
                    this.shpareR = value;
                    this.ConvertToRectange();
                    this.OnPropertyChanged("ShpareR");
                }
            }
        }

        public double ShpareTheta
        {
            get { return shpareTheta; }
            set
            {
                if (!shpareTheta.Equals(value))
                {
                    this.shpareTheta = value;
                    this.ConvertToRectange();
                    this.OnPropertyChanged("ShpareTheta");
                }
            }
        }

        public double ShparePhi
        {
            get { return shparePhi; }
            set
            {
                if (!shparePhi.Equals(value))
                {
                    this.shparePhi = value;
                    this.ConvertToRectange();
                    this.OnPropertyChanged("ShparePhi");
                }
            }
        }

        /// <summary>
        /// Like ConvertToRectange, but assigns the whole Point3D to Position in one step instead of
        /// setting X, Y and Z separately.
        /// </summary>
        private void CalShpare()
        {
            Func<double, double, double, Point3D> fun = BuildConvert(CoordSystem.Spherical, CoordSystem.Rectangular);
            if (fun != null)
            {
                this.Position.Point3D = fun(this.shpareR, this.shpareTheta, this.shparePhi);
            }
        }

        /// <summary>
        /// Returns null for a pair not listed, such as Rectangular to Rectangular, which is why
        /// every caller checks for null. Pairs that mix cylindrical and spherical pass through
        /// rectangular.
        /// </summary>
        private Func<double, double, double, Point3D> BuildConvert(CoordSystem lastCoord, CoordSystem currentCoord)
        {
            Func<double, double, double, Point3D> fun = null;
            if (lastCoord == CoordSystem.Cylindrical && currentCoord == CoordSystem.Rectangular)
            {
                fun = (double x, double y, double z) =>
                {
                    return CoordTransform.ConvertColumnToCube(x, y, z);
                };
            }
            else if (lastCoord == CoordSystem.Cylindrical && currentCoord == CoordSystem.Spherical)
            {
                // Example: cylindrical (1, 0, 1) becomes rectangular (1, 0, 1), then spherical r =
                // √2, theta = 0, phi = 45.
                fun = (double x, double y, double z) =>
                {
                    Point3D p = CoordTransform.ConvertColumnToCube(x, y, z);
                    return CoordTransform.ConvertCubeToSphere(p.X, p.Y, p.Z);
                };
            }
            else if (lastCoord == CoordSystem.Rectangular && currentCoord == CoordSystem.Cylindrical)
            {
                fun = (double x, double y, double z) =>
                {
                    return CoordTransform.ConvertCubeToColumn(x, y, z);
                };
            }
            else if (lastCoord == CoordSystem.Rectangular && currentCoord == CoordSystem.Spherical)
            {
                fun = (double x, double y, double z) =>
                {
                    return CoordTransform.ConvertCubeToSphere(x, y, z);
                };
            }
            else if (lastCoord == CoordSystem.Spherical && currentCoord == CoordSystem.Cylindrical)
            {
                fun = (double x, double y, double z) =>
                {
                    // The spherical input is read as r, theta, phi, matching ConvertSphereToCube's
                    // parameter order.
                    Point3D p = CoordTransform.ConvertSphereToCube(x, y, z);
                    return CoordTransform.ConvertCubeToColumn(p.X, p.Y, p.Z);
                };
            }
            else if (lastCoord == CoordSystem.Spherical && currentCoord == CoordSystem.Rectangular)
            {
                fun = (double x, double y, double z) =>
                {
                    return CoordTransform.ConvertSphereToCube(x, y, z);
                };
            }
            return fun;
        }

        public Vertex3D Vertex { get; set; }

        public NodeIndex3D NodeIndex { get; set; }

        public MeasureIndex3D MeasureIndex { get; set; }
       
        public Mesh3DDomain MeshDomain { get; set; }

        public VertexAxis3D VertexAxis { get; set; }

        private Position3D position;
        public Position3D Position
        {
            get { return position; }
            set 
            {
                // The old position is unsubscribed first so that its later changes no longer
                // update this observer.
                if (position != value)
                {
                    if (this.position != null)
                    {
                        this.position.PropertyStateChanged -= new StateChangedHandler(position_PropertyStateChanged);
                    }
                    this.position = value;
                    if (value != null)
                    {
                        // Removing before adding keeps exactly one subscription, even if this
                        // handler was already attached to the new position.
                        this.position.PropertyStateChanged -= new StateChangedHandler(position_PropertyStateChanged);
                        this.position.PropertyStateChanged += new StateChangedHandler(position_PropertyStateChanged);
                        // Fills both caches straight away, so the cylindrical and spherical values
                        // match the new position before any change event arrives.
                        this.ConvertToColumn(this.position.Point3D);
                        this.ConvertToShpare(this.position.Point3D);
                    }
                }
            }
        }
    }
}
