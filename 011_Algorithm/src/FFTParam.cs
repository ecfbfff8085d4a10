/*
 * Holds the FFT settings, an analysis block size that defaults to 1024 and a WindowParam. The
 * class can copy and compare them, and read or write them as BlockSize and WindowParam child
 * elements of a given XML node. LoadAlgParam changes only the values whose element is present.
 */
using System.Xml;

namespace Algorithm
{
    //algorithm parameter
    public class FFTParam
    {
        public const string FFTALGPARAM = "FFTAlgParam";
        
        protected const string XML_BLOCKSIZE = "BlockSize";

        public int m_nAnalysisBlockSize;
        public WindowParam m_WindowParam;

        //-------------------------------------------------------------------------
        public FFTParam Clone()
        {
            // MemberwiseClone copies the block size but would share the WindowParam reference, so
            // the next line replaces it with a clone.
            FFTParam cloneParam = (FFTParam)MemberwiseClone();
            cloneParam.m_WindowParam = m_WindowParam.Clone();

            return cloneParam;
        }
        //-------------------------------------------------------------------------
        public bool IsSameParam(FFTParam param)
        {
            // Two parameter sets match only when both the block size and the window parameters are
            // equal.
            if (m_nAnalysisBlockSize != param.m_nAnalysisBlockSize
                || !m_WindowParam.IsSameParam(param.m_WindowParam))
            {
                return false;
            }
            return true;      
        }
        //-------------------------------------------------------------------------
        public void LoadAlgParam(XmlNode node)
        {
            XmlNode blockSizeNode = node.SelectSingleNode(XML_BLOCKSIZE);
            if (blockSizeNode != null)
            {
                // If the text does not parse, for example "abc", TryParse writes 0 into the block
                // size.
                int.TryParse(blockSizeNode.InnerText, out m_nAnalysisBlockSize);
            }
            // This element name must match the one SaveAlgParam writes, or saved window settings
            // are not read back.
            XmlNode windowNode = node.SelectSingleNode("WindowParam");
            if (windowNode != null)
            {
                m_WindowParam.Load(windowNode);
            }
            
        }
        //-------------------------------------------------------------------------
        public void SaveAlgParam(XmlElement node)
        {
            XmlElement blockSizeNode = node.OwnerDocument.CreateElement(XML_BLOCKSIZE);
            blockSizeNode.InnerText = m_nAnalysisBlockSize.ToString();
            node.AppendChild(blockSizeNode);

            XmlElement windowNode = node.OwnerDocument.CreateElement("WindowParam");
            m_WindowParam.Save(windowNode);
            node.AppendChild(windowNode);
        }
        //-------------------------------------------------------------------------
        public FFTParam()
        {
            // Defaults used when no saved BlockSize element is loaded.
            m_nAnalysisBlockSize = 1024;
            m_WindowParam = new WindowParam();
        }
    }

 
}
