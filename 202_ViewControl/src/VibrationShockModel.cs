/*
 * Holds the state of the vibration/shock chat: the current step with its IsFirst/IsLast flags, the
 * previous-step and next-step commands, the vibration and shock groups with their serial numbers,
 * and the indices of the selected signals. Property setters raise change notifications only when
 * the value changes. SaveLayOut writes the group serial numbers and a comma-terminated index list
 * to XML. LoadLayOut reads them back into the serial-number fields, not into the Group objects.
 * ChannelCheckedItem and WpfSignal are the row and signal wrappers used by the result view's
 * channel list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Algorithm;
using System.Windows.Input;
using System.Xml.Serialization;
using System.ComponentModel;

namespace ViewControl
{
    /// <summary>
    /// model是使用MVVM架构专门为一个聊天所建立的数据结构，ViewModel可依靠model进行数据传入传出
    /// </summary>
    public class VibrationShockModel : ObdeVio.NotifyPropertyChanged
    {
        /// <summary>
        /// Element names shared by SaveLayOut and LoadLayOut; a saved layout loads only while both
        /// methods use the same names.
        /// </summary>
        private const string XML_VibrationSerialNumber = "VibrationSerialNumber";
        private const string XML_ShokcSerialNumber = "ShockSerialNumber";
        private const string XML_SelSignalName = "SelSignalName";

        /// <summary>
        /// The step list is filled before the commands are created, because both commands index
        /// into it and need at least two enum values.
        /// </summary>
        public VibrationShockModel()
        {
            InitialLoadingSteps();
            previewStepCmd = new FenbeVel.RelayCmd(() =>
            {
                VibrationShockSteps.IndexOf(VibrationShockStep);
                // Previous always jumps to the first enum value and Next to the second, whatever
                // the current step; the setter ignores a jump to the step that is already current.
                VibrationShockStep = VibrationShockSteps[0];
            });

            nextStepCmd = new FenbeVel.RelayCmd(() =>
            {
                VibrationShockSteps.IndexOf(VibrationShockStep);
                VibrationShockStep = VibrationShockSteps[1];
            });
        }

        private void InitialLoadingSteps()
        {
            // Enum.GetValues returns the values sorted by value, so positions 0 and 1 hold the two
            // lowest-valued steps.
            var vibrationShockStep = Enum.GetValues(typeof(VibrationShockStep));
            foreach (var step in vibrationShockStep)
            {
                VibrationShockSteps.Add((VibrationShockStep)step);
            }
        }
        /// <summary>
        /// Starts at the enum's zero value without running the setter, so the initial IsFirst=true
        /// and IsLast=false come from the field initialisers, not from this value.
        /// </summary>
        private VibrationShockStep rigitidyCurvesStep;
        public VibrationShockStep VibrationShockStep
        {
            get { return rigitidyCurvesStep; }
            set
            {
                // Assigning the current value does nothing, so no flags change and no notification
                // is raised.
                if (rigitidyCurvesStep != value)
                {
                    rigitidyCurvesStep = value;
                    // Only ParamSetup counts as the first page. Any other value is the
                    // last page, so after a change IsFirst and IsLast are always opposite.
                    if (value == VibrationShockStep.ParamSetup)
                    {
                        IsFirst = true;
                        IsLast = false;
                    }
                    else
                    {
                        IsLast = true;
                        IsFirst = false;
                    }

                    OnPropertyChanged("VibrationShockStep");
                }

            }
        }

        /// <summary>
        /// Starts true while isLast starts false; [XmlIgnore] keeps these derived flags out of
        /// XmlSerializer output.
        /// </summary>
        private bool isFirst = true;
        [XmlIgnore]
        public bool IsFirst
        {
            get
            {
                return isFirst;
            }
            set
            {
                if (isFirst != value)
                {
                    isFirst = value;
                    OnPropertyChanged("IsFirst");
                }
            }
        }

        private bool isLast;
        [XmlIgnore]
        public bool IsLast
        {
            get
            {
                return isLast;
            }
            set
            {
                if (isLast != value)
                {
                    isLast = value;
                    OnPropertyChanged("IsLast");
                }
            }
        }

        private ICommand previewStepCmd;
        /// <summary>
        /// Selects what SaveLayOut writes: each group's own serial number in analysis mode, or its
        /// associated group's serial number otherwise; the result view also uses it to choose
        /// between the active run and the online analysis.
        /// </summary>
        public bool m_IsAnalysis = false;
        /// <summary>
        /// The serial numbers are filled by LoadLayOut and read by the result view to pick groups,
        /// while SaveLayOut reads the Group objects; the two are set independently.
        /// </summary>
        public string m_VibrationGroupSerialNumber;
        public Algorithm.Group m_VibrationGroup;
        public string m_ShockGroupSerialNumber;
        public Algorithm.Group m_ShockGroup; 
        /// <summary>
        /// Holds every enum value in order; the step commands index it directly.
        /// </summary>
        private List<VibrationShockStep> VibrationShockSteps = new List<VibrationShockStep>();
        /// <summary>
        /// Indices (WpfSignal.Index) of the selected signals, as written to the layout; the result
        /// view updates it alongside its own selection list.
        /// </summary>
        public List<int> m_lstSelSignal = new List<int>();
        [XmlIgnore]
        public ICommand PreviewStepCommand
        {
            get
            {
                return previewStepCmd;
            }
            set
            {
                if (previewStepCmd != value)
                {
                    previewStepCmd = value;
                    OnPropertyChanged("PreviewStepCommand");
                }
            }
        }

        private ICommand nextStepCmd;
        [XmlIgnore]
        public ICommand NextStepCommand
        {
            get
            {
                return nextStepCmd;
            }
            set
            {
                if (nextStepCmd != value)
                {
                    nextStepCmd = value;
                    OnPropertyChanged("NextStepCommand");
                }
            }
        }

        /// <summary>
        /// A missing group writes no element, so a later load keeps the previous serial number for
        /// it; the selection element is always written, even when empty.
        /// </summary>
        public void SaveLayOut(XmlElement element)
        {
            if (m_IsAnalysis)
            {
                if (m_VibrationGroup != null)
                {
                    ObdeVio.ExtFun.AddChild(element, XML_VibrationSerialNumber, m_VibrationGroup.SerialNumber);
                }
                if (m_ShockGroup != null)
                {
                    ObdeVio.ExtFun.AddChild(element, XML_ShokcSerialNumber, m_ShockGroup.SerialNumber);
                }
            }
            else
            {
                if (m_VibrationGroup != null&& m_VibrationGroup.m_AssociateGroup!=null)
                {
                    ObdeVio.ExtFun.AddChild(element, XML_VibrationSerialNumber, m_VibrationGroup.m_AssociateGroup.SerialNumber);
                }
                if (m_ShockGroup != null && m_ShockGroup.m_AssociateGroup != null)
                {
                    ObdeVio.ExtFun.AddChild(element, XML_ShokcSerialNumber, m_ShockGroup.m_AssociateGroup.SerialNumber);
                }
            }
            // Each index is followed by a comma, e.g. [2, 5] becomes "2,5," and an empty list
            // becomes an empty string.
            string selecttedname = "";
            foreach (int id in m_lstSelSignal)
            {
                selecttedname = selecttedname+ id +",";
            }
            ObdeVio.ExtFun.AddChild(element, XML_SelSignalName, selecttedname);
        }

        public void LoadLayOut(XmlNode node)
        {
            XmlNode node_VibrationSerialNumber = node.SelectSingleNode(XML_VibrationSerialNumber);
            if (node_VibrationSerialNumber != null)
            {
                m_VibrationGroupSerialNumber = node_VibrationSerialNumber.InnerXml;
            }
            XmlNode node_ShockSerialNumber = node.SelectSingleNode(XML_ShokcSerialNumber);
            if (node_ShockSerialNumber != null)
            {
                m_ShockGroupSerialNumber = node_ShockSerialNumber.InnerXml;
            }
            // The selection is cleared even when the element is missing, so a layout without it
            // loads with nothing selected.
            m_lstSelSignal.Clear();
            XmlNode node_SelSignalName = node.SelectSingleNode(XML_SelSignalName);
            if (node_SelSignalName != null)
            {
                string selecttedname = node_SelSignalName.InnerText;
                if (!string.IsNullOrEmpty(selecttedname))
                {
                    string[] arr = selecttedname.Split(',');
                    for (int i = 0; i < arr.Length; i++)
                    {
                        // Empty pieces, such as the one after the trailing comma, are skipped;
                        // "2,5," gives [2, 5].
                        if (!string.IsNullOrEmpty(arr[i]))
                        {
                            m_lstSelSignal.Add(ObdeVio.ExtFun.ToInt(arr[i]));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clears the selection and the step list; the step commands index the step list, so they
        /// must not run after this call.
        /// </summary>
        public void Dispose()
        {
            m_lstSelSignal.Clear();
            VibrationShockSteps.Clear();
        }


    }

    /// <summary>
    /// One row of the channel list. IsSelect raises PropertyChanged on every set, even when the
    /// value is unchanged, so a binding updates whenever code writes it.
    /// </summary>
    public class ChannelCheckedItem : INotifyPropertyChanged
    {
        private bool m_isSelected;
        public bool IsSelect
        {
            get { return m_isSelected; }
            set { m_isSelected = value; OnPropertyChanged("IsSelect"); }
        }
        public string Name { get; set; }
        /// <summary>
        /// Id -1 marks the select-all row, which has no WpfSignal; signal rows use their signal's
        /// Index.
        /// </summary>
        public int Id { get; set; }
        public WpfSignal WpfSignal { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// Pairs a signal with its 1-based position in the result view's enumeration of group outputs.
    /// </summary>
    public class WpfSignal
    {
        public int Index { get; set; }
        public Algorithm.Signal Signal { get; set; }
        public WpfSignal(Algorithm.Signal signal, int index)
        {
            Signal = signal;
            Index = index;
        }
        /// <summary>
        /// Equality is by Signal reference only, and Index is not compared; newSignal must not be
        /// null.
        /// </summary>
        public bool Equal(WpfSignal newSignal)
        {
            bool result = false;
            if (newSignal.Signal == this.Signal)
            {
                result = true;
            }
            return result;
        }
    }
}
