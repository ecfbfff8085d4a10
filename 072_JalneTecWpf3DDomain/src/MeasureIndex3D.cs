/*
 * Represents one measure index tied to a mesh domain, with an id, an index string and a data flag.
 * It raises property-change notifications. The MeasureIndex setter cleans its input, tells
 * PropertyStateChanged subscribers the old and new values, and only then stores the value.
 * MeasureShowIndex writes the same field with no cleaning and no state event.
 */
using System;
using System.Windows.Media.Media3D;
using ObdeVio;

namespace JalneTec.Wpf3D.Domain
{
    public class MeasureIndex3D : NotifyPropertyChanged, ICloneable
    {
        protected string id;

        protected Mesh3DDomain parentMeshDomain;

        public string measureIndex = string.Empty;

        public bool hasData = false;

        public event StateChangedHandler PropertyStateChanged;

        public string Id
        {
            get { return id; }
            set
            {
                id = value;
            }
        }

        public Mesh3DDomain ParentMeshDomain
        {
            get { return parentMeshDomain; }
            set
            {
                if (parentMeshDomain != value)
                {
                    parentMeshDomain = value;
                    this.OnPropertyChanged("ParentMeshDomain");
                }
            }
        }

        public string MeasureIndex
        {
            get { return measureIndex; }
            set
            {
                // The check compares the raw input, so "05" against a stored "5" passes it, is
                // cleaned to "5", and fires the event with equal old and new values.
                if (measureIndex != value)
                {
                    int index = 0;
                    // Outcomes: "" stays empty, "abc" keeps the current value, "-3" is clamped to
                    // "0", and "7" stays "7".
                    if (value == "")
                    {
                        value = string.Empty;
                    }
                    else if (!int.TryParse(value, out index))
                    {
                        value = this.measureIndex;
                    }
                    else
                    {
                        if (index < 0)
                        {
                            index = 0;
                        }
                        value = index.ToString();
                    }
                    // The event fires before measureIndex is assigned, so handlers still read the
                    // previous value through the field.
                    StateArgs arg = new StateArgs();
                    arg.NewValue = value;
                    arg.OldValue = this.measureIndex;
                    arg.PropertyName = "MeasureIndex";
                    if (this.PropertyStateChanged != null)
                    {
                        this.PropertyStateChanged(this, arg);
                    }
                    measureIndex = value;
                    this.OnPropertyChanged("MeasureIndex");
                }
            }
        }

        /// <summary>
        /// Set-only and unvalidated. It still raises "MeasureIndex" so that bindings on that
        /// property refresh.
        /// </summary>
        public string MeasureShowIndex
        {
            set
            {
                if (measureIndex != value)
                {
                    measureIndex = value;
                    this.OnPropertyChanged("MeasureIndex");
                }
            }
        }

        public bool HasData
        {
            get { return this.hasData; }
            set { this.hasData = value; }
        }

        /// <summary>
        /// The parent mesh domain reference is shared, not copied. HasData is not carried over and
        /// starts false.
        /// </summary>
        public object Clone()
        {
            return new MeasureIndex3D()
            {
                Id = this.Id,
                MeasureIndex = this.MeasureIndex,
                ParentMeshDomain = this.ParentMeshDomain,
            };
        }
    }
}
