/*
 * Holds one triangular face as three string ids into the parent mesh's node index list, and keeps
 * the matching node numbers (NodeIndex1-3) in step with them. Setting the id list or a single id
 * re-derives the node numbers through InitializationNodeIndexes. Setting a node number goes the
 * other way: it finds the entry with that NodeIndex and writes its Id back. Changes are reported
 * through OnPropertyChanged and, for ids and activity, through the ActiveStateChanged and
 * PropertyStateChanged delegates. Lookups need ParentMeshDomain set first.
 */
#region NameSpace Reference
using System;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Collections.ObjectModel;
using ObdeVio;

#endregion

namespace JalneTec.Wpf3D.Domain
{
    /// <summary>
    /// 方块结构
    /// </summary>
    /// <remarks></remarks>
    public class Face3D : NotifyPropertyChanged, ICloneable
    {
        protected int index;

        protected bool isActive;
        /// <summary>
        /// Public delegate fields rather than events, so holders can invoke or replace them
        /// directly; ActiveStateChanged is raised only from the IsActive setter.
        /// </summary>
        public StateChangedHandler ActiveStateChanged;
        /// <summary>
        /// Raised from the TriangleIndice1-3 setters before the new value is stored, with the
        /// property name filled in on StateArgs.
        /// </summary>
        public StateChangedHandler PropertyStateChanged;
        protected Mesh3DDomain parentMeshDomain;

        /// <summary>
        /// Each instance starts with a fresh id from IdCreator; Clone and the Id setter overwrite
        /// it.
        /// </summary>
        protected string id = IdCreator.CreateId();

        /// <summary>
        /// Expected to hold exactly three ids, one per corner; InitializationNodeIndexes and the
        /// NodeIndex setters act on it only when Count is 3.
        /// </summary>
        protected ObservableCollection<string> triangleIndices = new ObservableCollection<string>();

        /// <summary>
        /// Kept apart from triangleIndices: the TriangleIndice setters do not write into the list,
        /// while the NodeIndex setters update both.
        /// </summary>
        protected string triangleIndice1 = String.Empty;

        protected string triangleIndice2 = String.Empty;

        protected string triangleIndice3 = String.Empty;

        /// <summary>
        /// Cached node numbers, filled lazily by the NodeIndex getters and refreshed whenever an id
        /// changes.
        /// </summary>
        protected string nodeIndex1;

        protected string nodeIndex2;

        protected string nodeIndex3;
        public string Id
        {
            get { return this.id; }
            set
            {
                this.id = value;
            }
        }

