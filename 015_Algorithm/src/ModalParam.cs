using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace Algorithm
{
    /// <summary>
    /// 模态分析参数：参考点标志、测点号、坐标系、方向和测量号。
    /// 与AlarmParam一样只保存与默认值不同的项。
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ModalParam
    {
        protected const string XML_ISREF = "IsRef";
        protected const string XML_MEANODEID = "MeaNodeID";
        protected const string XML_COORDINATE = "Coordinate";
        protected const string XML_DIRECTION = "Direction";
        protected const string XML_MEASURENO = "MeasureNO";

        /// <summary>
        /// 是否参考点
        /// </summary>
        public bool IsRef { get; set; }
        /// <summary>
        /// 测点号
        /// </summary>
        public int MeaNodeID { get; set; }
        /// <summary>
        /// 坐标系：0笛卡尔坐标系，1柱坐标系，2球坐标系
        /// </summary>
        public int Coordinate { get; set; }
        /// <summary>
        /// 方向：0到5依次为第一、二、三轴的正负方向(见GetDir)
        /// </summary>
        public int Direction { get; set; }
        /// <summary>
        /// 测量号
        /// </summary>
        public int MeasureNO { get; set; }

        public void SetRef(bool isRef) { IsRef = isRef; }
        public int GetMeaNodeID() { return MeaNodeID; }
        public void SetMeaNodeID(int meaNodeID) { MeaNodeID = meaNodeID; }
        public int GetCoordinate() { return Coordinate; }
        public void SetCoordinate(int coordinate) { Coordinate = coordinate; }
        public int GetMeasureNo() { return MeasureNO; }

        static readonly string[][] s_Dirs = new string[][]
        {
            new string[] { "X+", "X-", "Y+", "Y-", "Z+", "Z-" },
            new string[] { "R+", "R-", "θ+", "θ-", "Z+", "Z-" },
            new string[] { "R+", "R-", "θ+", "θ-", "φ+", "φ-" },
        };

        /// <summary>
        /// 方向的显示文字，如笛卡尔坐标系下方向2为"Y+"；超出范围时返回空串
        /// </summary>
        public static string GetDir(int direction, int coordinate)
        {
            if (coordinate < 0 || coordinate >= s_Dirs.Length || direction < 0 || direction >= s_Dirs[coordinate].Length)
                return string.Empty;
            return s_Dirs[coordinate][direction];
        }

        static readonly string[] s_Coordinates = { "笛卡尔坐标系", "柱坐标系", "球坐标系" };

        /// <summary>
        /// 坐标系的显示文字(0笛卡尔、1柱、2球)；超出范围时返回空串
        /// </summary>
        public static string GetCoordinate(int coordinate)
        {
            return coordinate < 0 || coordinate >= s_Coordinates.Length ? string.Empty : s_Coordinates[coordinate];
        }

        public static System.Collections.Generic.List<string> GetCoordinateList()
        {
            return new System.Collections.Generic.List<string>(s_Coordinates);
        }

        /// <summary>
        /// 坐标系下全部方向的显示文字(见GetDir)；超出范围时为空表
        /// </summary>
        public static System.Collections.Generic.List<string> GetDirList(int coordinate)
        {
            return coordinate < 0 || coordinate >= s_Dirs.Length ? new System.Collections.Generic.List<string>() : new System.Collections.Generic.List<string>(s_Dirs[coordinate]);
        }

        public ModalParam Clone()
        {
            return (ModalParam)MemberwiseClone();
        }

        public bool IsDefaultParam()
        {
            return !IsRef && MeaNodeID == 0 && Coordinate == 0 && Direction == 0 && MeasureNO == 0;
        }

        public void Save(XmlElement node)
        {
            AddValue(node, XML_ISREF, IsRef ? 1 : 0);
            AddValue(node, XML_MEANODEID, MeaNodeID);
            AddValue(node, XML_COORDINATE, Coordinate);
            AddValue(node, XML_DIRECTION, Direction);
            AddValue(node, XML_MEASURENO, MeasureNO);
        }

        static void AddValue(XmlElement node, string name, int value)
        {
            if (value == 0)
                return;
            XmlElement element = node.OwnerDocument.CreateElement(name);
            element.InnerText = value.ToString();
            node.AppendChild(element);
        }

        public void Load(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                int value;
                int.TryParse(node.ChildNodes[i].InnerText, out value);
                switch (node.ChildNodes[i].Name)
                {
                    case XML_ISREF: IsRef = value != 0; break;
                    case XML_MEANODEID: MeaNodeID = value; break;
                    case XML_COORDINATE: Coordinate = value; break;
                    case XML_DIRECTION: Direction = value; break;
                    case XML_MEASURENO: MeasureNO = value; break;
                }
            }
        }
    }
}
