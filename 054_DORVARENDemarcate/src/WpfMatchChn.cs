/*
 * Builds the channel-pairing table shown in a bindable view and stores it in the calibration
 * template XML file. ReadParameter creates eight rows that pair channels CH1–CH8 with CH9–CH16
 * (zero-based IDs 0–7 and 8–15), then overlays the EX1629 values stored for the port.
 * SaveParameter writes the port's mapping string back, first creating the file skeleton, the
 * AllMatchChn section or the port's MatchChn node if any is missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using DH.Xml;

namespace DORVAREN.Demarcate
{
    /// <summary>
    /// Each instance is one grid row holding two channel pairs. Only the name and EX1629 setters
    /// raise PropertyChanged, so changes to PortID or the MachineID values do not refresh a bound
    /// view.
    /// </summary>
    public class WpfMatchChn:INotifyPropertyChanged
    {
        public int PortID
        {
            get;
            set;
        }

        public  int MachineID_43018_1
        {
            get;
            set;
        }

         public int MachineID_43018_2
        {
            get;
            set;
        }

        private String _dh43018_1;

        public String DH43018_1
        {
            get
            {
                return _dh43018_1;
            }
            set
            {
                _dh43018_1 = value;
                OnPropertyChanged("DH43018_1");
            }
        }

        private int _EX1629_1;
        public int EX1629_1
        {
            get
            {
                return  _EX1629_1;
            }
            set
            {
                _EX1629_1 = value; OnPropertyChanged("EX1629_1");
    
            }
        }

        private String _dh43018_2;

        public String DH43018_2
        {
            get
            {
                return _dh43018_2;
            }
            set
            {
                _dh43018_2 = value;
                OnPropertyChanged("DH43018_2");
            }
        }

        private int _EX1629_2;
        public int EX1629_2
        {
            get
            {
                return _EX1629_2;
            }
            set
            {
                _EX1629_2 = value; OnPropertyChanged("EX1629_2");
            }
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        public void  OnPropertyChanged( string  propertyName)
        {
            if (PropertyChanged!=null)
                PropertyChanged(this,new PropertyChangedEventArgs(propertyName));
        }

        public static List<WpfMatchChn> ReadParameter(int portId, int instrumentId)
        {
            List<WpfMatchChn> matchList = new List<WpfMatchChn>();

            // Row i shows CH(i+1) with ID i and CH(i+9) with ID i+8; the EX1629 values stay 0
            // unless the file sets them.
            for (int i = 0; i < 8; i++)
            {
                WpfMatchChn match = new WpfMatchChn();
                match.DH43018_1 = "CH" + (i + 1);
                match.MachineID_43018_1 = i;

                match.DH43018_2 = "CH" + (i + 9);
                match.MachineID_43018_2 = i + 8;
                match.PortID = portId;

                matchList.Add(match);
 
            }

            string fileName = DemarcateCfgFile.DemarcateTemplateFile;

            // Without the file, or without a MatchChn node for this port, the defaults are
            // returned unchanged.
            if (!File.Exists(fileName))
            {
                return matchList;
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);

            string xpath = "descendant::AllMatchChn/MatchChn[@PortID='" + portId + "']";

            XmlNode node = doc.SelectSingleNode(xpath);

            if (node == null)
            {
                return matchList;
            }

            // The mapping string lists 'id,value' pairs separated by ';'. For '3,12;10,5', the row
            // with first ID 3 gets EX1629_1 = 12 and the row with second ID 10 gets EX1629_2 = 5.
            // Entries without exactly two parts are skipped, but a non-numeric value makes
            // int.Parse throw.
            string chn = node.ReadString("Chn", "");

            string[] channelArr = chn.Split(';');
            foreach (string chnInfo in channelArr)
            {
                if (string.IsNullOrEmpty(chnInfo))
                    continue;

                string[] arr =   chnInfo.Split(',');

                if (arr.Length != 2)
                    continue;

                string machinId_defmarcate = arr[0];
                string machinId_43018  = arr[1];


                // IDs 0–7 match only the first pair and 8–15 only the second, so each entry
                // updates at most one field.
                foreach (WpfMatchChn match in matchList)
                {
                    if (match.MachineID_43018_1.ToString() == machinId_defmarcate)
                    {
                        match.EX1629_1 = int.Parse(machinId_43018);
                        break;
                    }
                }

                foreach (WpfMatchChn match in matchList)
                {
                    if (match.MachineID_43018_2.ToString() == machinId_defmarcate)
                    {
                        match.EX1629_2 = int.Parse(machinId_43018);
                        break;
                    }
                }
            }

            return matchList;
        }

        /// <summary>
        /// Replaces the port's mapping string and rewrites the whole file; a missing file is first
        /// built in memory by CreateEmptyFile and then created by the Save call.
        /// </summary>
        public static void SaveParameter(int portid,string match)
        {
            string fileName = DemarcateCfgFile.DemarcateTemplateFile;

            XmlDocument doc = new XmlDocument();

            if (!File.Exists(fileName))
            {
                CreateEmptyFile(doc, portid);
            }
            else
            {
                doc.Load(fileName);
            }

            string xpath = "descendant::AllMatchChn/MatchChn[@PortID='" + portid + "']";

            XmlNode node = doc.SelectSingleNode(xpath);

            if (node == null)
            {
                // A missing port node is appended under AllMatchChn, which is itself created under
                // the Decmarcate root if absent.
                XmlNode parentNode = doc.SelectSingleNode("descendant::AllMatchChn");

                if (parentNode == null)
                {
                    parentNode = doc.CreateElement("AllMatchChn");
                    doc.SelectSingleNode("Decmarcate").AppendChild(parentNode);
                }

                node = doc.CreateElement("MatchChn");
                node.WriteValue<int>("PortID", portid);
                parentNode.AppendChild(node);
            }

            node.WriteValue<string>("Chn", match);

            doc.Save(fileName);
        }

        /// <summary>
        /// Produces an XML declaration followed by a Decmarcate root that contains an empty
        /// AllMatchChn element.
        /// </summary>
        private static void  CreateEmptyFile(XmlDocument document, int instrumentId)
        {
            XmlDeclaration doctype = document.CreateXmlDeclaration("1.0", "utf-8", "yes");
            document.InsertBefore(doctype, document.DocumentElement);

            XmlNode parentNode = document.CreateElement("Decmarcate");

            XmlNode matchChn = document.CreateElement("AllMatchChn");
            parentNode.AppendChild(matchChn);

            document.AppendChild(parentNode);
        }
    }


    /// <summary>
    /// Plain holder pairing a port, a MachineID_43018 value and a ChnID_Demarcate value, with no
    /// behaviour of its own.
    /// </summary>
    public class MatchChn
    {
        public int PortID
        {
            get;
            set;
        }

        public int MachineID_43018
        {
            get;
            set;
        }
        public int ChnID_Demarcate
        {
            get;
            set;
        }
    }
}
