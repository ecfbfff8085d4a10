/*
 * Saves and loads a layout as an XML file. The file holds a Root element with a comma-joined
 * OutPutType list, then one Algorithm element per signal group. Each Algorithm carries YBHType,
 * Flex and Berth, plus one Signal element per signal with SignalType, MachineId and ChnId.
 * SaveLayOut walks the nested signal lists and indexes the three parallel lists by group position.
 * LoadLayOut reads the same shape back as plain integer lists rather than Signal objects, and
 * returns true only when the per-group lists line up in count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace Algorithm.YBH
{
    class YBHLayOut
    {
        /// <summary>
        /// The loop count comes from lstlst, so lstYBHType, lstFlex and lstBerth must each hold at
        /// least lstlst.Count items or indexing throws ArgumentOutOfRangeException; extra items are
        /// ignored.
        /// </summary>
        public static void SaveLayOut(string LayOutFilePath, List<int> lstYBHType, List<int> lstOutPutType, List<double> lstFlex, List<double> lstBerth, List<List<Signal>> lstlst)
        {
            // Any file already at the path is removed first, so the saved file reflects only this
            // call's data.
            if (File.Exists(LayOutFilePath))
            {
                File.Delete(LayOutFilePath);
            }
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateNode(XmlNodeType.XmlDeclaration, null, null));
            XmlElement Root = doc.CreateElement("Root");
            doc.AppendChild(Root);

            // Joins the output types with commas and no trailing separator, for example [1, 3, 5]
            // becomes "1,3,5"; an empty list leaves the OutPutType element with empty text, which
            // LoadLayOut reads back as an empty list.
            string strOutPutType="";
            for (int i = 0; i < lstOutPutType.Count; i++)
            {
                strOutPutType += lstOutPutType[i];
                if (i != lstOutPutType.Count - 1)
                {
                    strOutPutType += ",";
                }
            }

            XmlElement OutPutType = doc.CreateElement("OutPutType");
            OutPutType.InnerText = strOutPutType;
            Root.AppendChild(OutPutType);

            for (int j = 0; j < lstlst.Count; j++)
            {
                XmlElement Algorithm = doc.CreateElement("Algorithm");

                XmlElement YBHType = doc.CreateElement("YBHType");
                YBHType.InnerText = lstYBHType[j].ToString();
                Algorithm.AppendChild(YBHType);

                XmlElement Flex = doc.CreateElement("Flex");
                Flex.InnerText = lstFlex[j].ToString();
                Algorithm.AppendChild(Flex);

                XmlElement Berth = doc.CreateElement("Berth");
                Berth.InnerText = lstBerth[j].ToString();
                Algorithm.AppendChild(Berth);

                List<Signal> lst = lstlst[j];

                for (int i = 0; i < lst.Count; i++)
                {
                    XmlElement XSignal = doc.CreateElement("Signal");
                    Algorithm.AppendChild(XSignal);

                    // A null entry is written as -1 in all three fields, so every Algorithm still
                    // gets one Signal element per list slot and the positions survive a reload.
                    int itype = -1;
                    int iid = -1;
                    int ichn = -1;
                    Signal info = lst[i];
                    if (info != null)
                    {
                        itype = info.GetSignalType();
                        iid = info.GetMachineID();
                        ichn = info.GetMacChnID();
                    }

                    XmlElement XSignalType = doc.CreateElement("SignalType");
                    XSignalType.InnerText = itype.ToString();
                    XSignal.AppendChild(XSignalType);

                    XmlElement XMachineId = doc.CreateElement("MachineId");
                    XMachineId.InnerText = iid.ToString();
                    XSignal.AppendChild(XMachineId);

                    XmlElement XChnId = doc.CreateElement("ChnId");
                    XChnId.InnerText = ichn.ToString();
                    XSignal.AppendChild(XChnId);
                }
                Root.AppendChild(Algorithm);
            }
            doc.Save(LayOutFilePath);
        }

        /// <summary>
        /// Builds the same comma-joined text as the OutPutType loop in SaveLayOut; an empty list
        /// yields an empty string.
        /// </summary>
        private static string ConvertToString(List<int> lst)
        {
            string strlst = "";
            for (int i = 0; i < lst.Count; i++)
            {
                strlst += lst[i];
                if (i != lst.Count - 1)
                {
                    strlst += ",";
                }
            }
            return strlst;
        }

        /// <summary>
        /// Uses the default double-to-string conversion for each item, joined by commas.
        /// </summary>
        private static string ConvertToString(List<double> lst)
        {
            string strlst = "";
            for (int i = 0; i < lst.Count; i++)
            {
                strlst += lst[i];
                if (i != lst.Count - 1)
                {
                    strlst += ",";
                }
            }
            return strlst;
        }

        private static List<double> ConvertToDoubleList(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return new List<double>();
            }
            string[] arr = str.Split(',');
            List<double> list = new List<double>();
            foreach (var a in arr)
            {
                list.Add(ObdeVio.ExtFun.ToDouble(a));
            }
            return list;
        }

        /// <summary>
        /// Integer counterpart of ConvertToDoubleList, converting each piece with
        /// ObdeVio.ExtFun.ToInt.
        /// </summary>
        private static List<int> ConvertToIntList(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return new List<int>();
            }
            string[] arr = str.Split(',');
            List<int> list = new List<int>();
            foreach (var a in arr)
            {
                list.Add(ObdeVio.ExtFun.ToInt(a));
            }
            return list;
        }

        public static bool LoadLayOut(string LayOutFilePath,
            out List<int>lstYBHType,
            out List<int>lstOutPutType,
            out List<double> lstFlex,
            out List<double> lstBerth,
            out List<List<int>>lstlstSignalType,
            out List<List<int>> lstlstMachineId,
            out List<List<int>> lstlstChnId)
        {
            // All out lists are created before any early return, so callers always receive
            // non-null lists even when the method returns false.
            lstYBHType = new List<int>();
            lstOutPutType = new List<int>();
            lstFlex = new List<double>();
            lstBerth = new List<double>();
            lstlstSignalType = new List<List<int>>();
            lstlstMachineId = new List<List<int>>();
            lstlstChnId = new List<List<int>>();
            if (!File.Exists(LayOutFilePath))
            {
                return false;
            }
            XmlDocument doc = new XmlDocument();
            // XmlDocument.Load throws on malformed XML, so only a missing file or missing Root is
            // reported through the false return.
            doc.Load(LayOutFilePath);
            XmlNode Root = doc.SelectSingleNode("Root");
            if (Root == null)
            {
                return false;
            }

            XmlNode XOutPutType = Root.SelectSingleNode("OutPutType");
            // OutPutType is read without a null check, so the element must exist; each piece goes
            // through Convert.ToInt32, so text like "1,,2" throws FormatException on the empty
            // piece.
            string strOutputType = XOutPutType.InnerText;
            if (!string.IsNullOrEmpty(strOutputType))
            {
                string[] arr = strOutputType.Split(',');
                for (int j = 0; j < arr.Length; j++)
                {
                    lstOutPutType.Add(Convert.ToInt32(arr[j]));
                }
            }

            XmlNodeList nodelist = Root.SelectNodes("Algorithm");
            if (nodelist != null)
            {
                for (int i = 0; i < nodelist.Count; i++)
                {
                    XmlNode info = nodelist[i];
                    // A missing YBHType, Flex or Berth element is skipped rather than defaulted,
                    // which shortens that list and makes the final count check fail.
                    XmlNode XYBHType = info.SelectSingleNode("YBHType");
                    if (XYBHType != null)
                    {
                        lstYBHType.Add(ObdeVio.ExtFun.ToInt(XYBHType.InnerText));
                    }

                    XmlNode Flex = info.SelectSingleNode("Flex");
                    if (Flex != null)
                    {
                        lstFlex.Add(ObdeVio.ExtFun.ToDouble(Flex.InnerText));
                    }

                    XmlNode Berth = info.SelectSingleNode("Berth");
                    if (Berth != null)
                    {
                        lstBerth.Add(ObdeVio.ExtFun.ToDouble(Berth.InnerText));
                    }

                    List<int> lstSignalType = new List<int>();
                    List<int> lstMachineId = new List<int>();
                    List<int> lstChnId = new List<int>();
                    XmlNodeList xmlSignal = info.SelectNodes("Signal");

                    // Every Signal needs all three child elements with integer text; the -1 values
                    // written for null signals load back as -1.
                    for (int j = 0; j < xmlSignal.Count; j++)
                    {
                        XmlNode SignalInfo = xmlSignal[j];

                        XmlNode XSignalType = SignalInfo.SelectSingleNode("SignalType");

                        lstSignalType.Add(Convert.ToInt32(XSignalType.InnerText));

                        XmlNode XMachineId = SignalInfo.SelectSingleNode("MachineId");
                        lstMachineId.Add(Convert.ToInt32(XMachineId.InnerText));

                        XmlNode XChnId = SignalInfo.SelectSingleNode("ChnId");
                        lstChnId.Add(Convert.ToInt32(XChnId.InnerText));
                    }

                    // A signal list is added for every Algorithm, even one with no Signal
                    // elements, so the three nested lists always have one entry per Algorithm
                    // element.
                    lstlstSignalType.Add(lstSignalType);
                    lstlstMachineId.Add(lstMachineId);
                    lstlstChnId.Add(lstChnId);
                }
            }

            // Success needs YBHType, Flex and Berth counts equal to the number of Algorithm
            // elements. For example, three Algorithms with one Berth missing give a Berth count of
            // 2 and a false result, though the lists stay filled. The OutPutType list is not part
            // of this check.
            if ((lstYBHType.Count == lstlstSignalType.Count) && (lstFlex.Count == lstlstSignalType.Count))
            {
                if (lstBerth.Count == lstlstSignalType.Count)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
