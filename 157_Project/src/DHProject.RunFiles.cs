using System;
using System.IO;
using Algorithm;

namespace Project
{
    public partial class DHProject
    {
        /// <summary>
        /// 回溯数据所在的子目录（运行目录下）
        /// </summary>
        private const string REBACK_DATA = @"RebackData\";

        /// <summary>
        /// 路径的第一级名称（盘符或首个目录名），如 "C:\a\b" 为 "C"
        /// </summary>
        private static string GetFirstFolderName(string strPath)
        {
            string[] parts = strPath.Split(new char[] { ':', '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length == 0 ? "" : parts[0];
        }

        /// <summary>
        /// 目录中最近写入的运行文件；没有时为空
        /// </summary>
        private static string GetCurRunFile(string strFolderPath)
        {
            if (string.IsNullOrEmpty(strFolderPath) || !Directory.Exists(strFolderPath))
            {
                return "";
            }
            string strLast = "";
            DateTime tmLast = DateTime.MinValue;
            foreach (string file in Directory.GetFiles(strFolderPath, "*." + ProjectRunParam.RUN_SUFFIX, SearchOption.AllDirectories))
            {
                DateTime tm = File.GetLastWriteTime(file);
                if (tm > tmLast)
                {
                    tmLast = tm;
                    strLast = file;
                }
            }
            return strLast;
        }

        /// <summary>
        /// 打开工程时恢复运行的激活状态：bActive 时设为激活运行，否则不激活
        /// </summary>
        private void OpenRun(Run run, bool bActive)
        {
            if (bActive)
            {
                ActiveRun(run.m_RunSerialNumber);
            }
            else
            {
                run.Active = false;
            }
        }

        /// <summary>
        /// 加上前缀和当前时间的文件名，如 "Convert_20240101120000_R1"
        /// </summary>
        private static string GetCoverHeadByDate(string strHead, string strName)
        {
            return strHead + DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + strName;
        }

        /// <summary>
        /// 运行名称已设置时，运行参数可直接使用
        /// </summary>
        private static bool CheckRunIsOk(ProjectRunParam param)
        {
            return !string.IsNullOrEmpty(param.RunName);
        }

        /// <summary>
        /// 删除与strDir同一驱动器上、非活动且没有采样数据的运行（自动创建运行时留下的空运行）
        /// </summary>
        private void AutoDelRunDir(string strDir, bool bOnlyEmpty)
        {
            Run[] runs = m_Runs.ToArray();
            foreach (Run run in runs)
            {
                if (run.Active || !IsSameFilePath(strDir, run.GetRunPath()))
                {
                    continue;
                }
                if (bOnlyEmpty && run.m_SampleDataCollect.GetInstantCount() > 0)
                {
                    continue;
                }
                DeleteRun(run.m_RunSerialNumber);
            }
        }
    }
}
