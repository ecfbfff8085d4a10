/*
 * Declares the contract for a file-backed store that reads and writes byte ranges at absolute
 * positions. It also covers a second, separate "jump" file, which has its own open check and its
 * own read/write pair. Concrete subclasses supply opening, sizing, buffering, flushing and
 * deletion.
 */
using System;
using System.Runtime.CompilerServices;
namespace Algorithm
{
    public abstract class IFile
    {
        public string m_strFilePath;
        protected string m_strJumpFilePath;

        public abstract bool OpenFile(string strDir, string name, string postFix, bool isCreate, bool isNeedJumpFile, bool isNeedOpenOrCreateFile);
        public abstract bool OpenFile(string filePath, bool isCreate);
        public abstract bool IsOpen();
        public abstract bool IsJumpOpen();
        public abstract void Flush();
        public abstract void CloseFile();
        public abstract bool GetFileSize(out long fileSize);
        public abstract void SetLength(long fileLength);
        public abstract bool DelFile();
        public abstract void SetUseBuffer(bool bUse);
        public abstract bool ClearData(int dataFileHeadSize);
        public abstract void ModifyFileLength();
        public abstract void SetFastDealStatus(bool isFast, int dwNumberOfBytesToMap = 65536);
        /// <summary>
        /// The jump pair has the same parameters as ReadData and WriteData but works on the jump
        /// file, alongside IsJumpOpen and the isNeedJumpFile flag of the first OpenFile overload.
        /// </summary>
        public abstract int ReadJumpData(long seekPos, byte[] data, int dataOffset, int readByteSize);
        public abstract bool WriteJumpData(long seekPos, byte[] data, int dataOffset, int saveByteSize);
        public abstract int ReadData(long seekPos, byte[] data, int dataOffset, int readByteSize);
        public abstract bool WriteData(long seekPos, byte[] data, int dataOffset, int saveByteSize);
        public abstract bool WriteData(long seekPos, IntPtr point, int dataOffset, int saveByteSize);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IFile()
        {
            // Both paths start as empty strings rather than null, so reading them before any file
            // is opened gives an empty path.
            m_strFilePath = "";
            m_strJumpFilePath = "";
        }
    }
}
