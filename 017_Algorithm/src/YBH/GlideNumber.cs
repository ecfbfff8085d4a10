/*
 * Sorts signals into glide groups by their names, applying five rule objects in a fixed priority
 * order. The static Feach copies the input list, runs each rule on what is left, and then removes
 * every signal that rule grouped, so later rules cannot claim it. Rule1GlideNumber reads names of
 * the form prefix-NDDD, keeps those whose digit N is in its list, and groups them by prefix and by
 * the three-digit number. Rule2GlideNumber starts from 7- or 8-character names that end in a
 * suffix and collects the names that share the first four characters and carry the following
 * numbers. A group is kept only when it holds exactly FeachCount signals; otherwise its names are
 * written to lstError.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Algorithm.YBH
{
    /// <summary>
    /// 规则抓取信号
    /// </summary>
    class GlideNumberFeachHelper
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        /// <param name="lstAll"></param>
        /// <param name="lstGlideNumber">产生的滑行</param>
        /// <param name="lstError">错误信息</param>
        /// <returns></returns>
        public static bool Feach(List<Signal> lstAll, out List<GlideNumber> lstGlideNumber, out List<string> lstError)
        {
            /*按照优先级存放参数*/
            lstGlideNumber = new List<GlideNumber>();
            lstGlideNumber.Add(new Rule1GlideNumber(0, "4,5", 2)); // 防止1、2、3占用掉，两滑行
            lstGlideNumber.Add(new Rule1GlideNumber(1, "1,2,3", 3));
            // The Rule2 entries run after both Rule1 entries, so they only see signals that no
            // Rule1 group has taken.
            lstGlideNumber.Add(new Rule2GlideNumber(0, "B", 2));
            lstGlideNumber.Add(new Rule2GlideNumber(1, "C", 3));
            lstGlideNumber.Add(new Rule2GlideNumber(3, "D", 4));

            lstError = new List<string>();
            bool bl = false;

            // Working copy: the rules read from it and it shrinks after each rule, while the
            // caller's lstAll is left unchanged.
            List<Signal> lstTemp = new List<Signal>(lstAll);

            foreach (GlideNumber each in lstGlideNumber)
            {
                // bl becomes true if any rule found at least one complete group; errors from every
                // rule pile up in the same lstError.
                if(each.Feach(lstTemp, ref lstError))
                {
                    bl = true;
                }
                // Removing this rule's grouped signals before the next rule runs is what makes the
                // list order a priority order.
                foreach (List<Signal> lst in each.FeachSignals)
                {
                    foreach (Signal sig in lst)
                    {
                        lstTemp.Remove(sig);
                    }
                }
            }
            return bl;
        }
    }

    /// <summary>
    /// 滑行参数类
    /// </summary>
    abstract class GlideNumber
    {
        private int m_YBHType;
        /// <summary>
        /// 滑行类型
        /// </summary>
        public int YBHType
        {
            get { return m_YBHType; }
            set { m_YBHType = value; }
        }

        private string m_FeachString;
        /// <summary>
        /// 筛选字符串
        /// </summary>
        protected string FeachString
        {
            get { return m_FeachString; }
            set { m_FeachString = value; }
        }

        private int m_FeachCount;
        /// <summary>
        /// 筛选个数
        /// </summary>
        protected int FeachCount
        {
            get { return m_FeachCount; }
            set { m_FeachCount = value; }
        }

        /// <summary>
        /// Filled by the subclass Feach and never cleared, so each instance is meant for a single
        /// Feach call, as the static helper does by creating new rules each time.
        /// </summary>
        private  List<List<Signal>> m_FeachSignals = new List<List<Signal>>();
        /// <summary>
        /// 筛选后的信号
        /// </summary>
        public List<List<Signal>> FeachSignals
        {
            get { return m_FeachSignals; }
            set { m_FeachSignals = value; }
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="ybhType"></param>
        /// <param name="feachString"></param>
        /// <param name="feachCount"></param>
        public GlideNumber(int ybhType, string feachString, int feachCount)
        {
            YBHType = ybhType;
            FeachString = feachString;
            FeachCount = feachCount;
        }
        public abstract bool Feach(List<Signal> lstAll, ref List<string> lstError);
        /// <summary>
        /// 获取筛选错误信息
        /// </summary>
        /// <param name="lst"></param>
        /// <param name="lstError"></param>
        protected static string GetErrorInfo(List<Signal> lst, ref List<string> lstError)
        {
            // Null slots are dropped first: Rule2 passes partly filled lists whose missing
            // partners are still null.
            List<Signal> lstSig = new List<Signal>();
            foreach (Signal each in lst)
            {
                if (each != null)
                {
                    lstSig.Add(each);
                }
            }
            string str = "";
            for (int i = 0; i < lstSig.Count; i++)
            {
                str += lstSig[i].GetName();
                if (i != lstSig.Count - 1)
                {
                    str += ",";
                }
            }
            // An empty or all-null list gives "" and adds no error entry, but "" is still
            // returned.
            if (!string.IsNullOrEmpty(str))
            {
                lstError.Add(str);
            }
            return str;
        }
    }

    /// <summary>
    /// 滑行1
    /// </summary>
    class Rule1GlideNumber : GlideNumber
    {
        public Rule1GlideNumber(int ybhType, string feachString, int feachCount)
            : base(ybhType, feachString, feachCount)
        {

        }
        public override bool Feach(List<Signal> lstAll, ref List<string> lstError)
        {
            // FeachString here is a comma-separated list of carriage digits; "4,5" gives the IDs 4
            // and 5.
            string[] strArrCarriageID = FeachString.Split(',');
            List<int> lstCarriageID = new List<int>();
            for (int i = 0; i < strArrCarriageID.Length; i++)
            {
                lstCarriageID.Add(ObdeVio.ExtFun.ToInt(strArrCarriageID[i]));
            }
            // Outer key is the text before '-', inner key is the glide number, and the value is
            // the signals that share both.
            Dictionary<string, Dictionary<int, List<Signal>>> dicFeach = new Dictionary<string, Dictionary<int, List<Signal>>>();

            for (int i = 0; i < lstAll.Count; i++)
            {
                Signal sig = lstAll[i];
                string strSigName = WpfSignal.GetSignalName(sig);
                if (String.IsNullOrEmpty(strSigName))
                    continue;
                // Example: "AB-4012" splits into "AB" and "4012"; names with no '-' or more than
                // one '-' are skipped.
                if (strSigName.Contains("-"))
                {
                    string[] strArr = strSigName.Split('-');
                    if (strArr == null || strArr.Length != 2)
                        continue;
                    string strFirst = strArr[0];
                    string strSec = strArr[1];
                    if (string.IsNullOrEmpty(strFirst))
                        continue;
                    if (string.IsNullOrEmpty(strSec))
                        continue;
                    // The part after '-' must be exactly four characters that parse as an int,
                    // giving one carriage digit and three glide digits.
                    if (strSec.Length != 4)
                        continue;
                    int iIntTemp = 0;
                    if (!int.TryParse(strSec, out iIntTemp))
                        continue;
                    // "4012" gives carriage 4 and glide 12 (from "012"), so "AB-4012" and
                    // "AB-5012" end up in the same bucket.
                    string strCarriageID = strSec[0].ToString();
                    string strGlideID = strSec.Substring(1);
                    int iCarriageID = ObdeVio.ExtFun.ToInt(strCarriageID);
                    int iGlideID = ObdeVio.ExtFun.ToInt(strGlideID);
                    // Signals from carriages outside this rule's list are left for the rules that
                    // follow.
                    if (!lstCarriageID.Contains(iCarriageID))
                        continue;
                    if (dicFeach.ContainsKey(strFirst))
                    {
                        Dictionary<int, List<Signal>> dicSignals = dicFeach[strFirst];
                        if (dicSignals.ContainsKey(iGlideID))
                        {
                            dicSignals[iGlideID].Add(sig);
                        }
                        else
                        {
                            dicSignals.Add(iGlideID, new List<Signal>() { sig });
                        }
                    }
                    else
                    {
                        Dictionary<int, List<Signal>> dicTemp = new Dictionary<int, List<Signal>>();
                        dicTemp.Add(iGlideID, new List<Signal>() { sig });
                        dicFeach.Add(strFirst, dicTemp);
                    }
                }
            }
            // Each bucket is checked against FeachCount; with "4,5" and count 2, a bucket holding
            // only "AB-4012" is reported as an error.
            foreach (string each in dicFeach.Keys)
            {
                Dictionary<int, List<Signal>> dic = dicFeach[each];
                foreach (int iEach in dic.Keys)
                {
                    List<Signal> lstSig = dic[iEach];
                    if (lstSig.Count != this.FeachCount)
                    {
                        GetErrorInfo(lstSig, ref lstError);
                        continue;
                    }
                    FeachSignals.Add(lstSig);


                }
            }
            // True when at least one bucket matched; a rule can return true and still add errors
            // for other buckets.
            return FeachSignals.Count > 0;
        }
    }

    /// <summary>
    /// 7个bit滑行
    /// </summary>
    class Rule2GlideNumber : GlideNumber
    {
        public Rule2GlideNumber(int ybhType, string feachString, int feachCount)
            : base(ybhType,feachString,feachCount)
        {
          
        }

        public override bool Feach(List<Signal> lstAll, ref List<string> lstError)
        {
            /*检索名称长度为7或8的信号*/
            Dictionary<Signal, string> dicSigName = new Dictionary<Signal, string>();
            // Only names of length 7 or 8 are looked at, so the 4-character split and the suffix
            // trim below never run past the string.
            for (int i = 0; i < lstAll.Count; i++)
            {
                Signal sig = lstAll[i];
                string strSigName = WpfSignal.GetSignalName(sig);
                if (String.IsNullOrEmpty(strSigName))
                    continue;
                if (strSigName.Length == 7 || strSigName.Length == 8)
                {
                    dicSigName.Add(sig, strSigName);
                }
            }
            /*检索以筛选字符串结尾的信号*/
            Dictionary<Signal, string> dicSigNameWithB = new Dictionary<Signal, string>();
            foreach (Signal each in dicSigName.Keys)
            {
                string strSigName = dicSigName[each];
                if (string.IsNullOrEmpty(strSigName))
                    continue;

                // The anchor names are the ones ending in this rule's suffix, such as "B".
                if (strSigName.EndsWith(this.FeachString) && strSigName.Length > 1)
                {
                    dicSigNameWithB.Add(each, strSigName);
                }
            }
            /*检索后续编号的信号*/
            foreach (Signal each in dicSigNameWithB.Keys)
            {
                string strSigName = dicSigNameWithB[each];
                string strPianName = strSigName.Substring(0, 4);
                string strGlideNumber = strSigName.Substring(4);
                // The first four characters form the group name and the rest the glide text;
                // "ABCD012B" gives "ABCD" and "012B".
                GetPianNameAndGlideNumber(strSigName, out strPianName, out strGlideNumber);
                // Dropping the last character removes the one-letter suffix: "012B" becomes "012",
                // which parses to 12.
                string strTempGlideNum = strGlideNumber.Substring(0, strGlideNumber.Length - 1);
                int igLideNum = 0;
                if (int.TryParse(strTempGlideNum, out igLideNum) && igLideNum >= 0)
                {
                    // Partner numbers follow the anchor: with 12 and FeachCount 3 they are 13 and
                    // 14.
                    List<int> lstGlideIDNew = new List<int>();
                    /*生成需要筛选得到的mark号*/
                    for (int i = 0; i < FeachCount - 1; i++)
                    {
                        lstGlideIDNew.Add(igLideNum + i + 1);
                    }
                    /*生成Feach需要创建的个数：List中的顺序依次为1、2、3*/
                    List<Signal> lstSignal = new List<Signal>();
                    /*把b加进去*/
                    lstSignal.Add(each);
                    // Slot 0 holds the anchor, and slots 1 to FeachCount-1 are filled with null
                    // and later with partners in number order.
                    for (int i = 0; i < FeachCount - 1; i++)
                    {
                        lstSignal.Add(null);
                    }
                    // Partners are taken from every 7- or 8-character name, not only from the
                    // anchors.
                    foreach (Signal theSignal in dicSigName.Keys)
                    {
                        /*不需要再次进行feach*/
                        bool bl = false;
                        // Signals already used by an earlier anchor in this rule are skipped, so
                        // one partner cannot join two groups.
                        foreach (List<Signal> lst in FeachSignals)
                        {
                            if (lst.Contains(theSignal))
                            {
                                bl = true;
                                break;
                            }
                        }
                        if (bl == true)
                            continue;
                        string strSigNameTemp = dicSigName[theSignal];
                        string strPianNameTemp;
                        string strGlideNumberTemp;
                        GetPianNameAndGlideNumber(strSigNameTemp, out strPianNameTemp, out strGlideNumberTemp);
                        // A partner must share the anchor's first four characters.
                        if (strPianNameTemp != strPianName)
                            continue;
                        int iCheckGlideNumTemp = 0;
                        // The partner's whole tail must parse, so names that end in a letter, such
                        // as other anchors, never match here.
                        if (int.TryParse(strGlideNumberTemp, out iCheckGlideNumTemp) && lstGlideIDNew.Contains(iCheckGlideNumTemp))
                        {
                            // The slot comes from the number's position: 13 goes to slot 1 and 14
                            // to slot 2.
                            lstSignal[1 + lstGlideIDNew.IndexOf(iCheckGlideNumTemp)] = theSignal;
                            // The scan stops once every slot is filled.
                            if (GetNotNullCount(lstSignal) == FeachCount)
                                break;
                        }
                    }
                    // An incomplete group reports the names it did find (the anchor plus any
                    // partners) and is dropped.
                    if (GetNotNullCount(lstSignal) != FeachCount)
                    {
                        GetErrorInfo(lstSignal, ref lstError);
                        continue;
                    }
                    FeachSignals.Add(lstSignal);
                }
            }
            return this.FeachSignals.Count > 0;
        }
        /// <summary>
        /// Counts the filled slots, which tells a complete group from a partial one.
        /// </summary>
        private static int GetNotNullCount(List<Signal> lstSignal)
        {
            int iCount = 0;
            for (int i = 0; i < lstSignal.Count; i++)
            {
                if (lstSignal[i] != null)
                    iCount++;
            }
            return iCount;
        }
        /// <summary>
        /// Needs strName to be at least four characters long, which the length filter in Feach
        /// ensures.
        /// </summary>
        private static void GetPianNameAndGlideNumber(string strName, out string pianName, out string glideNum)
        {
            pianName = strName.Substring(0, 4);
            glideNum = strName.Substring(4);
        }
    }
}
