
/*
 * Holds middle data and by default returns no Y coordinate scale drawer.
 */
namespace Display
{
    public class ICreateDrawYCoordScale_Builder
    {
        public MiddleData m_MiddleData;

        virtual public DrawCoordScaleBase CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
