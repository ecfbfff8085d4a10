// Stand-in for the Word primary interop assembly (Microsoft.Office.Interop.Word), which no registry
// serves: Word is a host program. As in the real assembly, the types are COM interface declarations
// (only the members the program calls) and Word does the work. Creating the application goes through
// COM activation; with no Word registered on the machine that fails as it does on a Windows machine
// without Office: COMException "Class not registered" (REGDB_E_CLASSNOTREG).
using System.Collections;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    [ComImport, Guid("00020970-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }

    public class ApplicationClass
    {
        public ApplicationClass()
        {
            // Word.Application is activated from the registry; no Word is registered here.
            throw new COMException("Retrieving the COM class factory for component with CLSID {000209FF-0000-0000-C000-000000000046} failed: Class not registered", unchecked((int)0x80040154));
        }
    }

    public interface _Application
    {
        bool Visible { get; set; }
        WdAlertLevel DisplayAlerts { get; set; }
        Documents Documents { get; }
        Selection Selection { get; }
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface Documents : IEnumerable
    {
        Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible);
        Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform);
    }

    public interface Document : _Document
    {
    }

    [ComImport, Guid("0002096B-0000-0000-C000-000000000046")]
    public interface _Document
    {
        Window ActiveWindow { get; }
        PageSetup PageSetup { get; }
        Paragraphs Paragraphs { get; }
        Tables Tables { get; }
        Range Content { get; }
        void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks);
        void Close([Optional] ref object SaveChanges, [Optional] ref object OriginalFormat, [Optional] ref object RouteDocument);
    }
}
