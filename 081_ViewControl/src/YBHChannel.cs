/*
 * A channel that takes its DataType from the signal parameter YBHDataType and shows the algorithm
 * name passed in as its display name.
 */
using Algorithm;

namespace ViewControl
{
    class YBHChannel : BaseChannel
    {
        public YBHChannel(Signal signal, string algName, NameType nameType, int digitalCount, long totalDataCount)
            : base(signal, nameType, digitalCount, totalDataCount)
        {
            object outValue;
            // When the parameter is missing, DataType is the empty string; when it is found, the
            // value's ToString is used.
            if (signal.GetParamValue("YBHDataType", null, out outValue))
            {
                DataType = outValue.ToString();
            }
            else
            {
                DataType = "";
            }

            DisplayName = algName;
        }

        /// <summary>
        /// Only records the name type and leaves DisplayName unchanged, so the algorithm name set
        /// in the constructor stays.
        /// </summary>
        protected override void ChangeDisplayName(NameType nameType)
        {
            m_NameType = nameType;
        }

        public string DataType { get; set; }
    }
}
