// Stand-in for Microsoft.Office.Core.MsoTriState from the Office shared type library (office.dll),
// which no registry serves; values as in the type library.
namespace Microsoft.Office.Core
{
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }
}
