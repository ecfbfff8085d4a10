namespace Algorithm
{
    /// <summary>
    /// 路条数属性
    /// </summary>
    public class SurfacePathCountProxy : BaseSurfaceProxy
    {
        /// <summary>
        /// This radius is held locally and is not written to Group.Parameters, so area calculations
        /// that read Group.Parameters do not see it.
        /// </summary>
        private double radius;

        public override void OnInitialization()
        {
            base.OnInitialization();
            InternalResetInputItems(Group.InputItemCount);
        }

        public double Radius
        {
            get { return radius; }
            set
            {
                if (radius != value)
                {
                    radius = value;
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
                    // Stores the count before rebuilding, because UpdateArea divides by PathCount.
                    Group.Parameters.InputItemsCount = value;
                    ResetInputItems(value);
                    OnPropertyChanged("PathCount");
                }
            }
        }
    }
}
