/*
 * Saver for Access output that goes into a single file, picked by AccessExport when
 * IsSaveInOneFile is true. SaveData forwards the count, the optional name list and the export
 * parameter's source-data flag to SaveToAccess and returns that method's result.
 */
using ObdeVio;

namespace ExportDatas
{
    /// <summary>
    /// 数据保存单个表里面
    /// </summary>
    class AccessCombineSave : AccessSave
    {
        public AccessCombineSave()
        {
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="dataCount"></param>
        /// <returns></returns>
        protected override int SaveData(long dataCount, ObdeVio.StrList fns = null)
        {
            return SaveToAccess(dataCount, m_ExportParam.m_IsOutPutSourceData, fns);
        }

        //保存数据到access数据
        private int SaveToAccess(long dataCount, bool bOutPutSourceData, ObdeVio.StrList fns =null)
        {
            return -1;
        }
    }
}
