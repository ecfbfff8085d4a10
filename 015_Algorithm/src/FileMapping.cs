using System;
using System.IO;

namespace Algorithm
{
    /// <summary>
    /// 用文件映射读写数据文件和跳变文件(AuthQuery.IsUseNewFileOperator为真时代替FileProxy)。
    /// 普通状态用SlowMemory每次映射一段视图，快速处理状态(SetFastDealStatus)用FastMemory保持视图。
    /// </summary>
    public class FileMapping : IFile
    {
        IMapFactory m_Map = new SlowMemory();

        public static uint GetPartitionsize()
        {
            return FileMappingHelper.GetPartitionsize();
        }

        public override bool OpenFile(string strDir, string name, string postFix, bool isCreate, bool isNeedJumpFile, bool isNeedOpenOrCreateFile)
        {
            if (!strDir.EndsWith("\\"))
                strDir = string.Format("{0}\\", strDir);
            m_strFilePath = strDir + name + postFix;
            m_strJumpFilePath = (isNeedJumpFile && FileProxy.m_NeedJump) ? strDir + name + ".jump" : "";
            if (isNeedOpenOrCreateFile == false)
                return true;
            return Open(isCreate);
        }

        public override bool OpenFile(string filePath, bool isCreate)
        {
            m_strFilePath = filePath;
            m_strJumpFilePath = "";
            return Open(isCreate);
        }

        bool Open(bool isCreate)
        {
            CloseFile();
            MapParam param = m_Map.oMapParam;
            try
            {
                long size = PrepareFile(m_strFilePath, isCreate);
                param.FilePath = m_strFilePath;
                param.FileSize = size;
                param.DataSize = size;
                param.oFileMemory = size > 0 ? FileMappingHelper.CreateFileMapping(m_strFilePath) : IntPtr.Zero;
                param.bFileInit = true;
                if (m_strJumpFilePath != "")
                {
                    long jumpSize = PrepareFile(m_strJumpFilePath, isCreate);
                    param.JumpFilePath = m_strJumpFilePath;
                    param.JumpFileSize = jumpSize;
                    param.JumpDataSize = jumpSize;
                    param.oJumpMemory = jumpSize > 0 ? FileMappingHelper.CreateFileMapping(m_strJumpFilePath) : IntPtr.Zero;
                    param.bJumpInit = true;
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("CreateDataFile Error " + m_strFilePath + e.Message + e.StackTrace);
                param.bFileInit = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// 新建(或打开不存在时新建)文件，返回文件长度
        /// </summary>
        static long PrepareFile(string path, bool isCreate)
        {
            if (isCreate || !File.Exists(path))
            {
                using (new FileStream(path, FileMode.Create)) { }
                return 0;
            }
            return new FileInfo(path).Length;
        }

        public override bool IsOpen()
        {
            return m_Map.oMapParam.bFileInit;
        }

        public override bool IsJumpOpen()
        {
            return m_Map.oMapParam.bJumpInit;
        }

        public override void Flush()
        {
        }

        public override void CloseFile()
        {
            // 关闭前把文件截到实际数据长度
            m_Map.ModifyFileLength();
            m_Map.CloseFile();
        }

        public override bool GetFileSize(out long fileSize)
        {
            fileSize = m_Map.oMapParam.DataSize;
            return m_Map.oMapParam.bFileInit;
        }

        public override void SetLength(long fileLength)
        {
            m_Map.SetLength(fileLength);
        }

        public override bool DelFile()
        {
            return m_Map.DelFile();
        }

        public override void SetUseBuffer(bool bUse)
        {
        }

        public override bool ClearData(int dataFileHeadSize)
        {
            return m_Map.ClearData(dataFileHeadSize);
        }

        public override void ModifyFileLength()
        {
            m_Map.ModifyFileLength();
        }

        public override void SetFastDealStatus(bool isFast, int dwNumberOfBytesToMap = 65536)
        {
            if (isFast == (m_Map is FastMemory))
                return;
            MapParam param = m_Map.oMapParam;
            if (m_Map is FastMemory)
                ((FastMemory)m_Map).CloseView();
            m_Map = isFast ? new FastMemory { FileViewSize = (uint)dwNumberOfBytesToMap, JumpViewSize = (uint)dwNumberOfBytesToMap } : new SlowMemory();
            m_Map.oMapParam = param;
        }

        public override int ReadJumpData(long seekPos, byte[] data, int dataOffset, int readByteSize)
        {
            return m_Map.ReadData(true, seekPos, data, dataOffset, readByteSize);
        }

        public override bool WriteJumpData(long seekPos, byte[] data, int dataOffset, int saveByteSize)
        {
            return m_Map.WriteData(true, seekPos, data, dataOffset, saveByteSize);
        }

        public override int ReadData(long seekPos, byte[] data, int dataOffset, int readByteSize)
        {
            return m_Map.ReadData(false, seekPos, data, dataOffset, readByteSize);
        }

        public override bool WriteData(long seekPos, byte[] data, int dataOffset, int saveByteSize)
        {
            return m_Map.WriteData(false, seekPos, data, dataOffset, saveByteSize);
        }

        public override bool WriteData(long seekPos, IntPtr point, int dataOffset, int saveByteSize)
        {
            return m_Map.WriteData(false, seekPos, point, dataOffset, saveByteSize);
        }
    }
}
