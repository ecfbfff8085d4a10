using Display;
using ObdeVio;

namespace CommonReport.Lorravio
{
    /// <summary>
    /// The same common module, built with the Lorravio pickup-precision builder.
    /// </summary>
    class GraphCreateModule : CreateCommonModule
    {
        public GraphCreateModule() 
        {
            m_PickupPrecBuilder = new CreateLorravioPickupPrec_Common_Builder();
        }
    }
}
