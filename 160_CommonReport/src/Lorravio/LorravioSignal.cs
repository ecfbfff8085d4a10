/*
 * A statistics signal that also stores a time scale value.
 */
namespace CommonReport.Lorravio
{
    class LorravioSignal:StatSignal
    {
        public float m_TimeScale;
    }
}
