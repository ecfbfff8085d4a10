/*
 * Shows stake results in a project view panel and keeps the stake parameters, which hold either a
 * known wave speed or a known stake length. UpdateDataSource copies each StakeSignal's parameters
 * into the shared stakeParam field, retitles the panel and writes one row per signal keyed by
 * serial number. SaveParam writes the parameters as XML through ToString, LoadParam reads them
 * back and raises StakeParamChanged, and LoadParamByName returns single values by element name.
 */
using System;
using ProjectChat;
using System.Xml;
using ObdeVio;
using Algorithm;

namespace ProjectModel
{
    public class StakeControl : ProjectViewControl
    {
        public delegate void ParamChanged(StakeParam stakeParam);
        /// <summary>
        /// Raised at the end of LoadParam with the loaded parameters, if a handler is attached.
        /// </summary>
        public ParamChanged StakeParamChanged;

        /// <summary>
        /// UpdateDataSource replaces this with the signal's parameters, while SetParam and
        /// LoadParam overwrite its fields in place.
        /// </summary>
        private StakeParam stakeParam;
        public StakeControl()
            : base()
        {
            this.Title = ObdeVio.MultiLanguage.GetText(StakeDefine.GroupName);
            // Lets the base view call RemoveContent so a removed signal's row disappears.
            RemoveSiganl = RemoveContent;
        }

        #region projectviewcontrol接口--------
        public override void UpdateDataSource(object sender, DataChangedEventArgs e)
        {
            // A null event, a missing signal or a signal that is not a StakeSignal leaves the
            // display unchanged.
            if (e == null)
                return;
            if (e.datachangesignal == null)
                return;
            StakeSignal signal = e.datachangesignal as StakeSignal;
            if (signal == null)
                return;
            stakeParam = signal.GetStakeAttri().stakeParam;
            // The title shows the given input: with IsWaveSpeed true and WaveSpeedValue 3500, the
            // brackets hold the wave-speed text and 3500m/s; otherwise they hold the stake length
            // in m.
            Title = String.Format("{0}({1})", ObdeVio.MultiLanguage.GetText(StakeDefine.GroupName), (stakeParam.IsWaveSpeed ? (ObdeVio.MultiLanguage.GetText(StakeDefine.WareSpeed) + stakeParam.WaveSpeedValue.ToString()+"m/s" ): (ObdeVio.MultiLanguage.GetText(StakeDefine.StakeLength)+stakeParam.WaveLengthValue.ToString()+"m" )));
            // The row label names the opposite quantity, the one being calculated.
            string shortname = signal.GetName() + (stakeParam.IsWaveSpeed ? ObdeVio.MultiLanguage.GetText(StakeDefine.StakeLength) : ObdeVio.MultiLanguage.GetText(StakeDefine.WareSpeed));
          
            float result = signal.GetStakeAttri().CalResult;
            string resultstr = "--";
            // A result of -1 means not yet calculated and is shown as --.
            if (result != -1f)
                resultstr = result.ToString();
            // The unit follows the calculated quantity, so a result of 12.5 with IsWaveSpeed true
            // is shown as 12.5m.
            string unit = stakeParam.IsWaveSpeed ? "m" : "m/s";
            System.Drawing.Color color = System.Drawing.Color.FromArgb(signal.GetColor());
            UpdateDisplay(signal.GetSerialNumber(), shortname, resultstr + unit, color);
        }
        private void RemoveContent(Signal signal)
        {
            Remove(new string[] { signal.GetSerialNumber() });
               
        }
        public override void LoadParam(XmlNode node)
        {
            if (node == null)
                return;
            // The //StakeControl path searches the whole document, so it finds the element that
            // SaveParam nests inside StakeControl.dll.
            XmlNode selfnode = node.SelectSingleNode("//StakeControl");
            if (selfnode == null)
            {
                base.SaveParam(node);
                return;
            }
            foreach (XmlNode subnode in selfnode.ChildNodes)
            {
                string name = subnode.Name;
                switch (name)
                {
                    case StakeDefine.Xml_IsWaveSpeed:
                        stakeParam.IsWaveSpeed = subnode.InnerText.ToBool();
                        break;
                    case StakeDefine.Xml_WaveSpeedValue:
                        stakeParam.WaveSpeedValue = subnode.InnerText.ToFloat();
                        break;
                    case StakeDefine.Xml_WaveLengValue:
                        stakeParam.WaveLengthValue = subnode.InnerText.ToFloat();
                        break;
                    default:
                        base.LoadParam(subnode);
                        break;
                }
            }
            if (StakeParamChanged != null)
                StakeParamChanged(stakeParam);
        }
        public override object LoadParamByName(string paramName)
        {
            switch (paramName)
            {
                case StakeDefine.Xml_IsWaveSpeed:
                    return stakeParam.IsWaveSpeed;
                case StakeDefine.Xml_WaveSpeedValue:
                    return stakeParam.WaveSpeedValue;
                case StakeDefine.Xml_WaveLengValue:
                    return stakeParam.WaveLengthValue;
                default:
                    break;
            }
            // Names other than the three stake elements return null.
            return null;
        }
        public override void SaveParam(XmlNode node)
        {
            if (node == null)
                return;
            XmlElement stakedllnode = node.OwnerDocument.CreateElement("StakeControl.dll");
            // The element names come from ToString, so saving and loading use the same tags.
            stakedllnode.InnerXml = ToString();
            node.AppendChild(stakedllnode);
        }
        #endregion

        public void SetParam(StakeParam stakeParam)
        {
            this.stakeParam.IsWaveSpeed = stakeParam.IsWaveSpeed;
            this.stakeParam.WaveSpeedValue = stakeParam.WaveSpeedValue;
            this.stakeParam.WaveLengthValue = stakeParam.WaveLengthValue;
        }

        public override string ToString()
        {
            // Booleans are written as True or False, and floats use the current culture.
            return String.Format("<StakeControl><IsWaveSpeed>{0}</IsWaveSpeed><WaveSpeedValue>{1}</WaveSpeedValue><WaveLengValue>{2}</WaveLengValue></StakeControl>", stakeParam.IsWaveSpeed, stakeParam.WaveSpeedValue, stakeParam.WaveLengthValue);
        }

    }
}
