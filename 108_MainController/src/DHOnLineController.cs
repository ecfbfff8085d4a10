/*
 * Adapter that serves online queries and run control by forwarding every call to the
 * IAnalysisManage held in m_AnalysisManage, which must be assigned before any method runs or each
 * call throws NullReferenceException. Query methods fetch lists from the manager and overwrite
 * RunSerialNumber on every returned item with the fixed string "OnLineRunSerialNumber", so the
 * strRunSerialNumber argument is never used. Control methods such as sampling, clearing and menu
 * or module switching pass straight through. Mac_Key is a plain pair of two integer IDs.
 */
using System;
using System.Collections.Generic;
using Algorithm;

namespace MainController
{
    public class DHOnLineController:IOnLineQuery, ILookupSignal
    {
        /// <summary>
        /// Single shared dependency for all members; nothing here creates or checks it, so the
        /// owner must set it first.
        /// </summary>
        public IAnalysisManage m_AnalysisManage;

        #region IOnLineQuery 成员

        public Signal FindSignal(string strSerialNumber)
        {
            return m_AnalysisManage.FindSignal(strSerialNumber);
        }

        public Signal FindSignal(int SignalType, string strSerialNumber)
        {
            return m_AnalysisManage.FindSignal(SignalType, strSerialNumber);
        }

        /// <summary>
        /// The list is passed by ref so the manager can fill or replace the caller's list; this
        /// wrapper adds no stamping for these results.
        /// </summary>
        public void FindSignal(List<int> lstSignalID, ref List<Signal> lstSignal, bool isIncludePrjSignal, bool bFindInside)
        {
            m_AnalysisManage.FindSignal(lstSignalID, ref lstSignal, isIncludePrjSignal, bFindInside);
        }

        public List<AnalysisInfo> GetAnalysisInfo(string strRunSerialNumber)
        {
            // Each AnalysisInfo gets the online marker as its RunSerialNumber, whatever run number
            // the caller asked for.
            List<AnalysisInfo> lstlAnalysis = m_AnalysisManage.GetAnalysisInfo();
            for (int i = 0; i < lstlAnalysis.Count; i++)
            {
                lstlAnalysis[i].RunSerialNumber = "OnLineRunSerialNumber";
            }
            return lstlAnalysis;
        }

        public List<GroupInfo> GetGroupInfo(string strRunSerialNumber,string analysismethodtype)
        {
            List<GroupInfo> lstlGroup = m_AnalysisManage.GetGroupInfo(analysismethodtype);
            // A null list from the manager is returned as null, while an empty list comes back
            // empty with nothing stamped.
            if (lstlGroup == null)
            {
                return null;
            }
            for (int i = 0; i < lstlGroup.Count; i++)
            {
                lstlGroup[i].RunSerialNumber = "OnLineRunSerialNumber";
            }
            return lstlGroup;
        }

        public List<SignalInfo> GetSignalInfo(string strRunSerialNumber, string analysismethodtype)
        {
            List<SignalInfo> lstlSignal = m_AnalysisManage.GetSignalInfo(analysismethodtype);
            if (lstlSignal == null)
            {
                return null;
            }
            for (int i = 0; i < lstlSignal.Count; i++)
            {
                lstlSignal[i].RunSerialNumber = "OnLineRunSerialNumber";
            }
            return lstlSignal;
        }

        /// <summary>
        /// Same stamping as the two-argument overload, but the manager filters by group type and
        /// bFindInside, and the result is also sorted.
        /// </summary>
        public List<SignalInfo> GetSignalInfo(string strRunSerialNumber, string analysismethodtype, int grouptype, bool bFindInside)
        {
            List<SignalInfo> lstlSignal = m_AnalysisManage.GetSignalInfo(analysismethodtype, grouptype, bFindInside);
            if (lstlSignal == null)
            {
                return null;
            }
            for (int i = 0; i < lstlSignal.Count; i++)
            {
                lstlSignal[i].RunSerialNumber = "OnLineRunSerialNumber";
            }
            // Non-empty results are ordered with the SignalInfo.Sort comparison after stamping, so
            // callers get a stable display order.
            if (lstlSignal.Count > 0)
            {
                lstlSignal.Sort(SignalInfo.Sort);
            }
            
            return lstlSignal;
        }

