/*
 * Holds sensor data as plain objects. SensorInfo carries an integer ID plus string fields for
 * signal name, survey point, channel, range, sensitivity, X/Y/Z coordinates, description and line
 * type. XY carries an integer ID with single-precision X and Y. Every property just reads or
 * writes its private backing field, with no validation or conversion. Coordinates are text in
 * SensorInfo but Single in XY, so moving values between them needs parsing or formatting by the
 * caller.
 */
using System;

namespace MSOffice
{
    /// <summary>
    /// 传感器设备数据对象
    /// </summary>
    public class SensorInfo
    {
        private Int32 _ID;
        /// <summary>
        /// 传感器设备数据对象ID
        /// </summary>
        public Int32 ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private String _SignalName;
        /// <summary>
        /// 信号名称
        /// </summary>
        public String SignalName
        {
            get { return _SignalName; }
            set { _SignalName = value; }
        }
        private String _SurveyPoint;
        /// <summary>
        /// 测点
        /// </summary>
        public String SurveyPoint
        {
            get { return _SurveyPoint; }
            set { _SurveyPoint = value; }
        }
        /// <summary>
        /// Kept as text, so any value is accepted, including null or non-numeric strings; nothing
        /// here parses it.
        /// </summary>
        private String _X;
        /// <summary>
        /// X
        /// </summary>
        public String X
        {
            get { return _X; }
            set { _X = value; }
        }
        private String _SensorID;
        /// <summary>
        /// 通道号
        /// </summary>
        public String SensorID
        {
            get { return _SensorID; }
            set { _SensorID = value; }
        }
        /// <summary>
        /// The range is stored as unparsed text, and an unset value stays null.
        /// </summary>
        private String _Rand;
        /// <summary>
        /// 量程
        /// </summary>
        public String Rand
        {
            get { return _Rand; }
            set { _Rand = value; }
        }
        private String _Sensitivity;
        /// <summary>
        /// 灵敏度
        /// </summary>
        public String Sensitivity
        {
            get { return _Sensitivity; }
            set { _Sensitivity = value; }
        }
        private String _Y;
        /// <summary>
        /// Y
        /// </summary>
        public String Y
        {
            get { return _Y; }
            set { _Y = value; }
        }
        private String _Z;
        /// <summary>
        /// Z
        /// </summary>
        public String Z
        {
            get { return _Z; }
            set { _Z = value; }
        }
        private String _Description;
        /// <summary>
        /// 信号描述
        /// </summary>
        public String Description
        {
            get { return _Description; }
            set { _Description = value; }
        }
        private String _LineType;
        /// <summary>
        /// 线路类型
        /// </summary>
        public String LineType
        {
            get { return _LineType; }
            set { _LineType = value; }
        }
        /// <summary>
        /// 克隆对象
        /// </summary>
        /// <returns></returns>
        public SensorInfo Clone()
        {
            // MemberwiseClone copies every field shallowly. Because the fields are Int32 or
            // immutable String, setting a property on the copy never changes the original. The
            // as-cast does not yield null here, since MemberwiseClone returns an object of this
            // instance's runtime type.
            return this.MemberwiseClone() as SensorInfo;
        }
    }
    /// <summary>
    ///  XY坐标对象
    /// </summary>
    public class XY
    {
        private Int32 _ID;
        /// <summary>
        /// XYID
        /// </summary>
        public Int32 ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// Single keeps about seven significant digits, so a value such as 123456.78 is stored as
        /// 123456.78125.
        /// </summary>
        private Single _X;
        /// <summary>
        /// X
        /// </summary>
        public Single X
        {
            get { return _X; }
            set { _X = value; }
        }
        private Single _Y;
        /// <summary>
        /// Y
        /// </summary>
        public Single Y
        {
            get { return _Y; }
            set { _Y = value; }
        }
    }
}
