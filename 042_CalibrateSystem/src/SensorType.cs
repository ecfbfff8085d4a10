/*
 * SensorType adds only an XML name constant and a public typed Clone on top of SensorBase.
 */
using ObdeVio;

namespace CalibrateSystem
{
    /// <summary>
    /// 传感器类型信息。
    /// </summary>
    public class SensorType : SensorBase
    {
        /// <summary>
        /// Public copy of the "SensorType" name, with the same value as SensorBase's private
        /// Xml_SensorType.
        /// </summary>
        public const string Xml_SensorType = "SensorType";

        /// <summary>
        /// 克隆自己。
        /// </summary>
        /// <returns></returns>
        public new SensorType Clone()
        {
            // base.Clone() starts from MemberwiseClone, which keeps the runtime type, so the cast
            // succeeds when this object is a SensorType.
            return base.Clone() as SensorType;
        }
    }
}
