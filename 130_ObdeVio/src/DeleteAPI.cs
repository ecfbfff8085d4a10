/*
 * Calls the Windows shell SHFileOperation to copy files or delete them to the Recycle Bin, with no
 * confirmation, error dialog or progress shown. Each method returns "" when the call gives zero
 * and "ERROR" for any other result.
 */
namespace ObdeVio
{
    using System.Runtime.InteropServices;

    public class DeleteAPI
    {
        [DllImport("shell32.dll")]
        private static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);

        public static string Copy(string from, string to)
        {
            SHFILEOPSTRUCT shFile = new SHFILEOPSTRUCT();
            shFile.wFunc = wFunc.FO_COPY;
            // The shell reads pFrom and pTo as lists of paths separated by nulls and ended by an
            // empty entry, so the extra "\0" closes a one-path list.
            shFile.pFrom = from + "\0";
            shFile.pTo = to + "\0";
            shFile.fFlags = FLIE_FLAGS.FOF_NOERRORUI | FLIE_FLAGS.FOF_ALLOWUNDO | FLIE_FLAGS.FOF_NOCONFIRMATION | FLIE_FLAGS.FOF_SILENT;
            shFile.fAnyAborted = false;
            if (SHFileOperation(ref shFile) != 0)
            {
                return "ERROR";
            }
            return string.Empty;
        }

        public static string DeleteToRecycled(string path)
        {
            SHFILEOPSTRUCT shFile = new SHFILEOPSTRUCT();
            shFile.wFunc = wFunc.FO_DELETE;
            shFile.pFrom = path + "\0";
            // The first character is taken as the drive, so "D:\data\a.txt" gives "D:\Recycled";
            // an empty path makes Substring throw.
            shFile.pTo = string.Format("{0}:\\Recycled\0", path.Substring(0, 1));
            // FOF_ALLOWUNDO is the flag that sends a delete to the Recycle Bin instead of removing
            // the file.
            shFile.fFlags = FLIE_FLAGS.FOF_NOERRORUI | FLIE_FLAGS.FOF_ALLOWUNDO | FLIE_FLAGS.FOF_NOCONFIRMATION | FLIE_FLAGS.FOF_SILENT;
            shFile.fAnyAborted = false;
            if (SHFileOperation(ref shFile) != 0)
            {
                return "ERROR";
            }
            return string.Empty;
        }
    }
}