        public List<AlgorithmInfo> GetGroupSignalInfo(string strRunSerialNumber, string analysismethodtype, int grouptype, bool bFindInside)
        {
            List<AlgorithmInfo> lstlGroup = m_AnalysisManage.GetGroupSignalInfo(analysismethodtype, grouptype, bFindInside);
            if (lstlGroup == null)
            {
                return null;
            }
            for (int i = 0; i < lstlGroup.Count; i++)
            {
                // Signals sit inside each AlgorithmInfo's m_lstSignal, so the stamp goes to the
                // inner items; for example, groups holding 3 and 0 signals stamp 3 items in total.
                List<SignalInfo> lstSignal = lstlGroup[i].m_lstSignal;
                for (int j = 0; j < lstSignal.Count; j++)
                {
                    lstSignal[j].RunSerialNumber = "OnLineRunSerialNumber";
                }
            }
            return lstlGroup;
        }

        /// <summary>
        /// Overload that picks groups by a group serial string instead of an integer group type;
        /// the stamping is the same.
        /// </summary>
        public List<AlgorithmInfo> GetGroupSignalInfo(string strRunSerialNumber, string analysismethodtype, string groupSerNum, bool bFindInside)
        {
            List<AlgorithmInfo> lstlGroup = m_AnalysisManage.GetGroupSignalInfo(analysismethodtype, groupSerNum, bFindInside);
            if (lstlGroup == null)
            {
                return null;
            }
            for (int i = 0; i < lstlGroup.Count; i++)
            {
                List<SignalInfo> lstSignal = lstlGroup[i].m_lstSignal;
                for (int j = 0; j < lstSignal.Count; j++)
                {
                    lstSignal[j].RunSerialNumber = "OnLineRunSerialNumber";
                }
            }
            return lstlGroup;
        }

        #endregion


        #region analyasismanage 成员
        /// <summary>
        /// 重新加载初始化的ClearAssicate
        /// </summary>
        public void ClearAssicate()
        {
            m_AnalysisManage.ClearAssicate();
        }

        /// <summary>
        /// 重新加载初始化的ClearData
        /// </summary>
        public void ClearData()
        {
            m_AnalysisManage.ClearData();
        }

        /// <summary>
        /// Starting a sample maps to the manager's PrepareSample with the given sample info.
        /// </summary>
        public void StartSample(Sample_Info sampleinfo)
        {
            m_AnalysisManage.PrepareSample(sampleinfo);
        }

        public void StopSample()
        {
            m_AnalysisManage.StopSample();
        }
        /// <summary>
        /// 结束运算
        /// </summary>
        public void ClearAllSignal()
        {
            // Maps to the manager's ClearAnalysis, which the summary describes as ending the
            // computation.
            m_AnalysisManage.ClearAnalysis();
        }
        public AnalysisTime GetOnLineAnalysisTime()
        {
            // Looks up an analysis by a fixed identifier string and casts it directly, so a
            // returned object of another type throws InvalidCastException.
            return (AnalysisTime)m_AnalysisManage.GetAnalysisByCreate("437EBEBE-DD9B-4F54-96AC-752878ED376B");
        }

        /// <summary>
        /// 切换菜单
        /// </summary>
        public void SwitchMenu(string menuName)
        {
            m_AnalysisManage.SwitchMenu(menuName);
        }

        /// <summary>
        /// 切换模块
        /// </summary>
        public void SwitchModule(string moduleType)
        {
            m_AnalysisManage.SwitchModule(moduleType);
        }
        #endregion


    }

    /// <summary>
    /// 采集板ID和通道ID
    /// </summary>
    public struct Mac_Key
    {
        /// <summary>
        /// As a struct, two keys with equal macID and chnID compare equal by value.
        /// </summary>
        public int macID;
        public int chnID;
    }
}
