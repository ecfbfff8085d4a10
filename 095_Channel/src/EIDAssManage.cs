/*
 * Stores parameter values per instance in a dictionary keyed by integer ID, and checks every ID
 * against a static list of selectable IDs that all instances share. The static constructor fills
 * that list and a wider candidate list before any member runs. ChangeParam updates an existing
 * entry or creates one through EIDAssInfo.InitParam. GetParam returns only values that ChangeParam
 * stored. SortParamID works on its own and reorders an ID list by a fixed priority.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace Channel
{
    public class EIDAssManage
    {
        /// <summary>
        /// Starts empty for each instance and only gets an entry when ChangeParam succeeds for a
        /// selectable ID.
        /// </summary>
        Dictionary<int, EIDAssInfo> m_DicInfo;

        public static bool m_bSupportSort;

        /// <summary>
        /// This list is static and mutable, so any change to it alters what IsExistParamID,
        /// ChangeParam and GetParam accept on every instance.
        /// </summary>
        public static List<int> m_lstSelSupportID;

        public static List<int> m_lstCanSupportID;

        /// <summary>
        /// Returns a new list in four groups: the fixed priority IDs in priority order, then the
        /// remaining IDs in input order, then 217, then 90. For example, [217, 9, 90, 5, 4] becomes
        /// [4, 9, 217, 5] after the priority pass, then [4, 9, 5, 217] once 217 moves to the end,
        /// and finally [4, 9, 5, 217, 90].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<int> SortParamID(List<int> lstParamID)
        {
            List<int> lstTmp = new List<int>();
            // Works on a copy, so the caller's list is never modified.
            lstTmp.AddRange(lstParamID);
            List<int> lstParam = new List<int>();
            lstParam.Add(4);
            lstParam.Add(80);
            lstParam.Add(7);
            lstParam.Add(8);
            lstParam.Add(9);
            lstParam.Add(138);
            bool bHave90 = false;
            // 90 is taken out before the priority pass so that it can be appended after everything
            // else, including 217.
            if (lstTmp.Contains(90))
            {
                bHave90 = true;
                lstTmp.Remove(90);
            }
            List<int> lstFinish = new List<int>();
            for (int i = 0; i < lstParam.Count; i++)
            {
                if (lstTmp.Contains(lstParam[i]))
                {
                    lstFinish.Add(lstParam[i]);
                    lstTmp.Remove(lstParam[i]);
                }
            }
            lstFinish.AddRange(lstTmp);
            // Remove drops only the first 217, so if 217 appears more than once, any later copies
            // stay where they were.
            if (lstFinish.Contains(217))
            {
                lstFinish.Remove(217);
                lstFinish.Add(217);
            }
            if (bHave90)
            {
                lstFinish.Add(90);
            }
            return lstFinish;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static EIDAssManage()
        {
            m_bSupportSort = false;

            m_lstSelSupportID = new List<int>();
            m_lstSelSupportID.Add(108);
            m_lstSelSupportID.Add(4);
            m_lstSelSupportID.Add(90);

            m_lstCanSupportID = new List<int>();
            m_lstCanSupportID.Add(107);
            m_lstCanSupportID.Add(108);
            m_lstCanSupportID.Add(219);
            m_lstCanSupportID.Add(220);
            m_lstCanSupportID.Add(4);
            m_lstCanSupportID.Add(80);
            m_lstCanSupportID.Add(7);
            m_lstCanSupportID.Add(90);
            m_lstCanSupportID.Add(138);
            m_lstCanSupportID.Add(139);
            m_lstCanSupportID.Add(95);
            m_lstCanSupportID.Add(8);
            m_lstCanSupportID.Add(9);
            m_lstCanSupportID.Add(10);
            m_lstCanSupportID.Add(11);
            m_lstCanSupportID.Add(12);
            m_lstCanSupportID.Add(14);
            m_lstCanSupportID.Add(28);
            m_lstCanSupportID.Add(35);
            m_lstCanSupportID.Add(29);
            m_lstCanSupportID.Add(30);
            m_lstCanSupportID.Add(32);
            m_lstCanSupportID.Add(33);
            m_lstCanSupportID.Add(217);
            m_lstCanSupportID.Add(38);
            m_lstCanSupportID.Add(228);
            m_lstCanSupportID.Add(40);
            m_lstCanSupportID.Add(41);
            m_lstCanSupportID.Add(81);
            m_lstCanSupportID.Add(82);
            m_lstCanSupportID.Add(159);
            m_lstCanSupportID.Add(227);
        }


        /// <summary>
        /// 判断ParamID是否存在
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsExistParamID(int nParamID)
        {
            // A linear scan with the same result as List.Contains.
            for (int i = 0; i < m_lstSelSupportID.Count; i++)
            {
                if (m_lstSelSupportID[i] == nParamID)
                {
                    return true;
                }
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EIDAssManage()
        {
            m_DicInfo = new Dictionary<int, EIDAssInfo>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ChangeParam(int id, string value)
        {
            // IDs that are not selectable are rejected before the dictionary is touched.
            if (!m_lstSelSupportID.Contains(id))
            {
                return false;
            }
            bool bRet = false;
            if (m_DicInfo.ContainsKey(id))
            {
                EIDAssInfo info = m_DicInfo[id];
                info.strParamValue = value;
                bRet = true;
            }
            else
            {
                EIDAssInfo eidInfo = new EIDAssInfo();
                // The new entry is stored only when InitParam returns true, so a failed
                // initialisation leaves the dictionary unchanged.
                if (eidInfo.InitParam(id, value))
                {
                    this.m_DicInfo[id] = eidInfo;
                    bRet = true;
                }
                else
                {
                    return false;
                }
            }

            return bRet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetParam(int id, out string strParamValue)
        {
            // The out value is set first, so every false return gives the caller an empty string.
            strParamValue = "";
            if (!m_lstSelSupportID.Contains(id))
            {
                return false;
            }

            // A selectable ID that was never stored through ChangeParam still returns false.
            if (m_DicInfo.ContainsKey(id))
            {
                EIDAssInfo info = m_DicInfo[id];
                strParamValue = info.strParamValue;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
