/*
 * Holds the car number and measurement direction, and reads or writes them as XML children named
 * CarNumber and Direction.
 */
namespace AnalysisStable
{
    using System.Xml;

    public class StableSpecialParam
    {
        public const string XML_STABLESPECIALPARAM = "StableSpecialParam";
        public const string XML_CARNUMBER = "CarNumber";
        public const string XML_DIRECTION = "Direction";
        public const string XML_ALARMVALUE = "AlarmValue";
        private string _m_strCarNumber;
        public MEASURE_DIRECTION m_nDirection;

        public StableSpecialParam()
        {
            this.m_nDirection = MEASURE_DIRECTION.MEASURE_TYPE_VERTICAL;
        }

        /// <summary>
        /// The shallow copy shares the car-number string, which is immutable, so assigning the
        /// property on one copy leaves the other unchanged.
        /// </summary>
        public StableSpecialParam Clone()
        {
            return (StableSpecialParam)base.MemberwiseClone();
        }

        public void ReadAlgParam(XmlNode node)
        {
            string carNumber = "";
            ObdeVio.ExtFun.GetValue(node, "CarNumber", ref carNumber);
            this.m_strCarNumber = carNumber;
            // The direction is read as an integer and cast without a check, so a value outside
            // MEASURE_DIRECTION is kept as it is.
            int direction = 0;
            ObdeVio.ExtFun.GetValue(node, "Direction", ref direction);
            this.m_nDirection = (MEASURE_DIRECTION)direction;
        }

        public void SaveAlgParam(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, "CarNumber", this.m_strCarNumber);
            ObdeVio.ExtFun.AddChild(node, "Direction", (int)this.m_nDirection);
        }

        /// <summary>
        /// A plain property over _m_strCarNumber; StableSignal reads and writes it under the
        /// CarNumber parameter.
        /// </summary>
        public string m_strCarNumber
        {
            get
            {
                return this._m_strCarNumber;
            }
            set
            {
                this._m_strCarNumber = value;
            }
        }
    }
}
