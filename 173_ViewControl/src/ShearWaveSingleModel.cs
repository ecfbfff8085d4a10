/*
 * Holds the settings and source signals of the single shear-wave view, saves the settings for each
 * run, and refreshes the signals when the data source changes. In analysis mode the signals come
 * from the project's active run, and an active-run change triggers a refresh. Otherwise they come
 * from m_OnlineSignalQuery, and a hardware link change triggers it. Callers set m_IsAnalysis and
 * m_Project or m_MainController before Init, which fills the signals and subscribes the matching
 * handler. Dispose must run with the same m_IsAnalysis to unsubscribe that handler. SetDepth and
 * SetDistance raise DepthAndLchanged; other fields are written directly.
 */
namespace ViewControl
{
    using Algorithm;
    using Common;
    using ObdeVio;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Xml;

    public class ShearWaveSingleModel : NotifyPropertyChanged
    {
        public Algorithm.IProject m_Project;
        public Common.IMainController m_MainController;
        private const int SourceSignalCount = 4;
        public Algorithm.ILookupSignal m_OnlineSignalQuery;
        public Algorithm.Signal m_TrigSignal;
        /// <summary>
        /// Indexed by channel ID 0 to 3 once SetSourceSignal has found signals. A slot is null when
        /// no signal has that channel.
        /// </summary>
        public List<Algorithm.Signal> m_lstSourceSignal;
        public int m_nTrigValue;
        public float m_fltDelayTime;
        public float m_fltSampleTime;
        public int m_nDepth;
        public float m_fltDistance;
        public float m_fltCalValue;
        /// <summary>
        /// Zero until ResetSampleFreq or LoadLayOut sets it, and while it is zero
        /// GetAnalysisBlockSize returns 0.
        /// </summary>
        public float m_fltSampleFreq;
        public bool m_IsAnalysis;
        private const string ExtraSaveFileName = "shearWaveSingle.xml";
        public const string XML_SHEARWAVESINGLEMODEL = "ShearWaveSingleModel";
        private const string XML_TrigValue = "TrigValue";
        private const string XML_DelayTime = "DelayTime";
        private const string XML_SampleTime = "SampleTime";
        private const string XML_Depth = "Depth";
        private const string XML_Distance = "Distance";
        private const string XML_CalValue = "CalValue";
        private const string XML_TrigPos = "TrigPos";
        private const string XML_StartPos1 = "StartPos1";
        private const string XML_StartPos2 = "StartPos2";
        private const string XML_Ds1 = "Ds1";
        private const string XML_Ds2 = "Ds2";
        private const string XML_SampleFreq = "SampleFreq";
        /// <summary>
        /// Saved and restored with the other settings, but not otherwise read in this class.
        /// </summary>
        public long m_TrigPos;
        public int m_nStartPos1;
        public int m_nStartPos2;
        public int m_nDs1;
        public int m_nDs2;

        /// <summary>
        /// Raised by SetDepth and SetDistance after the field has changed.
        /// </summary>
        public event Action DepthAndLchanged;

        public ShearWaveSingleModel()
        {
            // Defaults that stay in place until LoadLayOut or the view overwrites them.
            this.m_nTrigValue = 5;
            this.m_fltDelayTime = 0.1f;
            this.m_fltSampleTime = 0.6f;
            this.m_nDepth = 50;
            this.m_fltDistance = 1f;
            this.m_fltCalValue = 0.2f;
            this.m_lstSourceSignal = new List<Algorithm.Signal>();
        }

        public void Dispose()
        {
            // Removes the handler that Init added. If m_IsAnalysis changed in between, the other
            // event is targeted and the subscribed handler stays attached.
            if (this.m_IsAnalysis)
            {
                this.m_Project.ActiveRunChanged -= new EventHandler<EventActiveRunArgs>(this.m_Project_ActiveRunChanged);
            }
            if (!this.m_IsAnalysis)
            {
                this.m_MainController.GetHardWareCtrl().MacLinkChanged -= new EventHandler<EventArgs>(this.StaticGlobal_MacLinkChanged);
            }
            this.m_lstSourceSignal.Clear();
        }

