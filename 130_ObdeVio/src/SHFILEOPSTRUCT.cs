/*
 * Holds the fields of the Windows shell's SHFILEOPSTRUCT, pairing a wFunc operation with
 * FLIE_FLAGS options.
 */
using System;

namespace ObdeVio
{
    public struct SHFILEOPSTRUCT
    {
        public IntPtr hwnd;
        public wFunc wFunc;
        public string pFrom;
        public string pTo;
        public FLIE_FLAGS fFlags;
        public bool fAnyAborted;
        public IntPtr hNameMappings;
        public string lpsProgressTitle;
    }
}
