/*
 * Applies run edits to the loaded project (delete, combine, resample or intercept) instead of
 * writing an export file. InitParam checks that the user's selection suits the chosen action.
 * SaveData then dispatches on that action, returning 4 when no project is loaded and 0 otherwise.
 */
using System;
using Algorithm;
using ViewControl;

namespace ExportData
{
   public class CyteTroExport : DataExport
    {
        protected override void SelectFileName()
        {
            m_FileName = "intercept";
        }

        /// <summary>
        /// 参数初始化，判断当前操作是否合法
        /// </summary>
        /// <returns></returns>
        protected override bool InitParam()
        {
            bool ret = true;
            if (m_ExportParam.m_RunAction == RunOperator.Combine)
            {
                if (m_UseSelParam.m_lstCombineRun != null)
                {
                    // Combining needs at least two runs, so a single selected run is rejected.
                    if (m_UseSelParam.m_lstCombineRun.Count <= 1)
                        ret = false;
                }
                else
                    ret = false;

            }
            else
            {
                // Every action except Combine needs at least one start/end range; a null or empty
                // list fails.
                if (m_UseSelParam.m_lstStartEnd == null)
                    ret = false;
                else if (m_UseSelParam.m_lstStartEnd.Count == 0)
                    ret = false;
            }

            return ret;
        }

        protected override int SaveData(CommonControl baseControl)
        {
            if (m_Project == null)
                return 4;

            if (m_ExportParam.m_RunAction == RunOperator.Del)
            {
                m_Project.DeleteRunData(m_UseSelParam.m_lstStartEnd);

                return 0;
            }
            else if (m_ExportParam.m_RunAction == RunOperator.Combine)
            {
                m_Project.CombineRunData(m_UseSelParam.m_lstCombineRun);

                return 0;
            }

            // Resample and intercept use only the first selected range; any further ranges are
            // ignored.
            double StartTime = m_UseSelParam.m_lstStartEnd[0].m_StartTime;
            double EndTime = m_UseSelParam.m_lstStartEnd[0].m_EndTime;

            if (m_ExportParam.m_RunAction == RunOperator.ReSample)
            {
                int delIndex = 0;
                // Resampling all blocks passes index 0 together with the all-block flag.
                if (m_ExportParam.IsAllBlock == true)
                    delIndex = 0;
                else
                    delIndex = m_InstantIndex;

                m_Project.ResampleRun(m_ExportParam.SampleFreq, delIndex, StartTime, EndTime, m_ExportParam.IsAllBlock);

                return 0;
            }

            if (m_ExportParam.m_RunAction == RunOperator.Intercept)
            {
                m_Project.IntercepteRun("", m_InstantIndex, StartTime, EndTime, true);

                return 0;
            }

            // Any other action falls through and reports 0 without changing the project.
            return 0;
        }

    }

}