        private List<Algorithm.Signal> GetAllSignal()
        {
            Algorithm.ILookupSignal onlineSignalQuery = null;
            // Analysis mode searches the active run, which may be null; online mode uses the query
            // supplied by the caller.
            if (this.m_IsAnalysis)
            {
                Algorithm.IRun activeIRun = this.m_Project.GetActiveIRun();
                onlineSignalQuery = activeIRun;
            }
            else
            {
                onlineSignalQuery = this.m_OnlineSignalQuery;
            }
            List<Algorithm.Signal> result = new List<Algorithm.Signal>();
            // With no source this returns an empty list, which SetSourceSignal treats as nothing
            // found.
            if (onlineSignalQuery == null)
            {
                return result;
            }
            // Only signals of type 1 are requested.
            List<int> l_nSignalType = new List<int>
            {
                1
            };
            onlineSignalQuery.FindSignal(l_nSignalType, ref result, true, false);
            return result;
        }

        public int GetAnalysisBlockSize()
        {
            // Number of samples in one analysis block, truncated by the cast. For example, a
            // sample frequency of 1000 with the default 0.6 gives 600, and 1001 gives 600.6, which
            // truncates to 600.
            return (int)(this.m_fltSampleFreq * this.m_fltSampleTime);
        }

        public void Init()
        {
            // The signals are filled before subscribing, so the first fill does not wait for an
            // event.
            this.SetSourceSignal();
            if (this.m_IsAnalysis)
            {
                this.m_Project.ActiveRunChanged += new EventHandler<EventActiveRunArgs>(this.m_Project_ActiveRunChanged);
            }
            if (!this.m_IsAnalysis)
            {
                this.m_MainController.GetHardWareCtrl().MacLinkChanged += new EventHandler<EventArgs>(this.StaticGlobal_MacLinkChanged);
            }
        }

        public void LoadLayOut(XmlNode node)
        {
            // Reads the same twelve keys that SaveLayOut writes, so a saved node restores every
            // field. Loading writes the fields directly and raises no DepthAndLchanged.
            ObdeVio.ExtFun.GetValue(node, "TrigValue", ref this.m_nTrigValue);
            ObdeVio.ExtFun.GetValue(node, "DelayTime", ref this.m_fltDelayTime);
            ObdeVio.ExtFun.GetValue(node, "SampleTime", ref this.m_fltSampleTime);
            ObdeVio.ExtFun.GetValue(node, "Depth", ref this.m_nDepth);
            ObdeVio.ExtFun.GetValue(node, "Distance", ref this.m_fltDistance);
            ObdeVio.ExtFun.GetValue(node, "CalValue", ref this.m_fltCalValue);
            ObdeVio.ExtFun.GetValue(node, "TrigPos", ref this.m_TrigPos);
            ObdeVio.ExtFun.GetValue(node, "StartPos1", ref this.m_nStartPos1);
            ObdeVio.ExtFun.GetValue(node, "StartPos2", ref this.m_nStartPos2);
            ObdeVio.ExtFun.GetValue(node, "Ds1", ref this.m_nDs1);
            ObdeVio.ExtFun.GetValue(node, "Ds2", ref this.m_nDs2);
            ObdeVio.ExtFun.GetValue(node, "SampleFreq", ref this.m_fltSampleFreq);
        }

        private void m_Project_ActiveRunChanged(object sender, EventArgs e)
        {
            // Switching runs refreshes the signals from the newly active run.
            this.SetSourceSignal();
        }

        /// <summary>
        /// Does nothing without a project, an active run or an existing file; the file's root is
        /// "JalneTec" and the settings sit in its "ShearWaveSingleModel" child, as SaveXml writes
        /// them.
        /// </summary>
        public void LoadXml()
        {
            if ((this.m_Project != null) && (this.m_Project.GetActiveIRun() != null))
            {
                XmlNode node;
                Algorithm.RunInfo activeRunInfo = this.m_Project.GetActiveRunInfo();
                string path = System.IO.Path.Combine(activeRunInfo.RunDir, "shearWaveSingle.xml");
                if (File.Exists(path))
                {
                    string item = "JalneTec";
                    XmlNode xmlNode = Utility.GetXmlNode(path, item);
                    if ((node = xmlNode.SelectSingleNode("ShearWaveSingleModel")) != null)
                    {
                        this.LoadLayOut(node);
                    }
                }
            }
        }

