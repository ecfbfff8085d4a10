using System.Collections.Generic;
using System.IO;
using Algorithm;

namespace MilaRix
{
    /// <summary>
    /// Valrolor Zero File Class
    /// </summary>
    class ZeroFile : IValrolorFile
    {
        /// <summary>
        /// Zero files carry no data: every write does nothing and GetPairCount always returns 0.
        /// </summary>
        public ZeroFile(string rootPath)
            : base(rootPath)
        {

        }

        /// <summary>
        /// 文件类型
        /// </summary>
        public override ValrolorFileType ValrolorFileType
        {
            get
            {
                return ValrolorFileType.ValrolorZero;
            }
        }

        /// <summary>
        /// 根据路径得到数据文件夹
        /// </summary>
        /// <param name="rootPath">路径</param>
        /// <returns>存储数据的文件夹路径</returns>
        protected override string GetDataPath(string rootPath)
        {
            return Path.Combine(rootPath, ValrolorFolderName, NodeDefine.ZEROFOLDERNAME);
        }

        /// <summary>
        /// 根据事件类型得到配对数
        /// </summary>
        /// <param name="eventType">事件类型</param>
        /// <returns>数量</returns>
        protected override int GetPairCount(int eventType)
        {
            // Zero events are never paired.
            return 0;
        }

        public override void CraeteDataFileHeader(List<Signal> lstSignal, ref PercentItem wpfPercent)
        {
        }

        public override void AddSignalData(bool isExist, Signal signal, string filePath, long dataOffset)
        {
        }
        public override void CreateTimeFile(List<TimeValue> lstTimeValue, ref PercentItem WpfPercent)
        {
        }
    }

    /// <summary>
    /// Valrolor HandZero File Class
    /// </summary>
    class HandZeroFile : ZeroFile
    {
        /// <summary>
        /// Same as ZeroFile, but the files go under the Hand folder and carry the HandZero type.
        /// </summary>
        public HandZeroFile(string rootPath)
            : base(rootPath)
        {

        }

        /// <summary>
        /// 根据路径得到数据文件夹
        /// </summary>
        /// <param name="rootPath">路径</param>
        /// <returns>存储数据的文件夹路径</returns>
        protected override string GetDataPath(string rootPath)
        {
            return Path.Combine(rootPath, ValrolorHandFolderName, NodeDefine.ZEROFOLDERNAME);
        }

        /// <summary>
        /// 文件类型
        /// </summary>
        public override ValrolorFileType ValrolorFileType
        {
            get
            {
                return ValrolorFileType.HandZero;
            }
        }
    }
}