        public ObservableCollection<string> TriangleIndices
        {
            get { return this.triangleIndices; }
            // Replaces the list reference itself, without copying it or watching it for item
            // changes, then refreshes the cached node numbers.
            set
            {
                this.triangleIndices = value;
                InitializationNodeIndexes();
                OnPropertyChanged("TriangleIndices");
            }
        }
        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
                OnPropertyChanged("Index");
            }
        }

        public Mesh3DDomain ParentMeshDomain
        {
            get { return this.parentMeshDomain; }
            set
            {
                if (this.parentMeshDomain != value)
                {
                    // Setting the parent does not refresh node numbers; they are derived on the
                    // next id change or when a NodeIndex getter finds its cache null.
                    this.parentMeshDomain = value;
                    this.OnPropertyChanged("ParentMeshDomain");
                }
            }
        }

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }
            set
            {
                // Stores the new value before calling ActiveStateChanged, so handlers that read
                // IsActive already see it; SetActive bypasses this path.
                if (this.isActive != value)
                {                  
                    var stateArgs = new StateArgs();
                    stateArgs.OldValue = isActive;
                    stateArgs.NewValue = value;
                    this.isActive = value;
                    if (this.ActiveStateChanged != null)
                    {
                        this.ActiveStateChanged(this, stateArgs);
                    }
                    this.OnPropertyChanged("IsActive");
                }
            }
        }

        public string TriangleIndice1
        {
            get { return this.triangleIndice1; }
            set
            {
                if (value != this.triangleIndice1)
                {
                    // PropertyStateChanged fires while the field still holds the old id, so
                    // handlers reading TriangleIndice1 see the previous value; StateArgs carries
                    // both.
                    var stateArgs = new StateArgs();
                    stateArgs.NewValue = value;
                    stateArgs.OldValue = this.triangleIndice1;
                    stateArgs.PropertyName = "TriangleIndice1";
                    if (this.PropertyStateChanged != null)
                    {
                        this.PropertyStateChanged(this, stateArgs);
                    }
                    this.triangleIndice1 = value;
                    // Re-derives node numbers from triangleIndices, not from this field, so the
                    // new id changes NodeIndex1 only if the list is updated too.
                    this.InitializationNodeIndexes();
                    this.OnPropertyChanged("TriangleIndice1");
                }
            }
        }

        /// <summary>
        /// Same flow as TriangleIndice1, for the second corner.
        /// </summary>
        public string TriangleIndice2
        {
            get { return this.triangleIndice2; }
            set
            {
                if (value != this.triangleIndice2)
                {
                    var stateArgs = new StateArgs();
                    stateArgs.NewValue = value;
                    stateArgs.OldValue = this.triangleIndice2;
                    stateArgs.PropertyName = "TriangleIndice2";
                    if (this.PropertyStateChanged != null)
                    {
                        this.PropertyStateChanged(this, stateArgs);
                    }
                    this.triangleIndice2 = value;
                    this.InitializationNodeIndexes();
                    this.OnPropertyChanged("TriangleIndice2");
                }
            }
        }

        /// <summary>
        /// Same flow as TriangleIndice1, for the third corner.
        /// </summary>
        public string TriangleIndice3
        {
            get { return this.triangleIndice3; }
            set
            {
                if (value != this.triangleIndice3)
                {
                    var stateArgs = new StateArgs();
                    stateArgs.NewValue = value;
                    stateArgs.OldValue = this.triangleIndice3;
                    stateArgs.PropertyName = "TriangleIndice3";
                    if (this.PropertyStateChanged != null)
                    {
                        this.PropertyStateChanged(this, stateArgs);
                    }
                    this.triangleIndice3 = value;
                    this.InitializationNodeIndexes();
                    this.OnPropertyChanged("TriangleIndice3");
                }
            }
        }

        public string NodeIndex1
        {
            get
            {
                // A null cache triggers a lookup; if the lookup conditions are not met it stays
                // null and null is returned.
                if (this.nodeIndex1 == null)
                {
                    this.InitializationNodeIndexes();
                }
                return this.nodeIndex1;
            }
            set
            {
                if (this.nodeIndex1 != value)
                {
                    // Maps the node number to its entry; entering "12", for example, finds the
                    // entry whose NodeIndex is "12" and uses that entry's Id as this corner's id.
                    var nodeIndex = this.parentMeshDomain.NodeIndex.NodeIndexes.FirstOrDefault(F => F.NodeIndex == value);
                    // An unknown number leaves every field unchanged, and the notification makes
                    // bound views read back the current value.
                    if (nodeIndex == null)
                    {
                        this.OnPropertyChanged("NodeIndex1");
                        return;
                    }

                    this.TriangleIndice1 = nodeIndex.Id;
                    // Writes into the list only when it has three items, keeping slot 0 aligned
                    // with TriangleIndice1.
                    if (this.triangleIndices != null && this.triangleIndices.Count == 3)
                    {
                        this.triangleIndices[0] = nodeIndex.Id;
                    }
                    // Assigned last, after the TriangleIndice1 setter has re-derived node numbers
                    // from the list, so the field ends up holding the requested number.
                    this.nodeIndex1 = value;


                    this.OnPropertyChanged("NodeIndex1");
                }
            }
        }

        /// <summary>
        /// Mirrors NodeIndex1 for the second corner, using list slot 1 and TriangleIndice2.
        /// </summary>
        public string NodeIndex2
        {
            get
            {
                if (this.nodeIndex2 == null)
                {
                    this.InitializationNodeIndexes();
                }
                return this.nodeIndex2;
            }
            set
            {
                if (this.nodeIndex2 != value)
                {
                    var nodeIndex = this.parentMeshDomain.NodeIndex.NodeIndexes.FirstOrDefault(F => F.NodeIndex == value);
                    if (nodeIndex == null)
                    {
                        this.OnPropertyChanged("NodeIndex2");
                        return;
                    }
                    this.TriangleIndice2 = nodeIndex.Id;
                    if (this.triangleIndices != null && this.triangleIndices.Count == 3)
                    {
                        this.triangleIndices[1] = nodeIndex.Id;
                    }
                    this.nodeIndex2 = value;

                    this.OnPropertyChanged("NodeIndex2");
                }
            }
        }

        /// <summary>
        /// Mirrors NodeIndex1 for the third corner, using list slot 2 and TriangleIndice3.
        /// </summary>
        public string NodeIndex3
        {
            get
            {
                if (this.nodeIndex3 == null)
                {
                    this.InitializationNodeIndexes();
                }
                return this.nodeIndex3;
            }
            set
            {
                if (this.nodeIndex3 != value)
                {
                    var nodeIndex = this.parentMeshDomain.NodeIndex.NodeIndexes.FirstOrDefault(F => F.NodeIndex == value);
                    if (nodeIndex == null)
                    {
                        this.OnPropertyChanged("NodeIndex3");
                        return;
                    }
                    this.TriangleIndice3 = nodeIndex.Id;
                    if (this.triangleIndices != null && this.triangleIndices.Count == 3)
                    {
                        this.triangleIndices[2] = nodeIndex.Id;
                    }
                    this.nodeIndex3 = value;
                    this.OnPropertyChanged("NodeIndex3");
                }
            }
        }

        #region 方块复制
        public object Clone()
        {
            // The copy gets the same Id and index and a new list of the same id strings, but no
            // parent, handlers, TriangleIndice1-3 values or active state.
            Face3D clone = new Face3D();
            clone.Id = this.Id;
            clone.index = this.index;
            if (this.TriangleIndices != null)
            {
                // The copy has no parent yet, so setting TriangleIndices here derives no node
                // numbers.
                clone.TriangleIndices = new ObservableCollection<string>(from F in this.TriangleIndices select F.ToString());
            }
            return clone;
        }
        #endregion

        #region Method -- 初始化方块结构的节点索引
        private void InitializationNodeIndexes()
        {
            // All four conditions must hold; otherwise the cached numbers keep their old values
            // and no notification is sent.
            if (this.parentMeshDomain != null && this.triangleIndices != null && this.triangleIndices.Count == 3 && this.parentMeshDomain.NodeIndex.NodeIndexes.Count > 0)
            {
                // Each corner id is matched against the node entries' Ids, with list slots 0 to 2
                // giving node numbers 1 to 3.
                this.nodeIndex1 = this.parentMeshDomain.NodeIndex.NodeIndexes.FirstOrDefault(F => F.Id == this.triangleIndices[0]).NodeIndex;
                this.nodeIndex2 = this.parentMeshDomain.NodeIndex.NodeIndexes.FirstOrDefault(F => F.Id == this.triangleIndices[1]).NodeIndex;
                this.nodeIndex3 = this.parentMeshDomain.NodeIndex.NodeIndexes.FirstOrDefault(F => F.Id == this.triangleIndices[2]).NodeIndex;
                this.OnPropertyChanged("NodeIndex1");
                this.OnPropertyChanged("NodeIndex2");
                this.OnPropertyChanged("NodeIndex3");
            }
        }
        #endregion 
        #region Method -- 设置面片是否被选中
        /// <summary>
        /// Sets the flag and notifies bindings without the equality check, so ActiveStateChanged
        /// handlers are not invoked.
        /// </summary>
        public void SetActive(bool active)
        {
            this.isActive = active;
            this.OnPropertyChanged("IsActive");
        }
        #endregion
    }
}
