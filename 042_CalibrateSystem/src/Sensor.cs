/*
 * Extends SensorBase with a sensor id that takes part in copying, cloning, XML save and load, and
 * search. Each override handles the id first and then delegates to the base class for the
 * remaining fields.
 */
using System.Xml;
using ObdeVio;
namespace CalibrateSystem
{
    /// <summary>
    /// 传感器
    /// </summary>
    public class Sensor : SensorBase
    {
        public const string Xml_Sensor = "Sensor";
        private const string Xml_Id = "Id";

        /// <summary>
        /// 传感器编号
        /// </summary>
        public string m_SensorId;

        public Sensor()
        {
            // Starts as an empty string, so GetSensorId returns a non-null value before any load
            // or copy.
            m_SensorId = "";
        }

        /// <summary>
        /// 获取传感器编号
        /// </summary>
        public string GetSensorId()
        {
            return m_SensorId;
        }

        public void SetSensorId(string sensorId)
        {
            m_SensorId = sensorId;
        }

        //  复制数据
        public override void CopyData(SensorBase sensorBase)
        {
            // When the source is a Sensor, its id is copied as well. Any other SensorBase leaves
            // m_SensorId unchanged and copies only the base data.
            if (sensorBase is Sensor)
            {
                Sensor sensor = sensorBase as Sensor;
                m_SensorId = sensor.GetSensorId();


                base.CopyData(sensor);
            }
            else
            {
                base.CopyData(sensorBase);
            }
        }

        public Sensor Clone()
        {
            Sensor sensor = base.Clone() as Sensor;
            // The id is set explicitly on the object returned by the base Clone.
            sensor.SetSensorId(GetSensorId());

            return sensor;
        }

        protected override void SaveSensorBase(XmlElement sensorParamNode)
        {
            // The Id child is written before the base fields, so it comes first inside the sensor
            // parameter node.
            ExtFun.AddChild(sensorParamNode, Xml_Id, m_SensorId);
            base.SaveSensorBase(sensorParamNode);
        }

        protected override void LoadSensorBase(XmlNode sensorParamNode)
        {
            // Reads back the Id child that SaveSensorBase writes, then the base fields.
            ExtFun.GetValue(sensorParamNode, Xml_Id, ref m_SensorId);
            base.LoadSensorBase(sensorParamNode);
        }

        public override bool IsFeach(string searchStr)
        {
            // A match on the id returns true immediately; otherwise the base search decides.
            if (SensorBase.IsFeach(m_SensorId, searchStr))
            {
                return true;
            }
            return base.IsFeach(searchStr);
        }
    }
}
