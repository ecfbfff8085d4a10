/*
 * Base for Y-axis drawer builders; it holds MiddleData, and the default CreateModel returns null,
 * so there is no axis without an override.
 */
namespace Display
{
    /// <summary>
    /// Y轴的Builder
    /// </summary>
    public class ICreateDrawYCoordAxis_Builder
    {
        public MiddleData m_MiddleData;
        public virtual DrawCoordAxisBase CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