        public void ResetSampleFreq()
        {
            // Takes the sample rate of the channel-0 signal. An empty list or a missing channel-0
            // signal leaves the old value in place.
            if (this.m_lstSourceSignal.Count > 0 && this.m_lstSourceSignal[0] != null)
            {
                this.m_fltSampleFreq = this.m_lstSourceSignal[0].GetSampleFreq();
            }
        }

        public void SaveLayOut(XmlElement node)
        {
            ObdeVio.ExtFun.AddChild(node, "TrigValue", this.m_nTrigValue);
            ObdeVio.ExtFun.AddChild(node, "DelayTime", this.m_fltDelayTime);
            ObdeVio.ExtFun.AddChild(node, "SampleTime", this.m_fltSampleTime);
            ObdeVio.ExtFun.AddChild(node, "Depth", this.m_nDepth);
            ObdeVio.ExtFun.AddChild(node, "Distance", this.m_fltDistance);
            ObdeVio.ExtFun.AddChild(node, "CalValue", this.m_fltCalValue);
            ObdeVio.ExtFun.AddChild(node, "TrigPos", this.m_TrigPos);
            ObdeVio.ExtFun.AddChild(node, "StartPos1", this.m_nStartPos1);
            ObdeVio.ExtFun.AddChild(node, "StartPos2", this.m_nStartPos2);
            ObdeVio.ExtFun.AddChild(node, "Ds1", this.m_nDs1);
            ObdeVio.ExtFun.AddChild(node, "Ds2", this.m_nDs2);
            ObdeVio.ExtFun.AddChild(node, "SampleFreq", this.m_fltSampleFreq);
        }

        public void SaveXml()
        {
            if ((this.m_Project != null) && (this.m_Project.GetActiveIRun() != null))
            {
                Algorithm.RunInfo activeRunInfo = this.m_Project.GetActiveRunInfo();
                string path = Path.Combine(activeRunInfo.RunDir, "shearWaveSingle.xml");
                // Any existing file is deleted and written again whole, so elements from an
                // earlier save never remain.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                XmlDocument newXmlDoc = new XmlDocument();
                // The root element wraps a single settings element, which is the layout LoadXml
                // looks for.
                XmlElement element = newXmlDoc.CreateElement("JalneTec");
                XmlElement node = element.OwnerDocument.CreateElement("ShearWaveSingleModel");
                this.SaveLayOut(node);
                element.AppendChild(node);
                newXmlDoc.AppendChild(element);
                newXmlDoc.Save(path);
                newXmlDoc = null;
                element = null;
            }
        }

        public void SetDepth(int depth)
        {
            this.m_nDepth = depth;
            // The null check skips raising the event when no handler is attached.
            if (this.DepthAndLchanged != null)
            {
                this.DepthAndLchanged();
            }
        }

        public void SetDistance(float val)
        {
            this.m_fltDistance = val;
            if (this.DepthAndLchanged != null)
            {
                this.DepthAndLchanged();
            }
        }

        public void SetSourceSignal()
        {
            List<Algorithm.Signal> allSignal = this.GetAllSignal();
            // When nothing is found, the previous signals and trigger signal are kept.
            if (allSignal.Count != 0)
            {
                this.m_lstSourceSignal.Clear();
                for (int i = 0; i < 4; i++)
                {
                    // List.Find returns the first signal with channel ID i, or null. The list
                    // therefore holds exactly four slots in channel order, and among duplicate
                    // channel IDs only the first is kept.
                    this.m_lstSourceSignal.Add(allSignal.Find(F => F.GetChannelID() == i));
                }
                // The trigger signal is the channel-3 signal, the same object as slot 3, or null
                // when that channel is absent.
                this.m_TrigSignal = allSignal.Find(delegate (Algorithm.Signal F) {
                    return F.GetChannelID() == 3;
                });
            }
        }

        private void StaticGlobal_MacLinkChanged(object sender, EventArgs e)
        {
            // A change in the hardware link refreshes the signals from the online query.
            this.SetSourceSignal();
        }
    }
}
