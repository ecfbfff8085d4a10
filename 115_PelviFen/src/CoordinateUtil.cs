/*
 * Maps a coordinate-system code and a direction number to a direction label. The static
 * constructor loads the three direction lists from SpectrumSignal once. GetDirections chooses one
 * list by code, and ConvertDirectionToString looks in that list for the entry whose key, read as
 * an integer, equals the direction.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using ObdeVio;
using Display;
using Algorithm;
using FenbeVel;

namespace PelviFen
{
    public class CoordinateUtil
    {
        private static readonly KeyValueList m_XYZDirections;
        private static readonly KeyValueList m_R0ZDirections;
        private static readonly KeyValueList m_R0ODirections;
        static CoordinateUtil()
        {
            m_XYZDirections = ZalneBex.SpectrumSignal.GetDrectionsXYZ();
            m_R0ZDirections = ZalneBex.SpectrumSignal.GetDrectionsR0Z();
            m_R0ODirections = ZalneBex.SpectrumSignal.GetDrectionsR0O();
        }
        public static string ConvertDirectionToString(int coordinate, int direction)
        {
            var Directions = GetDirections(coordinate);
            // Each entry's Key is converted with ExtFun.ToInt before the comparison, so keys
            // stored as text still match the integer direction.
            return Directions.Find((KeyValue F) => { return ExtFun.ToInt(F.Key) == direction; }).Value;
        }
        public static KeyValueList GetDirections(int coordinate)
        {
            KeyValueList Directions;
            if (coordinate == 0)
            {
                Directions = m_XYZDirections;
            }
            else if (coordinate == 1)
            {
                Directions = m_R0ZDirections;
            }
            else
            {
                // Every code other than 0 or 1 falls through to the R0O list, including negative
                // codes and values above 2.
                Directions = m_R0ODirections;
            }
            return Directions;
        }
    }
}
