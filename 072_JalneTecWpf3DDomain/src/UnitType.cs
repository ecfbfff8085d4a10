/*
 * Enumerates three unit choices, declared in the order m, cm, mm.
 */
namespace JalneTec.Wpf3D.Domain
{
    public enum UnitType
    {
        m,cm,mm
    }
}
