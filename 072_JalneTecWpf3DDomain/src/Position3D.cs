/*
 * Wraps a 3D point with an id so a mesh vertex can be edited, compared and undone: the Point3D
 * setter raises PropertyStateChanged with the old value unless frozen, then raises notices for
 * Point3D, X, Y and Z. The X, Y and Z setters rebuild the point through that setter, while
 * PointShow3D writes the same field without the state event for display updates. Equality and
 * hashing use both id and point, and ordering uses the id alone.
 */
using System;
using System.Windows.Media.Media3D;
using ObdeVio;

namespace JalneTec.Wpf3D.Domain
{
    public class Position3D : NotifyPropertyChanged, ICloneable,IComparable
    {
        public string id;
        public Point3D point3D;


        /// <summary>
        /// Separate from point3D and raises no notice when set.
        /// </summary>
        Point3D? colorPoint3D = null;
        /// <summary>
        /// For color show when mouse over  其他的point3d
        /// </summary>
        public Point3D? ColorPoint3D
        {
            get { return colorPoint3D; }
            set { colorPoint3D = value;  }
        }

        public Position3D()
        {
            id = IdCreator.CreateId();
        }

        public Position3D(Point3D p)
            : this()
        {
            this.Point3D = p;
        }

        public string Id
        {
            get { return id; }
            set { id = value;}
        }

       

        public Point3D Point3D
        {
            get
            {
                return point3D;
            }
            set
            {
                if (point3D != value)
                {
                    // Freeze only suppresses this state event; PropertyChanged still fires below.
                    if (PropertyStateChanged != null && !isFreezing)
                    {
                        StateArgs args = new StateArgs();
                        args.NewValue = value;
                        args.OldValue = point3D;
                        args.PropertyName = "Point3D";
                        PropertyStateChanged(this, args);
                    }

                    point3D = value;

                    OnPropertyChanged("Point3D");
                    OnPropertyChanged("X");
                    OnPropertyChanged("Y");
                    OnPropertyChanged("Z");

                  

                }
            }
        }

        public event StateChangedHandler PropertyStateChanged;



        /// <summary>
        /// for mesh show    star
        /// </summary>
        
        public Point3D PointShow3D
        {
            get
            {
                return point3D;
            }
            set
            {
                // Same field as Point3D but never raises PropertyStateChanged, frozen or not.
                if (point3D != value)
                {
                    point3D = value;

                    OnPropertyChanged("Point3D");
                    OnPropertyChanged("X");
                    OnPropertyChanged("Y");
                    OnPropertyChanged("Z");

                }
            }
        }

        /// <summary>
        /// for mesh show  end
        /// </summary>

        public double X
        {
            get { return point3D.X; }
            set
            {
                if (Point3D.X != value)
                {
                    // Going through the Point3D property fires the state event and all four
                    // notices, after which X is announced a second time.
                    Point3D = new Point3D(value, Point3D.Y, Point3D.Z);
                    OnPropertyChanged("X");
                }
            }
        }

        public double Y
        {
            get { return point3D.Y; }
            set
            {
                if (Point3D.Y != value)
                {
                    Point3D = new Point3D(Point3D.X, value, Point3D.Z);
                    OnPropertyChanged("Y");
                }
            }
        }

        public double Z
        {
            get { return point3D.Z; }
            set
            {
                if (Point3D.Z != value)
                {
                    Point3D = new Point3D(Point3D.X, Point3D.Y, value);
                    OnPropertyChanged("Z");
                }
            }
        }

        public override bool Equals(object obj)
        {
            Position3D p = obj as Position3D;
            if (p == null)
                return false;

            return (id == p.id && Point3D == p.Point3D);
        }

        /// <summary>
        /// Equal objects share id and point, so they get the same id hash and the same point
        /// string, keeping the hash consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return id.GetHashCode() + Point3D.ToString().GetHashCode();
        }

        #region ICloneable public member

        public object Clone()
        {
            // The parameterless constructor makes a fresh id, overwritten here; the new object has
            // no subscribers, so setting Point3D raises no state event.
            Position3D temp=new Position3D();
            temp.id = this.id;
            temp.Point3D = this.Point3D;
            return temp;           
        }

        #endregion


        #region IComparable 成员

        public int CompareTo(object obj)
        {
            // Orders by id alone; for anything that is not a Position3D this instance is reported
            // as coming first.
            Position3D p = obj as Position3D;
            if (p== null)
                return -1;
            return this.id.CompareTo(p.id);
        }
        #endregion

        private bool isFreezing = false;

        /// <summary>
        /// 冻结该property：赋值时不再触发property_states_changed 事件
        /// 防止collumn节点编辑时触发事件出现死循环
        /// </summary>
        public void Freeze() { isFreezing = true; }
        public void UnFreeze() { isFreezing = false; }
    }
}
