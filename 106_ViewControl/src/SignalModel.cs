/*
 * XmlSerializer skips the live Signal reference, so only the three identifying values persist.
 */
using System.Xml.Serialization;

namespace ViewControl
{
    public class SignalModel
    {
        public string SerialNumber { get; set; }
        public int SignalType { get; set; }
        public string RunSerialNumber { get; set; }

        [XmlIgnore]
        public Algorithm.Signal Signal { get; set; }
    }
}
