/*
 * Copies a Sensor's display fields into plain string properties for WPF binding and keeps the
 * Sensor itself alongside them. The values are taken once, in the constructor, so later changes to
 * the sensor are not shown. The class raises no change notifications, and the constructor never
 * sets Index, so it stays 0 until a caller assigns it.
 */
using System;

namespace CalibrateSystem
{
    /// <summary>
    /// 传感器WPF显示绑定Model
    /// </summary>
    public class WpfSensor
    {
        public WpfSensor(Sensor st)
        {
            Factory = st.GetFactory();
            Model = st.GetModel();
            SensorId = st.GetSensorId();
            Direction = st.GetDirection();
            SensorType = st.GetSensorType();
            OutPutType = st.GetOutPutType();
            StandardSensitivity = st.GetStandardSensitivity().ToString();
            SensitiveUnit = st.GetSensitiveUnit();
            Sensor = st;
        }
        public Sensor Sensor { get; set; }
        public int Index { get; set; }
        public string Factory { get; set; }
        public string Model { get; set; }
        public string SensorId { get; set; }
        public string SensorType { get; set; }
        public string OutPutType { get; set; }
        public string Direction { get; set; }
        public string StandardSensitivity { get; set; }
        public string SensitiveUnit { get; set; }

    }
}
