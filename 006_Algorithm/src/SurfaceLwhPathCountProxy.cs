/*
 * A surface proxy whose length, width, height and path count each come from one text box and are
 * stored directly on the group. The dimension setters recompute areas through
 * UpdateAreaParameters, and changing the path count resets the input rows to the new count.
 */
using ObdeVio;
namespace Algorithm
{
    /// <summary>
    /// 长宽高和测点数，均或要求输入一个文本框
    /// </summary>
    public class SurfaceLwhPathCountProxy : BaseSurfaceProxy
    {
        /// <summary>
        /// 长宽高和测点数一起进行输入
        /// </summary>
        public override void OnInitialization()
        {
            base.OnInitialization();
            // After base initialization, the input rows are sized to the path count already stored
            // in the group.
            InternalResetInputItems(Group.InputItemCount);
        }

        #region 为Group引用的属性封装

        /// <summary>
        /// Declared with new, these hide the base members of the same names; Length maps to
        /// SurfaceW and Width to SurfaceD.
        /// </summary>
        public new double Length
        {
            get
            {
                return Group.SurfaceW;
            }
            set
            {
                // Writes only when a group exists and the value differs, then refreshes the areas
                // before notifying.
                if ((null != Group) && Group.SurfaceW != value)
                {
                    Group.SurfaceW = value;

                    // 更新面积

                    UpdateAreaParameters();

                    OnPropertyChanged("Length");
                }
            }
        }

        public new double Width
        {
            get
            {
                return Group.SurfaceD;
            }
            set
            {
                if ((null != Group) && Group.SurfaceD != value)
                {
                    Group.SurfaceD = value;

                    // 更新面积

                    UpdateAreaParameters();

                    OnPropertyChanged("Width");
                }
            }
        }

        public new double Height
        {
            get
            {
                return Group.SurfaceH;
            }
            set
            {
                if ((null != Group) && Group.SurfaceH != value)
                {
                    Group.SurfaceH = value;

                    // 更新面积

                    UpdateAreaParameters();

                    OnPropertyChanged("Height");
                }
            }
        }

        public new int PathCount
        {
            get
            {
                return Group.InputItemCount;
            }
            set
            {
                // This setter resets the rows through ResetInputItems rather than recomputing
                // areas.
                if (Group.InputItemCount != value)
                {
                    Group.InputItemCount = value;
                    ResetInputItems(Group.InputItemCount);
                    OnPropertyChanged("PathCount");
                }
            }
        }

        #endregion
    }
}
