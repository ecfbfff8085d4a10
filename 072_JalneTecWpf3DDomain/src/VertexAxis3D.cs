/*
 * Holds three rotation angles for one mesh vertex, tied to the vertex by id and to its owning
 * mesh. Each angle setter raises PropertyStateChanged with the old and new value before storing,
 * then ordinary change notice, so undo handlers see every edit. The public theta fields bypass
 * both events; Clone writes them that way, and NotifyProperties lets a caller announce all three
 * angles after such direct writes.
 */
using System;
using ObdeVio;

namespace JalneTec.Wpf3D.Domain
{
    public class VertexAxis3D : NotifyPropertyChanged, ICloneable
    {
        protected String id;

       
        public string Id
        {
            get { return id; }
            // Assigning Id raises no notification.
            set { id = value; }
        }
        
        protected Mesh3DDomain parentMeshDomain; //所属的mesh

        /// <summary>
        /// Writing these fields directly raises no event of either kind; call NotifyProperties
        /// afterwards so views refresh.
        /// </summary>
        public double thetaX;
        public double thetaY;
        public double thetaZ;

        /// <summary>
        /// for undo and redo   主要用于改变state
        /// >>>>>>这里仅限于目前的矢量方向
        /// </summary>
        public event StateChangedHandler PropertyStateChanged;
       


        public Mesh3DDomain ParentMeshDomain
        {
            get { return parentMeshDomain; }
            set
            {
                // Only a different mesh raises the change notice.
                if (parentMeshDomain != value)
                {
                    parentMeshDomain = value;
                    OnPropertyChanged("ParentMeshDomain");
                }
            }
        }

        public double ThetaX
        {
            get { return thetaX; }
            set
            {
                if (thetaX != value)
                {
                    #region 条件事件：state changed
                    // StateArgs is built even with no subscriber; the handler runs while thetaX
                    // still holds the old value.
                    StateArgs args = new StateArgs();
                    args.NewValue = value;
                    args.OldValue = thetaX;
                    args.PropertyName = "ThetaX";
                    if (PropertyStateChanged != null)
                    {
                        PropertyStateChanged(this, args);
                    }
                    #endregion

                    thetaX = value;
                    OnPropertyChanged("ThetaX");
                }
            }
        }

        public double ThetaY
        {
            get { return thetaY; }
            set
            {
                if (thetaY != value)
                {
                    #region 条件事件：state changed
                    StateArgs args = new StateArgs();
                    args.NewValue = value;
                    args.OldValue = thetaY;
                    args.PropertyName = "ThetaY";
                    if (PropertyStateChanged != null)
                    {
                        PropertyStateChanged(this, args);
                    }
                    #endregion


                    thetaY = value;
                    OnPropertyChanged("ThetaY");
                }
            }
        }

        public double ThetaZ
        {
            get { return thetaZ; }
            set
            {
                if (thetaZ != value)
                {
                    #region 条件事件：state changed
                    StateArgs args = new StateArgs();
                    args.NewValue = value;
                    args.OldValue = thetaZ;
                    args.PropertyName = "ThetaZ";
                    if (PropertyStateChanged != null)
                    {
                        PropertyStateChanged(this, args);
                    }
                    #endregion

                    thetaZ = value;
                    OnPropertyChanged("ThetaZ");
                }
            }
        }

        #region ICloneable 成员
        public object Clone()
        {
            // Fields are set rather than properties, so the copy fires no events; the parent mesh
            // reference is shared and subscribers are not carried over.
            return new VertexAxis3D()
            {
                Id = Id,
                thetaX = thetaX,
                thetaY = thetaY,
                thetaZ = thetaZ,
                ParentMeshDomain = ParentMeshDomain
            };
        }
        #endregion

        /// <summary>
        /// notify angles to updat
        /// 因为4.0不支持INotifyPropertyChangedEx<T,PropertyExpression<T>>
        /// 所以要通知改变，
        /// </summary>
        public void NotifyProperties() 
        {
            // Raises only PropertyChanged, never PropertyStateChanged, so nothing reaches undo
            // handlers.
            OnPropertyChanged("ThetaX");
            OnPropertyChanged("ThetaY");
            OnPropertyChanged("ThetaZ");
        }
    }
}
