/*
 * A surface proxy whose measuring points are a plain count and whose size is a radius, both stored
 * on Group. Initialization builds Group.InputItemCount items via InternalResetInputItems. Later
 * count changes go through ResetInputItems, and radius changes call UpdateAreaParameters.
 */
namespace Algorithm
{
    /// <summary>
    /// 表面测点代理
    /// </summary>
    public class SurfaceMeasurePointCountProxy : BaseSurfaceProxy
    {
        public override void OnInitialization()
        {
            base.OnInitialization();

            InternalResetInputItems(Group.InputItemCount);
        }

        public double Radius
        {
            get
            {

                return Group.Radius;
            }
            set
            {
                if (Group.Radius != value)
                {
                    Group.Radius = value;
                    UpdateAreaParameters();
                    OnPropertyChanged("Radius");
                }
            }
        }

        public int MeasurePointCount
        {
            get
            {
                return Group.InputItemCount;
            }
            set
            {
                if (Group.InputItemCount != value)
                {
                    // The count is written to Group first, and the rebuild is given that stored
                    // value.
                    Group.InputItemCount = value;
                    ResetInputItems(Group.InputItemCount);
                    OnPropertyChanged("MeasurePointCount");
                }
            }
        }
    }
}
