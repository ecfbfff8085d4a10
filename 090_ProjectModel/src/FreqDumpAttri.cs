/*
 * Holds the three values the dump algorithm computes for its output signal (result, frequency and
 * display digit count) and saves them in XML next to the base signal attributes.
 */
using System.Xml;
using Algorithm;
using ObdeVio;

namespace ProjectModel
{
      public class FreqDumpAttri : SignalAttri
        {
            private float calResult;
            private float freq;
            private int digits;

            public float CalResult
            {
                set { calResult = value; }
                get { return calResult; }
            }

            public float Freq
            {
                set { freq = value; }
                get { return freq; }
            }

            public int Digits
            {
                set { digits = value; }
                get { return digits; }
            }

            public override void LoadSignalAttri(XmlNode node)
            {
                // The DumpParam child only marks that dump values are present. The values
                // themselves are read from direct children of node, which is where SaveSignalAttri
                // writes them.
                XmlNode ndDump = node.SelectSingleNode(FreqDumpDefine.Xml_DumpParam);
                if (ndDump != null)
                {
                    ExtFun.GetValue(node, FreqDumpDefine.Xml_CalResult, ref calResult);
                    ExtFun.GetValue(node, FreqDumpDefine.Xml_Freq, ref freq);
                    ExtFun.GetValue(node, FreqDumpDefine.Xml_Digits, ref digits);
               }

                base.LoadSignalAttri(node);
            }

            public override void SaveSignalAttri(XmlElement node)
            {
                // Writes an empty DumpParam marker, then the three values as its siblings under
                // node, matching what LoadSignalAttri reads back.
                XmlElement ndMain = node.OwnerDocument.CreateElement(FreqDumpDefine.Xml_DumpParam);
                node.AppendChild(ndMain);

                ExtFun.AddChild(node, FreqDumpDefine.Xml_CalResult, calResult);
                ExtFun.AddChild(node, FreqDumpDefine.Xml_Freq, freq);
                ExtFun.AddChild(node, FreqDumpDefine.Xml_Digits, digits);

                base.SaveSignalAttri(node);
            }
        }
}
