// Stand-in for the Access primary interop assembly (Microsoft.Office.Interop.Access), which no registry
// serves: Access is a host program. As in the real assembly, the types are COM interface declarations
// (only the members the program calls) and Access does the work. Creating the application goes through
// COM activation; with no Access registered on the machine that fails as it does on a Windows machine
// without Office: COMException "Class not registered" (REGDB_E_CLASSNOTREG).
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access
{
    [ComImport, Guid("68CCE6C0-6129-101B-AF4E-00AA003F0F07"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }

    public class ApplicationClass
    {
        public ApplicationClass()
        {
            // Access.Application is activated from the registry; no Access is registered here.
            throw new COMException("Retrieving the COM class factory for component with CLSID {73A4C9C1-D68D-11D0-98BF-00A0C90DC8D9} failed: Class not registered", unchecked((int)0x80040154));
        }
    }

    public interface _Application
    {
        bool Visible { get; set; }
        DoCmd DoCmd { get; }
        void NewCurrentDatabase(string filepath);
    }

    public interface DoCmd
    {
        void TransferText(AcTextTransferType TransferType, object SpecificationName, object TableName, object FileName, object HasFieldNames, object HTMLTableName, object CodePage);
        void RunSQL(object SQLStatement, object UseTransaction);
        void Quit(AcQuitOption Options);
    }

    public enum AcTextTransferType
    {
        acImportDelim = 0,
    }

    public enum AcQuitOption
    {
        acQuitSaveAll = 1,
        acQuitSaveNone = 2,
    }
}
