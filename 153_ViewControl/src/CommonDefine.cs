/*
 * Keeps the shared project lists and layout tables as static state, filled once by the static
 * constructor. The constructor reads the table count from the hardware config file, builds three
 * big projects and three lists of eight small projects with a default CliqueValue of 40, then
 * splits the loaded layout nodes into position and attribute lists. GetSmallProjectInfo maps a
 * big-project index to its small list. SaveLayOut and LoadLayOut write and read each small
 * project's CliqueValue as Project elements keyed by big and small index, so LoadLayOut changes
 * entries that InitProjectInfo has already created rather than adding new ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ObdeVio;

namespace ViewControl
{
    public static partial class CommonDefine
    {
        //存储XML文件
        #region XML 变量
        private static  string XML_Project = "Project";
        /// <summary>
        /// Element names shared by SaveLayOut and LoadLayOut; both sides must use the same names or
        /// saved values are not found when reading.
        /// </summary>
        private static string XML_BigIdx = "BigIdx";
        private static string XML_SmallIdx = "SmallIdx";
        private static string XML_Value = "Value";
        #endregion
        /// <summary>
        /// 所有的大项目
        /// </summary>
        public static List<ProjectInfo> AllBigProject;
        /// <summary>
        /// 14-21 小项目
        /// </summary>
        public static List<ProjectInfo> LeftProject;
        /// <summary>
        /// 22-29 小项目
        /// </summary>
        public static List<ProjectInfo> RightProject;
        /// <summary>
        /// 30-37 小项目
        /// </summary>
        public static List<ProjectInfo> DoubleProject;
        /// <summary>
        /// 所有的表格
        /// </summary>
        public static List<Node> AllNodeInfo;

        /// <summary>
        /// 表格所有的位置
        /// </summary>
        public static List<string> AllPosion;
        /// <summary>
        /// 所有属性
        /// </summary>
        public static List<string> AllAttribute;

        /// <summary>
        /// 表格数量
        /// </summary>
        public static int TableCount;
        /// <summary>
        /// Runs once, before the first use of any static member, so every list below is ready by
        /// the time another class reads it.
        /// </summary>
        static CommonDefine()
        {
            CommonIniFile file = new CommonIniFile(ValteRio.HardWareCfgPath);
            // 32 is the default value handed to ReadInt for the SystemParameter/TableCount key.
            TableCount = file.ReadInt("SystemParameter", "TableCount", 32);
            // Both lists must exist before InitParamInfo runs, because it clears and then fills
            // them.
            AllPosion = new List<string>();
            AllAttribute = new List<string>();
            InitProjectInfo();
            InitParamInfo();
        }
        private static void InitParamInfo()
        {
            // AllNodeInfo is filled through the out parameter; GetNumberList later searches this
            // same list by node name.
            PlaneChannelLayOut.LoadLayOut(out AllNodeInfo);
            AllPosion.Clear();
            AllAttribute.Clear();
            for (int i = 0; i < AllNodeInfo.Count; i++)
            {
                Node node = AllNodeInfo[i];
                // Type 1 nodes feed AllPosion and type 2 nodes feed AllAttribute; any other type
                // adds nothing. Empty pieces are dropped, e.g. "A,,B," splits into "A", "", "B",
                // "" and only A and B are kept.
                if (node.Type == 1)
                {
                    string[] strs = node.Value.Split(new char[]{','});
                    foreach (string value in strs)
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            AllPosion.Add(value);
                        }
                    }
                }
                else if (node.Type == 2)
                {
                    string[] strs = node.Value.Split(new char[] { ',' });
                    foreach (string value in strs)
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            AllAttribute.Add(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the comma-split Value of the first node whose Name equals parentnumber, or an
        /// empty array when parentnumber is null or empty or no node matches. Unlike InitParamInfo,
        /// empty pieces are kept.
        /// </summary>
        public static string[] GetNumberList(string parentnumber)
        {
            string[] result = new string[0];
            if(string.IsNullOrEmpty(parentnumber))
            {
                return result;
            }
            //循环获取数据
            foreach(var v in AllNodeInfo)
            {
                if(v.Name==parentnumber)
                {
                    result = v.Value.Split(new char[] { ',' });
                    break;
                }
            }
            for (int i = 0; i < result.Length;i++ )
            {
                // Only pieces that contain a CRLF are cleaned, and then tabs and spaces are also
                // removed: "\r\n\t 12" becomes "12", while " 12" with no line break keeps its
                // space.
                if (result[i].Contains("\r\n"))
                {
                    result[i] = result[i].Replace("\r\n", "");
                    result[i] = result[i].Replace("\t", "");
                    result[i] = result[i].Replace(" ", "");
                }
            }
            return result;
        }

        #region 初始化项目
        /// <summary>
        /// Big projects get Index 0, 1 and 2, matching the switch in GetSmallProjectInfo and the
        /// BigIdx values written by SaveLayOut. Left and Right lists use the same text IDs, so
        /// their small names are identical and only the big-project text tells them apart in event
        /// names.
        /// </summary>
        private static void InitProjectInfo()
        {
            //初始化大项目
            AllBigProject = new List<ProjectInfo>();
            ////"平面针孔" /// DialogBoxLanguage::C_ProgressPlanarImpingementVoice
            AllBigProject.Add(new ProjectInfo() {Text =ObdeVio.MultiLanguage.GetText(51466), Index = 0 }); 
            ////"透声" /// DialogBoxLanguage::C_ProgressPermeationVoice
            AllBigProject.Add(new ProjectInfo() {Text=ObdeVio.MultiLanguage.GetText(51467), Index = 1 }); 
            ////"反射" /// DialogBoxLanguage::C_ProgressReflectiveVoice
            AllBigProject.Add(new ProjectInfo() {Text=ObdeVio.MultiLanguage.GetText(51468), Index = 2 }); 

            //初始化触发的小项目
            LeftProject = new List<ProjectInfo>();
            for (int i = 0; i < 8;i++ )
            {
                LeftProject.Add(new ProjectInfo() { Text = ObdeVio.MultiLanguage.GetText(51469 + i), Index = i,CliqueValue=40}); //"针孔"
            }
            RightProject = new List<ProjectInfo>();
            for (int i = 0; i < 8; i++)
            {
                RightProject.Add(new ProjectInfo() { Text = ObdeVio.MultiLanguage.GetText(51469 + i), Index = i, CliqueValue = 40 }); //"针孔"
            }
            DoubleProject = new List<ProjectInfo>();
            for (int i = 0; i < 8; i++)
            {
                DoubleProject.Add(new ProjectInfo() { Text = ObdeVio.MultiLanguage.GetText(51501 + i), Index = i, CliqueValue = 40 }); //“透声1”
            }
        }

        /// <summary>
        /// 获得小项目
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static List<ProjectInfo> GetSmallProjectInfo(int index)
        {
            // 0 gives LeftProject, 1 RightProject and 2 DoubleProject, the same order as
            // AllBigProject; any other index gives null.
            List<ProjectInfo> list = null;
            switch (index)
            {
                case 0:
                    list = LeftProject;
                    break;
                case 1:
                    list = RightProject;
                    break;
                case 2:
                    list = DoubleProject;
                    break;
                default:
                    list = null;
                    break;
            }
            return list;
        }

        #region load/save LayOut
        /// <summary>
        /// Appends one Project child per small project: 24 with the lists built by InitProjectInfo.
        /// BigIdx is fixed per loop (0, 1, 2) and SmallIdx is the entry's Index. The element must
        /// belong to a document, because its OwnerDocument creates the children.
        /// </summary>
        public static void SaveLayOut(XmlElement element)
        {
            foreach (ProjectInfo projectInfo in LeftProject)
            {
                XmlElement tmp = element.OwnerDocument.CreateElement(XML_Project);
                ObdeVio.ExtFun.AddChild(tmp, XML_BigIdx, 0);
                ObdeVio.ExtFun.AddChild(tmp, XML_SmallIdx, projectInfo.Index);
                ObdeVio.ExtFun.AddChild(tmp,XML_Value, projectInfo.CliqueValue);

                element.AppendChild(tmp);
            }

            foreach (ProjectInfo projectInfo in RightProject)
            {
                XmlElement tmp = element.OwnerDocument.CreateElement(XML_Project);
                ObdeVio.ExtFun.AddChild(tmp, XML_BigIdx, 1);
                ObdeVio.ExtFun.AddChild(tmp, XML_SmallIdx, projectInfo.Index);
                ObdeVio.ExtFun.AddChild(tmp, XML_Value, projectInfo.CliqueValue);

                element.AppendChild(tmp);
            }

            foreach (ProjectInfo projectInfo in DoubleProject)
            {
                XmlElement tmp = element.OwnerDocument.CreateElement(XML_Project);
                ObdeVio.ExtFun.AddChild(tmp, XML_BigIdx, 2);
                ObdeVio.ExtFun.AddChild(tmp, XML_SmallIdx, projectInfo.Index);
                ObdeVio.ExtFun.AddChild(tmp,XML_Value, projectInfo.CliqueValue);

                element.AppendChild(tmp);
            }
        }

        public static void LoadLayOut(XmlNode node)
        {
            XmlNodeList nodlist = node.SelectNodes(XML_Project);
            if (nodlist != null)
            {
                for (int i = 0; i < nodlist.Count; i++)
                {
                    // With bigIdx starting at -1, an entry whose BigIdx is not set by GetValue
                    // reaches the default case and changes nothing. For example, BigIdx 1,
                    // SmallIdx 3 and Value 55 sets RightProject[3].CliqueValue to 55.
                    int bigIdx = -1;
                    int smallIdx = -1;
                    float value = 40;

                    ObdeVio.ExtFun.GetValue(nodlist[i], XML_BigIdx, ref bigIdx);
                    ObdeVio.ExtFun.GetValue(nodlist[i], XML_SmallIdx, ref smallIdx);
                    ObdeVio.ExtFun.GetValue(nodlist[i],XML_Value, ref value);

                    switch (bigIdx)
                    {
                        case 0:
                            LeftProject[smallIdx].CliqueValue = value;
                            break;
                        case 1:
                            RightProject[smallIdx].CliqueValue = value;
                            break;
                        case 2:
                            DoubleProject[smallIdx].CliqueValue = value;
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}
