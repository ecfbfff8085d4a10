/*
 * View model for picking one surface of a measurement method: a method proxy owns a list of
 * surface proxies, keeps one of them selected, and pushes the selection into the SPWGroup reached
 * through its PowerGroupViewModel. The constructor only sets the name; Initialization has to be
 * called afterwards to add the surfaces and preselect the first one without touching the group.
 * Selecting through SelectedSurface writes the surface ID into the group, clears and rebuilds its
 * input items and has the surface check its conditions. ProjectMethodProxy supplies ID 1, a
 * localized name and six surfaces.
 */
namespace WPFControls_DH.AnalysisAcoustics
{
    using System;
    using System.Collections.Generic;
    using ObdeVio;
    using System.Collections.ObjectModel;
    using Algorithm;

    /// <summary>
    /// 封装功能方法
    /// </summary>
    public class BaseMethodProxy : NotifyPropertyChanged
    {
        #region 基本属性

        /// <summary>
        ///表面类型编号
        /// </summary>
        public int ID
        {
            get;
            protected set;
        }

        /// <summary>
        /// 表面类型名称
        /// </summary>
        protected string name;

        //是否被选中
        private bool isSelected;

        //当前被选中的表面类型
        private BaseSurfaceProxy selectedSurface;

        public BaseMethodProxy()
        {
            // A virtual call from the base constructor, so an override runs before the derived
            // constructor body; ProjectMethodProxy's name is therefore set before its ID.
            InitializeName();
        }

        public void Initialization()
        {
            InitializeSurfaces();
        }

        /// <summary>
        /// 初始化表面
        /// </summary>
        protected virtual void InitializeSurfaces()
        {
            if (surfaces.Count > 0)
            {
                // Uses InternalSelectedSurface, so the first surface is selected with a
                // notification only, with no group update and no condition check.
                this.InternalSelectedSurface = surfaces[0];
            }
        }

        /// <summary>
        /// 初始化名称
        /// </summary>
        protected virtual void InitializeName()
        {
        }

        /// <summary>
        /// 增加一种表面
        /// </summary>
        public void AddSurface(BaseSurfaceProxy surface)
        {
            if (surface == null)
            {
                throw new ArgumentNullException("surface can not be null!");
            }

            if (!surfaces.Contains(surface))
            {
                // Only a surface not already in the list is linked back to this method and added;
                // duplicates are ignored.
                surface.MethodProxy = this;
                surfaces.Add(surface);
            }
        }

        /// <summary>
        /// 清除所有表面
        /// </summary>
        public void ClearSurfaces()
        {
            surfaces.Clear();
        }

        /// <summary>
        /// 移除一种表面
        /// </summary>
        public void RemoveSurface(BaseSurfaceProxy surface)
        {
            if (surface == null)
            {
                throw new ArgumentNullException("surface can not be null!");
            }

            if (surfaces.Contains(surface))
            {
                surfaces.Remove(surface);
            }
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// 当前是否被选中
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }

            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// 当前被选中的声功率表面的类型
        /// </summary>
        public BaseSurfaceProxy SelectedSurface
        {
            get { return selectedSurface; }
            set
            {
                // A change here writes the surface into the group before raising the notification;
                // assigning null over a non-null selection throws ArgumentNullException from
                // MethodSurface_SelectedChanged.
                if (selectedSurface != value)
                {
                    selectedSurface = value;
                    MethodSurface_SelectedChanged(this.selectedSurface);
                    OnPropertyChanged("SelectedSurface");
                }

                // Conditions are checked for any non-null value, even an unchanged one, so a
                // change checks them twice, once inside MethodSurface_SelectedChanged and once
                // here.
                if (value != null)
                {
                     value.CheckConditions();
                }
            }
        }

        internal BaseSurfaceProxy InternalSelectedSurface
        {
            get { return selectedSurface; }
            set
            {
                // Changes the selection with a notification only: no group update and no condition
                // check.
                if (selectedSurface != value)
                {
                    selectedSurface = value;
                    OnPropertyChanged("SelectedSurface");
                }
            }
        }

        internal BaseSurfaceProxy InternalNotifySelectedSurface
        {
            get { return selectedSurface; }
            set
            {
                // Same as InternalSelectedSurface, but also checks the conditions of any non-null
                // value.
                if (selectedSurface != value)
                {
                    selectedSurface = value;
                    OnPropertyChanged("SelectedSurface");
                }

                if (value != null)
                {
                    value.CheckConditions();
                }
            }
        }

        public void UpdateSelectedSurface()
        {
            // Reapplies the current surface to the group; throws ArgumentNullException when no
            // surface is selected.
            MethodSurface_SelectedChanged(this.selectedSurface);
        }

        private void MethodSurface_SelectedChanged(BaseSurfaceProxy d)
        {
            if (d == null)
            {
                throw new ArgumentNullException("BaseSurfaceProxy d can not be null!");
            }

            //方法被修改则需要更改算法参数
            if (this.Group != null)
            {               
                // The group takes the surface ID, its input items are cleared, the surface updates
                // its selected status and then resets its inputs for the group's current
                // InputItemCount; without a group only the condition check below runs.
                this.Group.SurfaceOrPathID = d.ID;
                this.Group.ClearInputItems();
                d.UpdateSelectedStatus();
                d.InternalResetInputItems(this.Group.InputItemCount);
            }

            d.CheckConditions();
        }

        /// <summary>
        /// 所有属于当前声功率大类的表面类型
        /// </summary>
        private ObservableCollection<BaseSurfaceProxy> surfaces = new ObservableCollection<BaseSurfaceProxy>();

        public ObservableCollection<BaseSurfaceProxy> Surfaces
        {
            get
            {
                return surfaces;
            }
        }
        #endregion

        #region  power
        /// <summary>
        /// the powerGroup wrapper.
        /// </summary>
        public PowerGroupViewModel PowerGroup
        {
            get
            {
                return powerGroup;
            }

            set
            {
                if (powerGroup != value)
                {
                    powerGroup = value;
                }
            }
        }

        public SPWGroup Group
        {
            get
            {
                if (this.PowerGroup != null)
                {
                    // Null when no PowerGroupViewModel has been set.
                    return this.PowerGroup.Group;
                }
                return null;
            }
        }

        PowerGroupViewModel powerGroup;
        #endregion
    }

    /// <summary>
    /// 投影法方法类
    /// </summary>
    public class ProjectMethodProxy : BaseMethodProxy
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProjectMethodProxy()
        {
            //初始化表面编号
            this.ID = 1;
        }

        /// <summary>
        /// 初始化表面
        /// </summary>
        protected override void InitializeSurfaces()
        {
            // Surfaces are added in this order, so ProjectHemisphereProxy becomes the initial
            // selection in the base call.
            AddSurface(new ProjectHemisphereProxy());
            AddSurface(new ProjectOneReflectorsProxy());
            AddSurface(new ProjectTwoReflectorsProxy());
            AddSurface(new ProjectThreeReflectorsProxy());
            AddSurface(new ProjectPathProxy());
            AddSurface(new ProjectAxisPathProxy());

            base.InitializeSurfaces();
        }

        /// <summary>
        /// 初始化名称
        /// </summary>
        protected override void InitializeName()
        {
            // Localized name text for this method.
            name = MultiLanguage.GetText(8069);
        }
    }
}
