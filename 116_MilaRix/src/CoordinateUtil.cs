/*
 * Maps numeric coordinate-system and direction codes to display names. A static constructor
 * fetches four key/value lists once from ZalneBex.SpectrumSignal. GetDirections picks one of the
 * three direction lists by coordinate code, and ConvertDirectionToString searches that list for a
 * direction key.
 */
using ObdeVio;

namespace MilaRix
{
    /// <summary>
    /// 坐标方向工具类
    /// </summary>
    public class CoordinateUtil
    {
        /// <summary>
        /// All four lists are loaded once when the type is first used and are shared by every
        /// caller. GetCoordinates and GetDirections return these same instances, not new lists.
        /// </summary>
        static readonly ObdeVio.KeyValueList m_XYZDirections;
        static readonly ObdeVio.KeyValueList m_R0ZDirections;
        static readonly ObdeVio.KeyValueList m_R0ODirections;
        static readonly ObdeVio.KeyValueList m_Coordinates;
        static CoordinateUtil()
        {
            m_XYZDirections = ZalneBex.SpectrumSignal.GetDrectionsXYZ();
            m_R0ZDirections = ZalneBex.SpectrumSignal.GetDrectionsR0Z();
            m_R0ODirections = ZalneBex.SpectrumSignal.GetDrectionsR0O();
            m_Coordinates = ZalneBex.SpectrumSignal.GetCoordinates();
        }


        /// <summary>
        /// 将坐标方向换实体名称
        /// </summary>
        /// <param name="coordinate">坐标</param>
        /// <param name="directon">方向</param>
        /// <returns>实体名称</returns>
        public static string ConvertDirectionToString(int coordinate, int direction)
        {
            // Picks the list for the coordinate code, then returns the Value of the first entry
            // whose key, converted with ToInt, equals direction. For example, coordinate 0 with
            // direction 2 searches the XYZ list for key 2.
            var direcionList = GetDirections(coordinate);
            string value = direcionList.Find(F => F.Key.ToInt() == direction).Value;
            return value;
        }

        /// <summary>
        /// 获取坐标集
        /// </summary>
        /// <returns></returns>
        public static ObdeVio.KeyValueList GetCoordinates()
        {
            return m_Coordinates;
        }

        /// <summary>
        /// 获取方向集
        /// </summary>
        /// <param name="coordinate">坐标</param>
        /// <returns>方向信息</returns>
        public static ObdeVio.KeyValueList GetDirections(int coordinate)
        {

            ObdeVio.KeyValueList directions;
            // Only codes 0 and 1 are matched explicitly; any other code, including negatives,
            // falls through to the R0O list.
            if (coordinate == 0)
            {
                directions = m_XYZDirections;
            }
            else if (coordinate == 1)
            {
                directions = m_R0ZDirections;
            }
            else
            {
                directions = m_R0ODirections;
            }
            return directions;
        }
    }
}
