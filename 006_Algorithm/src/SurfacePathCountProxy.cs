/*
 * Adds a radius and a path count to the base surface, both stored in Group.Parameters, and keeps
 * the test points in step with them.
 */
namespace Algorithm
{
    /// <summary>
    /// 路条数属性
    /// </summary>
    public class SurfacePathCountProxy : BaseSurfaceProxy
    {
        public override void OnInitialization()
        {
            base.OnInitialization();
            // Rebuilds the points from the new Group without handing them back to it.
            InternalResetInputItems(Group.InputItemCount);
        }

        public double Radius
        {
            get { return Group.Parameters.Radius; }
            set
            {
                if (Group.Parameters.Radius != value)
                {
                    // Stored in the group before the areas are recalculated from it.
                    Group.Parameters.Radius = value;
                    // Recomputes each point's area and then hands the points to Group.
                    UpdateAreaParameters();
                    OnPropertyChanged("Radius");
                }
            }
        }

        public int PathCount
        {
            get { return Group.Parameters.InputItemsCount; }
            set
            {
                if (Group.Parameters.InputItemsCount != value)
                {
                    Group.Parameters.InputItemsCount = value;
                    // The count is stored first, so the rebuild and a subclass's area split both
                    // read the new value; the points are then handed to Group.
                    ResetInputItems(value);
                    OnPropertyChanged("PathCount");
                }
            }
        }
    }
}
