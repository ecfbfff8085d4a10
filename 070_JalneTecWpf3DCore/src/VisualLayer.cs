/*
 * Abstract base for a drawable layer. It holds the mesh domain, the viewports it draws into and
 * two flags, and leaves rendering, building, animation and cleanup to derived classes. MeshDomain
 * and Viewports are virtual so a derived class can change what assignment does; here they only
 * store the value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using JalneTec.Wpf3D.Domain;

namespace JalneTec.Wpf3D.Core
{
    /// <summary>
    /// 层
    /// </summary>
    public abstract class VisualLayer : IDisposable
    {
        #region Field
        /// <summary>
        /// False until set; this class only stores the flag and never reads it.
        /// </summary>
        protected bool canRender;
        protected Mesh3DDomain meshDomain;
        protected ObservableCollection<Viewport3D> viewports;
        /// <summary>
        /// Starts true; like canRender it is only stored here, and acting on it is left to derived
        /// classes.
        /// </summary>
        protected bool isVisible = true;

        #endregion

        #region Abstract Method
        public abstract void Render();

        public abstract void UnRender();

        public abstract void RemoveLayer();

        public abstract void ChangeViewType();

        public abstract void Transform();

        public abstract System.Windows.Media.Media3D.Visual3D Build();

        public abstract void Dispose();
        public abstract void SelectMesh();

        public abstract void BeginAnimation(IList<Position3D> positions);
        #endregion

        #region Property

        /// <summary>
        /// 允许渲染，用于在开关3D的时候表示是否执行刷新操作
        /// </summary>
        public bool CanRender
        {
            get
            {
                return this.canRender;
            }
            set
            {
                this.canRender = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                isVisible = value;
            }
        }
        public virtual Mesh3DDomain MeshDomain
        {
            get
            {
                return this.meshDomain;
            }
            set
            {
                this.meshDomain = value;
            }
        }

        public virtual ObservableCollection<Viewport3D> Viewports
        {
            get
            {
                return viewports;
            }
            set
            {
                viewports = value;
            }
        }
        #endregion
    }
}
