/*
 * Models a selectable mesh vertex identified by a position id, whose coordinates live in a
 * Position3D looked up from the parent mesh's PositionDict. Setting Id or ParentMeshDomain
 * resolves that Position. X, Y and Z all write through Point3D, which raises PropertyStateChanged
 * unless the vertex is frozen. Hiding a vertex also deactivates it. Per-axis formula text can be
 * archived into one string and parsed back, and a comparer lets the line builder merge lines that
 * share the same vertices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;
using ObdeVio;

namespace JalneTec.Wpf3D.Domain
{
    /// <summary>
    /// Handler shape for the state events, carrying old and new values in StateArgs.
    /// </summary>
    public delegate void StateChangedHandler(object sender, StateArgs e);

    public class Vertex3D : NotifyPropertyChanged, ICloneable
    {
        public event StateChangedHandler ActiveStateChanged;
        public event StateChangedHandler VisibleStateChanged;

        protected string id;
        public string Id
        {
            get { return id; }
            set
            {
                id = value;
                // Position is resolved only when a parent is already set and knows the id;
                // otherwise the previous Position remains until ParentMeshDomain is assigned.
                if (id != null && parentMeshDomain != null && parentMeshDomain.PositionDict.ContainsKey(id))
                {
                    position = parentMeshDomain.PositionDict[id];
                }
            }
        }

        protected int meshIndex;
        protected bool isActive;
        protected bool visible = true;

        public bool Visible
        {
            get { return visible; }
            set
            {
                if (visible != value)
                {
                    StateArgs e = new StateArgs();
                    e.OldValue = visible;
                    e.NewValue = value;
                    // IsActive is cleared while visible is still true, because the IsActive setter
                    // ignores changes once Visible is false. VisibleStateChanged then fires before
                    // PropertyChanged.
                    if (!value)
                    {
                        IsActive = false;
                    }
                    visible = value;
                    if (VisibleStateChanged != null)
                    {
                        VisibleStateChanged(this, e);
                    }
                    OnPropertyChanged("Visible");
                }
            }
        }
        protected bool isFreezing;
        protected CoordSystem coordinateSystem;
        public CoordSystem CoordinateSystem
        {
            get { return coordinateSystem; }
            set
            {
                if (coordinateSystem != value)
                {
                    coordinateSystem = value;
                    OnPropertyChanged("CoordinateSystem");
                }
            }
        }

        public int MeshIndex
        {
            get { return meshIndex; }
            // The setter is internal, so only code in this assembly renumbers vertices.
            internal set
            {
                if (meshIndex != value)
                {
                    meshIndex = value;
                    OnPropertyChanged("MeshIndex");
                }
            }
        }

        protected Mesh3DDomain parentMeshDomain;
        public Mesh3DDomain ParentMeshDomain
        {
            get { return parentMeshDomain; }
            set
            {
                if (parentMeshDomain != value)
                {
                    parentMeshDomain = value;
                    if (parentMeshDomain != null)
                    {
                        // The vertex takes the parent's coordinate system and, if its id is known
                        // there, its Position.
                        CoordinateSystem = parentMeshDomain.CoordinateSystem;
                        if (id != null && parentMeshDomain.PositionDict.ContainsKey(id))
                        {
                            position = parentMeshDomain.PositionDict[id];
                        }
                    }
                    OnPropertyChanged("ParentMeshDomain");
                }
            }
        }

        //必须是Visible为true，IsActive才能设置为true
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                // A hidden vertex silently keeps its current active state.
                if (!Visible)
                {
                    return;
                }
                if (isActive != value)
                {
                    StateArgs e = new StateArgs();
                    e.OldValue = isActive;
                    e.NewValue = value;
                    isActive = value;
                    if (ActiveStateChanged != null)
                    {
                        ActiveStateChanged(this, e);
                    }
                    OnPropertyChanged("IsActive");
                }
            }
        }
        protected Position3D position;
        public Position3D Position
        {
            get { return position; }
        }
        /// <summary>
        /// 三维表示的运动情况(移动或者旋转)
        /// </summary>
        public event StateChangedHandler PropertyStateChanged;

        public Point3D Point3D
        {
            get { return Position == null ? new Point3D() : Position.Point3D; }
            set
            {
                // Without a Position, nothing is stored or raised. OldValue is read before the
                // write so the event carries both coordinates. While frozen, the position still
                // moves but PropertyStateChanged stays silent, and this setter raises no
                // PropertyChanged of its own.
                if (Position != null && Position.Point3D != value)
                {
                    StateArgs e = new StateArgs();
                    e.NewValue = value;
                    e.OldValue = Point3D;
                    e.PropertyName = "Point3D";
                    Position.Point3D = value;
                    if (!isFreezing && PropertyStateChanged != null)
                    {
                        PropertyStateChanged(this, e);
                    }
                }
            }
        }
        public double X
        {
            set
            {
                if (Position != null && Position.X != value)
                {
                    // Routing through Point3D gives X the same movement event and freeze handling
                    // as a full point write.
                    Point3D =
                        new Point3D(value, Point3D.Y, Point3D.Z);
                    OnPropertyChanged("X");
                }
            }
            get
            {
                return Position == null ? 0 : Position.X;
            }

        }

        public double Y
        {
            set
            {
                var p = Point3D;
                if (p.Y != value)
                {
                    Point3D =
                    new Point3D(Point3D.X, value, Point3D.Z);
                    OnPropertyChanged("Y");
                }
            }
            get
            {
                return Position == null ? 0 : Position.Y;
            }
        }

        public double Z
        {
            set
            {
                var p = Point3D;
                if (p.Z != value)
                {
                    Point3D =
                    new Point3D(Point3D.X, Point3D.Y, value);
                    OnPropertyChanged("Z");
                }
            }
            get
            {
                return Position == null ? 0 : Position.Z;
            }
        }


        public string[] InsertionMI = new string[] { "1", "2", "3" };
        public double[] InsertionA = new double[] { 0, 0, 0 };


        private bool isFormulaInput;
        public bool IsFormulaInput
        {
            get { return isFormulaInput; }
            set
            {
                if (value != isFormulaInput)
                {
                    isFormulaInput = value;
                    OnPropertyChanged("IsFormulaInput");
                }
            }
        }

        private string expressionX;
        public string ExpressionX
        {
            get { return expressionX; }
            set
            {
                if (value != expressionX)
                {
                    expressionX = value;
                    OnPropertyChanged("ExpressionX");
                    if (ExpressionChanged != null)
                    {
                        ExpressionChanged();
                    }
                }
            }
        }
        private string expressionY;
        public string ExpressionY
        {
            get { return expressionY; }
            set
            {
                if (value != expressionY)
                {
                    expressionY = value;
                    OnPropertyChanged("ExpressionY");
                    if (ExpressionChanged != null)
                    {
                        ExpressionChanged();
                    }
                }
            }
        }
        private string expressionZ;
        public string ExpressionZ
        {
            get { return expressionZ; }
            set
            {
                if (value != expressionZ)
                {
                    expressionZ = value;
                    OnPropertyChanged("ExpressionZ");
                    if (ExpressionChanged != null)
                    {
                        ExpressionChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Invoked after any one of the three expressions changes, following that expression's
        /// PropertyChanged.
        /// </summary>
        public Action ExpressionChanged;

        /// <summary>
        /// Text is produced only when isFormulaInput is false, as "x;y;z": expressions "a", "b" and
        /// "c" give "a;b;c". While the flag is true the result is empty.
        /// </summary>
        public string FormulaArchivedText
        {
            get
            {
                if (!isFormulaInput)
                {
                    return string.Format("{0};{1};{2}", expressionX, expressionY, expressionZ);
                }
                return "";
            }
        }
        public void ParseFormula(string formulaArchivedText)
        {
            // Null or empty text marks formula input and leaves the expressions as they are.
            if (string.IsNullOrEmpty(formulaArchivedText))
            {
                isFormulaInput = true;
                return;
            }
            isFormulaInput = false;
            string[] ss = formulaArchivedText.Split(';');
            // Exactly three parts are required; "1;2", or an expression containing ';', leaves the
            // expressions unchanged although the flag is already false. Fields are written
            // directly, so no PropertyChanged or ExpressionChanged is raised.
            if (ss == null || 3 != ss.Length)
            {
                return;
            }
            expressionX = ss[0];
            expressionY = ss[1];
            expressionZ = ss[2];
        }



        /// <summary>
        /// Freeze and UnFreeze only gate PropertyStateChanged in the Point3D setter. They do not
        /// nest, so one UnFreeze ends any number of Freeze calls.
        /// </summary>
        public void Freeze()
        {
            isFreezing = true;
        }

        public void UnFreeze()
        {
            isFreezing = false;
        }

        public object Clone()
        {
            // Id is assigned before ParentMeshDomain, so the copy resolves its Position from the
            // parent's PositionDict in that setter rather than copying it. IsFormulaInput,
            // visibility and activity are not copied, so the copy starts visible, inactive and
            // with the flag false.
            Vertex3D v = new Vertex3D
            {
                Id = id,
                ParentMeshDomain = ParentMeshDomain,
                expressionX = expressionX,
                expressionY = expressionY,
                expressionZ = expressionZ
            };
            return v;
        }

        /// <summary>
        /// Sets the flag directly, skipping the visibility rule and ActiveStateChanged, but still
        /// raising PropertyChanged.
        /// </summary>
        public void SetActive(bool active)
        {
            isActive = active;
            OnPropertyChanged("IsActive");
        }
    }

    public class Line3DEqualityComparer : IEqualityComparer<Line3D>
    {
        #region IEqualityComparer<Line3D> 成员

        public bool Equals(Line3D x, Line3D y)
        {
            Line3D s = y;

            if (s == null)
            {
                return false;
            }
            // Two lines are equal when every vertex of x is found in y and every vertex of y is
            // found in x, so the vertex order does not matter.
            return x.LineVertexes.All(F => s.LineVertexes.Contains(F))
                && s.LineVertexes.All(F => x.LineVertexes.Contains(F));
        }

        public int GetHashCode(Line3D obj)
        {
            // The hash comes from the string form of LineVertexes. HashSet compares lines with
            // Equals only when their hashes match, so lines that Equals treats as equal merge only
            // if these strings agree.
            return obj.LineVertexes.ToString().GetHashCode();
        }

        #endregion
    }

}
