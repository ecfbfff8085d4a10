using Algorithm;

namespace ViewControl
{
    internal class BlockModel : BaseModel
    {
        /// <summary>
        /// Intentionally empty, so a refresh leaves this model with no rows.
        /// </summary>
        public override void RefreshTableData()
        {
        }
    }
}
