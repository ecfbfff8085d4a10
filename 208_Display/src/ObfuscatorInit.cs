// Stands in for the other halves of these partial classes, which the obfuscator that processed
// the original assembly generated (each constructor calls a static set-up helper, and
// CalYValuePels_Common also calls the obfuscator's module runtime). The halves are not in the
// tree. The classes declare no fields of their own, so the per-instance set-up has nothing to
// initialise, and the plain (not obfuscated) build has no obfuscator runtime to start.
namespace Display
{
    public partial class CalCursorPels_Common
    {
        private static void InitializeInstance(CalCursorPels_Common instance)
        {
        }
    }

    public partial class CalUnitPels_Polar_Axis
    {
        private static void InitializeInstance(CalUnitPels_Polar_Axis instance)
        {
        }
    }

    public partial class CalUnitPels_XYRecorder_SingleAxisX
    {
        private static void InitializeUnitPels(CalUnitPels_XYRecorder_SingleAxisX instance)
        {
        }
    }

    public partial class CalYellowLinePels_Common
    {
        private static void InitializeMembers(CalYellowLinePels_Common instance)
        {
        }
    }

    public partial class CalYValuePels_Common
    {
        private static void InitializeInstance(CalYValuePels_Common instance)
        {
        }
    }
}

namespace ObfuscatorRuntime
{
    internal static class ModuleRuntime
    {
        internal static void Start()
        {
        }
    }
}
