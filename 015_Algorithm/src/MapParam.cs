/*
 * Holds the settings and runtime state for one mapped data file and its companion jump file. For
 * each file it keeps the path, the base pointer of its mapping, a flag marking whether it has been
 * set up, a file size and a data size. Every property is a plain read-write pass-through to its
 * backing field with no checks, so the object enforces nothing. Callers decide when pointers,
 * flags and sizes are filled in and must keep them consistent with each other.
 */
using System;

namespace Algorithm
{
    /// <summary>
    /// 文件映射参数
    /// </summary>
    public class MapParam
    {
        /// <summary>
        /// 文件路径
        /// </summary>
        private string m_FilePath = string.Empty;

        /// <summary>
        /// 跳转文件路径
        /// </summary>
        private string m_JumpFilePath = string.Empty;

        /// <summary>
        /// 要影射的文件的句柄
        /// </summary>
        private IntPtr m_oFileMemory = IntPtr.Zero;

        /// <summary>
        /// 跳转文件内存基指针
        /// </summary>
        private IntPtr m_oJumpMemory = IntPtr.Zero;

        /// <summary>
        /// 映射文件已完成初始化化。
        /// </summary>
        private bool m_bFileInit = false;

        /// <summary>
        /// 跳转文件已完成初始化化。
        /// </summary>
        private bool m_bJumpInit = false;

        /// <summary>
        /// 文件大小（单位：字节）。
        /// </summary>
        private long m_FileSize;

        /// <summary>
        /// 数据大小(单位：字节).
        /// </summary>
        private long m_DataSize;

        /// <summary>
        /// 跳转文件大小。
        /// </summary>
        private long m_JumpFileSize;

        /// <summary>
        /// 跳转数据大小。
        /// </summary>
        private long m_JumpDataSize;

        #region 公共属性

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath
        {
            get
            {
                // Starts as an empty string; assigning a path opens or creates nothing.
                return m_FilePath;
            }
            set
            {
                m_FilePath = value;
            }
        }


        /// <summary>
        /// 跳转文件路径
        /// </summary>
        public string JumpFilePath
        {
            get
            {
                return m_JumpFilePath;
            }
            set
            {
                m_JumpFilePath = value;
            }
        }

        /// <summary>
        /// 文件内存基指针
        /// </summary>
        public IntPtr oFileMemory
        {
            // Defaults to IntPtr.Zero, so zero marks a mapping not yet assigned; the object never
            // frees or unmaps what is stored here.
            get
            {
                return m_oFileMemory;
            }
            set
            {
                m_oFileMemory = value;
            }
        }

        /// <summary>
        /// 跳转文件内存基指针
        /// </summary>
        public IntPtr oJumpMemory
        {
            get
            {
                return m_oJumpMemory;
            }
            set
            {
                m_oJumpMemory = value;
            }
        }

        /// <summary>
        /// 文件已完成初始化化
        /// </summary>
        public bool bFileInit
        {
            // This flag is independent of oFileMemory; setting it does not check that a pointer is
            // present.
            get
            {
                return m_bFileInit;
            }
            set
            {
                m_bFileInit = value;
            }
        }

        /// <summary>
        /// 跳转文件已完成初始化化。
        /// </summary>
        public bool bJumpInit
        {
            // Works the same way for the jump file, with no link to oJumpMemory.
            get 
            { 
                return m_bJumpInit; 
            }
            set 
            { 
                m_bJumpInit = value; 
            }
        }

        /// <summary>
        /// 文件大小。
        /// </summary>
        public long FileSize
        {
            // Sizes are 64-bit, so files beyond 4 GB can be described; the native calls need them
            // split into high and low halves first.
            get
            {
                return m_FileSize;
            }
            set
            {
                m_FileSize = value;
            }
        }

        /// <summary>
        /// 数据大小。
        /// </summary>
        public long DataSize
        {
            // DataSize is a separate field from FileSize, and nothing here keeps DataSize at or
            // below FileSize.
            get
            {
                return m_DataSize;
            }
            set
            {
                m_DataSize = value;
            }
        }

        /// <summary>
        /// 跳转文件大小。
        /// </summary>
        public long JumpFileSize
        {
            get
            {
                return m_JumpFileSize;
            }
            set
            {
                m_JumpFileSize = value;
            }
        }

        /// <summary>
        /// 跳转数据大小。
        /// </summary>
        public long JumpDataSize
        {
            get
            {
                return m_JumpDataSize;
            }
            set
            {
                m_JumpDataSize = value;
            }
        }

        #endregion
    }
}
