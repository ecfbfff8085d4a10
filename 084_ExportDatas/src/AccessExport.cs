/*
 * Exports data to an Access file. SelectFileName sets m_FileName: in automatic mode it builds a
 * timestamped .accdb path, otherwise it calls SetFileName(4057). SaveData then creates an
 * AccessSave subclass chosen by IsSaveInOneFile and passes this exporter to its Save.
 */
using System;
using System.IO;
using System.Data.OleDb;


using FenbeVel;
using ObdeVio;


using ZaldeRia;

using ExportDatas.Source.DataExport;

namespace ExportDatas
{
    /// <summary>
    /// Access数据库到出器。
    /// 完成Access数据库数据到处功能。
    /// </summary>
    class AccessExport : DataExport
    {
        public AccessExport()
        {
        }

        //默认保存窗口名称
        protected override void SelectFileName()
        {
            if (m_UseSelParam.m_IsAutoExport)
            {
                // Automatic mode opens no dialog; the file goes into an Exports folder under
                // Utility.BaseDir.
                String dirStr = Path.Combine(Utility.BaseDir, "Exports");
                // The name comes from the first signal's start time at sample index 0, read as a
                // DateTime binary value. It is formatted as 14 digits from year to second, so runs
                // whose start times differ by a second or more get different files.
                DateTime dt = DateTime.FromBinary(m_Signals[0].GetStartSampleTime(0));
                m_FileName = Path.Combine(dirStr, dt.ToString("yyyyMMddHHmmss") + ".accdb");
            }
            else
            {
                SetFileName(4057);
            }
        }

        //保存数据
        protected override int SaveData()
        {
            return SaveAsAccess();
        }

        //保存数据到Access
        protected int SaveAsAccess()
        {
            AccessSave accessSave = CreateSaveAccess();

            return accessSave.Save(this);
        }

        //创建Access保存对象
        protected AccessSave CreateSaveAccess()
        {
            AccessSave accessSave = null;
            if (m_ExportParam.IsSaveInOneFile)
            {//保存到一个文件里面
                accessSave = new AccessCombineSave();
            }
            else
            {//按分块数生成多个文件
                accessSave = new AccessSplitSave();
            }

            return accessSave;
        }
    }

}
