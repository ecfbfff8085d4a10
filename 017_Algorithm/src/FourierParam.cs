/*
 * Provides a parameter type with an XML element name constant, empty save and load, and a shallow
 * copy.
 */
using System.Xml;


namespace Algorithm
{
    class FourierParam
    {
        public const string XML_FOURIERPARAM = "FourierParam";
        public void SaveParam(XmlElement node)
        {
        }

        public void LoadParam(XmlNode node)
        {
        }
        public FourierParam Clone()
        {

            // MemberwiseClone copies fields shallowly.
            return (FourierParam)this.MemberwiseClone();

        }

        public FourierParam()
        {
        }
    }
}
