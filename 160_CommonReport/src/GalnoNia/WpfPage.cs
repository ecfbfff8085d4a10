/*
 * Builds a page of up to 16 numbered signal lines from a list of signals and a per-page XML file,
 * and writes the page layout back to that file whenever a line's signal changes. Init wraps every
 * input signal in a WpfSignal. It lays out lines in the order the file names them, then pads with
 * empty lines for the signals the file did not place. Each line is subscribed to this page's
 * handler, which calls SaveXml with m_RootFolder, so m_RootFolder and PageIndex must be set before
 * Init. The selection helpers read back which signals the lines currently hold.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Algorithm;
using ObdeVio;
using System.IO;
using System.Xml;
using System.Windows;

namespace CommonReport.GalnoNia
{
    class WpfPage : INotifyPropertyChanged
    {
        /// <summary>
        /// Upper bound on lines per page; both the file-ordered lines and the padding lines stop
        /// once the running 1-based index passes it.
        /// </summary>
        const int PageMaxSignalCount = 16;

        public int PageIndex { get; set; }
        public string PageHeader { get; set; }
        public ObservableCollection<WpfLine> WpfLines { get; set; }
        List<WpfSignal> m_AllSignals;
        public Visibility _Visibility;
        public Visibility Visibility
        {
            get
            {
                return _Visibility;
            }
            set
            {
                // PropertyChanged is raised only when the value actually changes, so assigning the
                // same Visibility notifies no one.
                if (_Visibility != value)
                {
                    this._Visibility = value;
                    OnPropertyChanged("Visibility");
                }
            }
        }
        /// <summary>
        /// Folder holding the Page{n}.xml files; Init reads it through LoadXml and every line
        /// change writes to it, so it must be assigned before Init.
        /// </summary>
        public string m_RootFolder;
        public WpfPage()
        {
            this.WpfLines = new ObservableCollection<WpfLine>();
            m_AllSignals = new List<WpfSignal>();
            Visibility = System.Windows.Visibility.Visible;
        }

        public void Init(List<Signal> lstSignal)
        {
            // Clearing both lists and unsubscribing the old lines happens before the empty-input
            // check, so calling Init with null or an empty list leaves the page with no lines.
            m_AllSignals.Clear();
            DisposeWpfLines();
            if (lstSignal == null || lstSignal.Count == 0)
            {
                return;
            }
            // Names come back in file order; a missing or unreadable file, or one for another
            // page, yields an empty list, and then every line below comes from padding.
            List<string> xmlSignalNames = LoadXml(m_RootFolder, PageIndex);
            WpfSignal wpfSignal;
            foreach (Signal signal in lstSignal)
            {
                wpfSignal = new WpfSignal(signal);
                m_AllSignals.Add(wpfSignal);
            }

            WpfSignal wpfSignal2, wpfSignal3;
            List<Signal> signalsInLine = new List<Signal>();
            int index = 0;
            foreach (string signalName in xmlSignalNames)
            {
                index++;
                if(index>PageMaxSignalCount)
                {
                    break;
                }
                wpfSignal2 = FindWpfSignal(signalName);
                // A name with no matching signal still takes its slot as an empty line, so the
                // saved positions stay where they were.
                if (wpfSignal2 == null)
                {
                    wpfSignal2 = new WpfSignal(null);
                }
                else
                {
                    signalsInLine.Add(wpfSignal2.m_Signal);
                }
                AddWpfLine(wpfSignal2, index);
                
            }
            // Padding lines carry no signal; they only provide one free slot for each signal the
            // file did not place, up to the page limit.
            foreach (Signal signal in lstSignal)
            {
                if (!signalsInLine.Contains(signal))
                {
                    index++;
                    if (index > PageMaxSignalCount)
                    {
                        break;
                    }
                    wpfSignal3 = new WpfSignal(null);
                    AddWpfLine(wpfSignal3, index);
                }
            }
        }

        void AddWpfLine(WpfSignal wpfSignal, int i)
        {
            WpfLine wpfLine = new WpfLine(wpfSignal);
            // Subscribing before the line is added means any later signal change on it triggers
            // SaveXml.
            AddWpfLinePropertyChanged(wpfLine);
            // LineId is a localized format text filled in with the 1-based slot number.
            wpfLine.LineId = string.Format(MultiLanguage.GetText(30813), i);
            WpfLines.Add(wpfLine);
        }

        /// <summary>
        /// Linear search by SignalName that returns the first match or null; a name listed twice in
        /// the file maps to the same WpfSignal object.
        /// </summary>
        WpfSignal FindWpfSignal(string signalName)
        {
            WpfSignal wpfSignal=null;
            foreach (WpfSignal wpfSignal2 in m_AllSignals)
            {
                if (wpfSignal2.SignalName == signalName)
                {
                    wpfSignal = wpfSignal2;
                    break;
                }
            }
            return wpfSignal;
        }
        void AddWpfLinePropertyChanged(WpfLine wpfLine)
        {
            if (wpfLine != null)
            {
                wpfLine.PropertyChanged += wpfLine_PropertyChanged;
            }
        }
        void RemoveWpfLinePropertyChanged(WpfLine wpfLine)
        {
            if (wpfLine != null)
            {
                wpfLine.PropertyChanged -= wpfLine_PropertyChanged;
            }
        }

        /// <summary>
        /// Only a change of a line's WpfSignal property rewrites the file; other property changes
        /// are ignored.
        /// </summary>
        void wpfLine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string strName = e.PropertyName;
            switch(strName)
            {
                case "WpfSignal":
                    SaveXml(m_RootFolder);
                    break;
            }
        }

        /// <summary>
        /// Returns the signals not held by any line, with the given line's own signal appended last
        /// when it has one, so the current choice is offered as well; wpfLine.WpfSignal must not be
        /// null here.
        /// </summary>
        public List<WpfSignal> GetCanSelectSignal(WpfLine wpfLine)
        {
            List<WpfSignal> wpfSignals = new List<WpfSignal>();
            List<WpfSignal> wpfSignalsSelected = GetSelectWpfSignals();
            foreach (WpfSignal wpfSignal in m_AllSignals)
            {
                if (!wpfSignalsSelected.Contains(wpfSignal))
                {
                    wpfSignals.Add(wpfSignal);
                }
            }
            if (wpfLine.WpfSignal.m_Signal != null)
            {
                wpfSignals.Add(wpfLine.WpfSignal);//当前的信号
            }
            return wpfSignals;
        }
        /// <summary>
        /// Lines that are null, have no WpfSignal, or wrap a null Signal count as empty and are
        /// skipped, so the result follows line order with no gaps.
        /// </summary>
        public List<WpfSignal> GetSelectWpfSignals()
        {
            List<WpfSignal> wpfSignals = new List<WpfSignal>();
            foreach(WpfLine wpfLine in WpfLines)
            {
                if(wpfLine!=null)
                {
                    if (wpfLine.WpfSignal != null)
                    {
                        if (wpfLine.WpfSignal.m_Signal != null)
                        {
                            wpfSignals.Add(wpfLine.WpfSignal);
                        }
                    }
                }
            }
            return wpfSignals;
        }

        public List<Signal> GetSelectSignals()
        {
            List<Signal> signals = new List<Signal>();
            List<WpfSignal> wpfSignals = GetSelectWpfSignals();
            foreach(WpfSignal wpfSignal in wpfSignals)
            {
                signals.Add(wpfSignal.m_Signal);
            }
            return signals;
        }

        /// <summary>
        /// Detaching the handlers before clearing stops removed lines from triggering SaveXml on
        /// this page.
        /// </summary>
        void DisposeWpfLines()
        {
            if (WpfLines == null || WpfLines.Count == 0)
            {
                return;
            }
            foreach (WpfLine wpfSignal in WpfLines)
            {
                RemoveWpfLinePropertyChanged(wpfSignal);
            }
            WpfLines.Clear();
        }
        public void Dispose()
        {
            DisposeWpfLines();
        }
        /// <summary>
        /// For example, root folder R and page 3 give R combined with Page3.xml.
        /// </summary>
        static string GetFileName(string rootFolder, int pageIndex)
        {
            string fileName = Path.Combine(rootFolder, XML_PAGE + pageIndex.ToString() + ".xml");
            return fileName;
        }
        const string XML_PAGE = "Page";
        const string XML_PAGEINDEX = "PageIndex";
        const string XML_SIGNAL = "Signal";
        const string XML_SIGNALNAME = "Name";
        /// <summary>
        /// The argument is cast to string and used as the folder, which is created if it does not
        /// exist.
        /// </summary>
        public void SaveXml(object obj)
        {
            string rootFolder = (string)obj;
            if (!Directory.Exists(rootFolder))
            {
                Directory.CreateDirectory(rootFolder);
            }

            string fileName = GetFileName(rootFolder, PageIndex);
            // Any existing file is deleted and fully rewritten from the current lines.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            XmlElement root;
            XmlDocument doc = Utility.NewXmlDoc(XML_PAGE, out root);
            // PageIndex
            XmlAttribute atr = root.OwnerDocument.CreateAttribute(XML_PAGEINDEX);
            atr.Value = PageIndex.ToString();
            root.Attributes.Append(atr);

            string signalName;
            XmlElement eleSignal;
            // One Signal element is written per line, in line order, and empty lines get an empty
            // Name, so reloading restores both the order and the empty slots.
            foreach (WpfLine wpfLine in WpfLines)
            {
                signalName = "";
                if (wpfLine.WpfSignal != null)
                {
                    if (wpfLine.WpfSignal.m_Signal != null)
                    {
                        signalName = wpfLine.WpfSignal.m_Signal.GetName();
                    }
                }
                eleSignal = root.OwnerDocument.CreateElement(XML_SIGNAL);
                atr = root.OwnerDocument.CreateAttribute(XML_SIGNALNAME);
                atr.Value = signalName;
                eleSignal.Attributes.Append(atr);

                root.AppendChild(eleSignal);
            }
            doc.Save(fileName);
        }
        /// <summary>
        /// Reads the names in document order; every early exit returns the list gathered so far,
        /// and exceptions are swallowed with the same result.
        /// </summary>
        public static List<string> LoadXml(string rootFolder, int paramPageIndex)
        {
            string fileName = GetFileName(rootFolder, paramPageIndex);
            List<string> lstSignalName = new List<string>();
            if (!File.Exists(fileName))
            {
                return lstSignalName;
            }
            try
            {
                XmlNode root = Utility.GetXmlNode(fileName, XML_PAGE);
                if (root == null)
                {
                    return lstSignalName;
                }
                XmlAttribute atr = root.Attributes[XML_PAGEINDEX];
                if (atr == null)
                {
                    return lstSignalName;
                }
                int pageIndex = ExtFun.ToInt(atr.Value);
                if (pageIndex != paramPageIndex)//为了确定该page是否正确
                {
                    return lstSignalName;
                }
                XmlNodeList eleSignals = root.SelectNodes(XML_SIGNAL);
                if (eleSignals != null && eleSignals.Count > 0)
                {
                    for(int i=0; i<eleSignals.Count; i++)
                    {
                        XmlNode node = eleSignals[i];
                        atr = node.Attributes[XML_SIGNALNAME];
                        // Signal elements without a Name attribute are skipped, while an empty
                        // Name is kept as an entry for an empty slot.
                        if (atr != null)
                        {
                            string signalName = atr.Value;
                            if (signalName == null)
                            {
                                signalName = "";
                            }
                            lstSignalName.Add(signalName);
                        }
                    }
                }
            }
            catch
            {
            }
            return lstSignalName;
        }
        #region INotifyPropertyChanged Members

        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
