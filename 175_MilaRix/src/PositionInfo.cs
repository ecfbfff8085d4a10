/*
 * Holds a measuring point as a position number, a direction string with its Direction enum value,
 * and a position text. It can read and write these three values as child XML nodes. The direction
 * string and the enum are set together in SetDirection, so they match after the constructor and
 * after SetPosition. SetPosition takes a position text and fills in the number and direction
 * through WpfSensorParam.GetPositionNumber.
 */
using System.Xml;
using ObdeVio;
namespace MilaRix
{
    /// <summary>
    /// 记录位置、位置编号、方向信息
    /// </summary>
    public class PositionInfo
    {
        #region 数据成员

        /// <summary>
        /// Lowercase direction strings that GetDirectionNum and GetDirectionString convert to and
        /// from the Direction enum.
        /// </summary>
        public const string XDIRECTION = "x";
        public const string YDIRECTION = "y";
        public const string ZDIRECTION = "z";
        public const string XML_POSITIONINFO = "PositionInfo";
        private const string XML_POSITIONNUM = "PositionNum";
        private const string XML_DIRECTION = "Direction";
        private const string XML_POSITION = "Position";

        public int m_PositionNumber;
        public string m_Direction;                 // 方向信息
        public Direction m_DirectionEnum;
        public string m_Position;                  // 位置信息
        #endregion

        #region 构造函数

        public PositionInfo(int positionNum, string direction, string position)
        {
            m_PositionNumber = positionNum;
            // Goes through SetDirection so that m_DirectionEnum is computed from the same string
            // as m_Direction.
            SetDirection(direction);
            m_Position = position;
        }
        #endregion

        #region 方法
        private void SetDirection(string direction)
        {
            m_Direction = direction;
            m_DirectionEnum = GetDirectionNum(direction);
        }

        public void SetPosition(string value)
        {
            m_Position = value;
            int positionNumber = -1;
            string direction;
            // The position number and the direction are taken from the position text, so all four
            // fields are replaced together.
            WpfSensorParam.GetPositionNumber(value, out positionNumber, out direction);
            m_PositionNumber = positionNumber;
            SetDirection(direction);
        }

        #region 获取实时数据模块

        public PositionInfo Clone()
        {
            // A shallow copy is enough here: the fields are an int, strings and a Direction value.
            return (PositionInfo)MemberwiseClone();
        }

        /// <summary>
        /// 将方向转换为ShowMode中对应的值
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static Direction GetDirectionNum(string direction)
        {
            // The comparison is exact and case-sensitive, so any value other than "x" or "y" gives
            // Z; for example "X", "" or null all give Direction.Z.
            if (direction == XDIRECTION)
            {
                return Direction.X;
            }
            else if (direction == YDIRECTION)
            {
                return Direction.Y;
            }
            else
            {
                return Direction.Z;
            }
        }

        public static string GetDirectionString(int direction)
        {
            var directionEnum = Direction.Z;
            // An int outside 0 to 2, such as -1 or 7, is treated as Z and gives "z".
            if (direction >= 0 && direction <= 2)
            {
                directionEnum = (Direction)direction;
            }
            string directionString = "";
            switch (directionEnum)
            {
                case Direction.X:
                    directionString = XDIRECTION;
                    break;
                case Direction.Y:
                    directionString = YDIRECTION;
                    break;
                case Direction.Z:
                    directionString = ZDIRECTION;
                    break;
                default:
                    break;
            }
            return directionString;
        }
        #endregion
        #region Xml
        public void SaveLayOut(XmlElement element)
        {
            ExtFun.AddChild(element, XML_POSITIONNUM, m_PositionNumber);
            ExtFun.AddChild(element, XML_DIRECTION, m_Direction);
            ExtFun.AddChild(element, XML_POSITION, m_Position);
        }

        public static bool LoadLayOut(XmlNode node, out PositionInfo positionInfo)
        {
            int positionNum = -1;
            string direction = "";
            string position = "";
            // The -1 and empty defaults act as markers: any value that is still -1 or empty after
            // reading makes the load fail.
            ExtFun.GetValue(node, XML_POSITIONNUM, ref positionNum);
            ExtFun.GetValue(node, XML_DIRECTION, ref direction);
            ExtFun.GetValue(node, XML_POSITION, ref position);
            bool isSuc;
            // All three values must be present; if one is missing, positionInfo is null and false
            // is returned.
            if (-1!=positionNum && !string.IsNullOrEmpty(direction) && !string.IsNullOrEmpty(position))
            {
                isSuc = true;
                positionInfo = new PositionInfo(positionNum, direction, position);
            }
            else
            {
                isSuc = false;
                positionInfo = null;
            }
            return isSuc;
        }

        #endregion
        #endregion

    }
}
