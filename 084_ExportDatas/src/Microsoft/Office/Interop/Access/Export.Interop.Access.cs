/*
 * Local COM declarations of the Access enums and the DoCmd interface that the text import calls,
 * so Access can be driven without referencing a full interop assembly. TypeIdentifier marks each
 * type as equivalent to the Access type-library type with the same library GUID and full name.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Access
{
    [TypeIdentifier("4affc9a0-5f99-101b-af4e-00aa003f0f07", "Microsoft.Office.Interop.Access.AcTextTransferType")]
    public enum AcTextTransferType
    {
        /// <summary>
        /// Members take implicit values from 0 in declaration order, so this order must match the
        /// type library; acImportDelim is 0.
        /// </summary>
        acImportDelim,
        acImportFixed,
        acExportDelim,
        acExportFixed,
        acExportMerge,
        acLinkDelim,
        acLinkFixed,
        acImportHTML,
        acExportHTML,
        acLinkHTML
    }
    [TypeIdentifier("4affc9a0-5f99-101b-af4e-00aa003f0f07", "Microsoft.Office.Interop.Access.AcQuitOption")]
    public enum AcQuitOption
    {
        acQuitPrompt,
        acQuitSaveAll,
        acQuitSaveNone
    }
    [ComImport, Guid("C547E760-9658-101B-81EE-00AA004750E2"), TypeIdentifier]
    public interface DoCmd
    {
        /// <summary>
        /// Calls are dispatched by these DispId values, so each must equal the Access type-library
        /// member.
        /// </summary>
        [DispId(1023)]
        void Quit([In] AcQuitOption Options = AcQuitOption.acQuitSaveAll);
        [DispId(1031)]
        void RunSQL([In, MarshalAs(UnmanagedType.Struct)] object SQLStatement, [In, Optional, MarshalAs(UnmanagedType.Struct)] object UseTransaction);
        [DispId(1042)]
        void TransferText([DefaultParameterValue(AcTextTransferType.acImportDelim), Optional, In] AcTextTransferType TransferType, [Optional, In, MarshalAs(UnmanagedType.Struct)] object SpecificationName, [Optional, In, MarshalAs(UnmanagedType.Struct)] object TableName, [In, Optional, MarshalAs(UnmanagedType.Struct)] object FileName, [MarshalAs(UnmanagedType.Struct), In, Optional] object HasFieldNames, [In, Optional, MarshalAs(UnmanagedType.Struct)] object HTMLTableName, [MarshalAs(UnmanagedType.Struct), In, Optional] object CodePage);
    }
}
