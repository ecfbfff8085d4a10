/*
 * Pairs a float value with a System.Drawing colour.
 */
namespace CommonReport.Pcb
{
    using Algorithm;
    using System.Drawing;

    public struct STRAIN_DATA
    {
        public Color m_color;
        public float m_fltData;
    }
}
