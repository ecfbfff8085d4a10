/*
 * Holds two channels of balancing readings (speed, phase, amplitude, change rate) and a result
 * list per surface, raising change notifications for data binding and persisting them as XML. Load
 * fills the fields from child elements via ExtFun.GetValue, then reassigns each through its
 * property so listeners are notified, and rebuilds both result lists from "Results1" and
 * "Results2" children. Save writes the same eight readings and appends a result group only for
 * lists that are not empty. Reset clears the results and most readings and returns to real-time
 * mode. Both collections are created in the constructor and are used by Load, Save and Reset.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Xml;
using ObdeVio;
using System.Drawing.Imaging;
using System.Windows;

namespace ViewControl
{
    public class BalanceEntity : NotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// When set through their properties these hold whole numbers only, because the setters
        /// truncate; Load writes them directly first and then reassigns them through the setters.
        /// </summary>
        private float canSpeed1;
        private float canSpeed2;
        private float phase1;
        private float phase2;

        private float amp1;
        private float amp2;

        private float changeRate1;
        private float changeRate2;

        /// <summary>
        /// True after construction and after Reset, false after Load.
        /// </summary>
        private bool isRealTimeData;
        private string canUnit;
        private string canMessage;
        private string canMessage2;

        private string timeUnit1;
        private string timeUnit2;

        /// <summary>
        /// 结果集合
        /// </summary>
        public ObservableCollection<WpfResult> m_Surface1Results;
        /// <summary>
        /// Both lists are created once in the constructor and afterwards only cleared or refilled
        /// in place, so anything holding a reference to them keeps seeing the current results.
        /// </summary>
        public ObservableCollection<WpfResult> m_Surface2Results;

        /// <summary>
        /// The bitmaps raise no change notification and are neither loaded nor saved.
        /// </summary>
        private Bitmap order1Bitmap;
        private Bitmap order2Bitmap;
        private Bitmap resampling1Bitmap;
        private Bitmap resampling2Bitmap;
        #endregion

        #region Attributes
        public float CanSpeed1
        {
            get { return canSpeed1; }
            // The int cast truncates toward zero, so 1499.8 is stored as 1499 and -3.7 as -3.
            set { canSpeed1 = (int)value; OnPropertyChanged("CanSpeed1"); }
        }

        public float Phase1
        {
            get { return phase1; }
            set { phase1 = value; OnPropertyChanged("Phase1"); }
        }

        public float Amp1
        {
            get { return amp1; }
            set { amp1 = value; OnPropertyChanged("Amp1"); }
        }

        public float ChangeRate1
        {
            get { return changeRate1; }
            set { changeRate1 = value; OnPropertyChanged("ChangeRate1"); }
        }

        public float CanSpeed2
        {
            get { return canSpeed2; }
            set { canSpeed2 = (int)value; OnPropertyChanged("CanSpeed2"); }
        }

        public float Phase2
        {
            get { return phase2; }
            set { phase2 = value; OnPropertyChanged("Phase2"); }
        }

        public float Amp2
        {
            get { return amp2; }
            set { amp2 = value; OnPropertyChanged("Amp2"); }
        }

        public float ChangeRate2
        {
            get { return changeRate2; }
            set { changeRate2 = value; OnPropertyChanged("ChangeRate2"); }
        }

        public bool IsRealTimeData
        {
            get { return isRealTimeData; }
            set { isRealTimeData = value; OnPropertyChanged("IsRealTimeData"); }
        }

        public string CanUnit
        {
            get { return canUnit; }
            set { canUnit = value; OnPropertyChanged("CanUnit"); }
        }

        public string CanMessage
        {
            get { return canMessage; }
            set { canMessage = value; OnPropertyChanged("CanMessage"); }
        }

        public string CanMessage2
        {
            get { return canMessage2; }
            set { canMessage2 = value; OnPropertyChanged("CanMessage2"); }
        }

        public string TimeUnit1
        {
            get { return timeUnit1; }
            set { timeUnit1 = value; OnPropertyChanged("TimeUnit1"); }
        }

        public string TimeUnit2
        {
            get { return timeUnit2; }
            set { timeUnit2 = value; OnPropertyChanged("TimeUnit2"); }
        }

        public System.Drawing.Bitmap Order1Bitmap { get { return order1Bitmap; } set { order1Bitmap = value; } }
        public System.Drawing.Bitmap Order2Bitmap { get { return order2Bitmap; } set { order2Bitmap = value; } }
        public System.Drawing.Bitmap Resampling1Bitmap { get { return resampling1Bitmap; } set { resampling1Bitmap = value; } }
        public System.Drawing.Bitmap Resampling2Bitmap { get { return resampling2Bitmap; } set { resampling2Bitmap = value; } }
        #endregion

        #region Client code
        
        /// <summary>
        /// Expects node to contain the child elements that Save writes.
        /// </summary>
        public void Load(XmlNode node)
        {
            ObdeVio.ExtFun.GetValue(node, "CanSpeed1", ref canSpeed1);
            ObdeVio.ExtFun.GetValue(node, "Phase1", ref phase1);
            ObdeVio.ExtFun.GetValue(node, "Amp1", ref amp1);
            ObdeVio.ExtFun.GetValue(node, "ChangeRate1", ref changeRate1);
            ObdeVio.ExtFun.GetValue(node, "CanSpeed2", ref canSpeed2);
            ObdeVio.ExtFun.GetValue(node, "Phase2", ref phase2);
            ObdeVio.ExtFun.GetValue(node, "Amp2", ref amp2);
            ObdeVio.ExtFun.GetValue(node, "ChangeRate2", ref changeRate2);

            // Values read straight into the fields raised no notification, so each is assigned
            // again through its property. This also truncates the speeds, so a stored 1200.6
            // becomes 1200.
            IsRealTimeData = false;
            CanSpeed1 = canSpeed1;
            Phase1 = phase1;
            Amp1 = amp1;
            CanSpeed2 = canSpeed2;
            ChangeRate1 = changeRate1;
            Phase2 = phase2;
            Amp2 = amp2;
            ChangeRate2 = changeRate2;

            LoadLayOut(node, m_Surface1Results, 1);
            LoadLayOut(node, m_Surface2Results, 2);
        }

        private void LoadLayOut(XmlNode node, ObservableCollection<WpfResult> lst, int surfaceIndex)
        {
            // The list is cleared before the lookup, so a node without a matching Results element
            // leaves this surface with no results rather than stale ones.
            lst.Clear();
            // The element name is "Results" plus the index, so surfaceIndex 2 looks up "Results2".
            // This is the same name SaveResult writes.
            XmlNode results = node.SelectSingleNode("Results" + surfaceIndex.ToString());
            if (results == null)
            {
                return;
            }

            XmlNodeList layoutNodes = results.SelectNodes("WpfResult");
            foreach (XmlNode layoutNode in layoutNodes)
            {
                lst.Add(WpfResult.LoadLayOut(layoutNode));
            }
        }

        /// <summary>
        /// Only the eight readings and the two result lists are written. The mode flag, units,
        /// messages and bitmaps are not written.
        /// </summary>
        public void Save(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, "CanSpeed1", canSpeed1);
            ObdeVio.ExtFun.AddChild(node, "Phase1", phase1);
            ObdeVio.ExtFun.AddChild(node, "Amp1", amp1);
            ObdeVio.ExtFun.AddChild(node, "ChangeRate1", changeRate1);
            ObdeVio.ExtFun.AddChild(node, "CanSpeed2", canSpeed2);
            ObdeVio.ExtFun.AddChild(node, "Phase2", phase2);
            ObdeVio.ExtFun.AddChild(node, "Amp2", amp2);
            ObdeVio.ExtFun.AddChild(node, "ChangeRate2", changeRate2);
            SaveResult(node, m_Surface1Results, 1);
            SaveResult(node, m_Surface2Results, 2);
        }

        private void SaveResult(XmlNode node, ObservableCollection<WpfResult> lst, int surfaceIndex)
        {
            // An empty list writes no element at all. LoadLayOut treats a missing element as an
            // empty list, so saving and loading give the same result either way.
            if (lst.Count == 0)
            {
                return;
            }
            // New elements come from node.OwnerDocument, because an XmlElement can only be
            // appended to a node in the document that created it.
            XmlElement xresults = node.OwnerDocument.CreateElement("Results" + surfaceIndex.ToString());
            foreach (WpfResult layout in lst)
            {
                XmlElement xlayout = node.OwnerDocument.CreateElement("WpfResult");
                layout.SaveLayOut(xlayout);
                xresults.AppendChild(xlayout);
            }
            node.AppendChild(xresults);
        }

        /// <summary>
        /// Assigns through the properties so bound views see the zeroed values.
        /// </summary>
        public void Reset()
        {
            CanSpeed1 = 0;
            Phase1 = 0;
            Amp1 = 0;
            ChangeRate1 = 0;
            Phase2 = 0;
            Amp2 = 0;
            ChangeRate2 = 0;
            IsRealTimeData = true;
            m_Surface1Results.Clear();
            m_Surface2Results.Clear();
        }

        #endregion

       /// <summary>
       /// The collections must exist before Load, Save or Reset is called, since those methods use
       /// them without null checks.
       /// </summary>
       public BalanceEntity()
        {
            isRealTimeData = true;
            m_Surface1Results = new ObservableCollection<WpfResult>();
            m_Surface2Results = new ObservableCollection<WpfResult>();
        }
    }
}
