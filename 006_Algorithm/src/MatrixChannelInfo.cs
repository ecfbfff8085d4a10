/*
 * Describes one measurement channel of the matrix: its chart Index, its bound input signal, test
 * number, description and X/Y coordinates. Most setters raise a change notification only when the
 * value actually changes. Setting InputSignal copies the signal's name, serial number and type
 * into the channel, so they can be saved as plain text. Save writes the text fields to XML; Load
 * reads them back and then tries to rebind the signal by its saved type and serial.
 */
using System;
using System.Xml;
using ObdeVio;

namespace Algorithm
{
    /// <summary>
    /// 一个矩阵通道的信息
    /// </summary>
    public class MatrixChannelInfo : NotifyPropertyChanged
    {
        #region 字段属性

        /// <summary>
        /// Chart key and ordering number. It raises no change notification and is not part of this
        /// class's Save or Load.
        /// </summary>
        public int Index{set;get;}

        Signal inputSignal;
        public Signal InputSignal
        {
            get
            {
                return inputSignal;
            }
            set
            {
                // An equal reference returns early, so reassigning the same signal raises nothing.
                if (value != inputSignal)
                {
                    inputSignal = value;
                    // The name and serial notifications fire before the one for InputSignal, so a
                    // listener reacting to InputSignal already sees them updated.
                    if (inputSignal != null)
                    {
                        ChannelName = inputSignal.GetName();
                        ChannaleSerial = inputSignal.GetSerialNumber();
                        SignalType = inputSignal.GetSignalType();
                    }
                    else
                    {
                        // Clearing the signal blanks the name and serial, replacing the bracketed
                        // placeholder the name starts with.
                        ChannelName = string.Empty;
                        ChannaleSerial = string.Empty;
                        SignalType = 0;
                    }
                    OnPropertyChanged("InputSignal");
                }
            }
        }

        string channelName = string.Format("<{0}>", MultiLanguage.GetText((int)RUNSTRINGINDEX.T_NONE));
        /// <summary>
        /// 通道名称
        /// </summary>
        public string ChannelName
        {
            get
            {
                return channelName;
            }
            set
            {
                if (value != channelName)
                {
                    channelName = value;
                    OnPropertyChanged("ChannelName");
                }
            }
        }

        string channelSerial;
        public string ChannaleSerial
        {
            get
            {
                return channelSerial;
            }
            set
            {
                if (value != channelSerial)
                {
                    channelSerial = value;
                    OnPropertyChanged("ChannaleSerial");
                }
            }
        }

        /// <summary>
        /// Set only from the signal or from Load. As an auto-property it raises no notification.
        /// </summary>
        public int SignalType
        {
            get;
            set;
        }

        string testNumber;
        public string TestNumber
        {
            get
            {
                return testNumber;
            }
            set
            {
                if (value != testNumber)
                {
                    testNumber = value;
                    OnPropertyChanged("TestNumber");
                }
            }
        }

        string testDescription=MultiLanguage.GetText((int)RUNSTRINGINDEX.T_SELECT_POINT_TEST_POINT_NAME_DEFAULT);
        public string TestDescription
        {
            get
            {
                return testDescription;
            }
            set
            {
                if (value != testDescription)
                {
                    testDescription = value;
                    OnPropertyChanged("TestDescription");
                }
            }
        }

        double xCoordValue;
        public double XCoordValue
        {
            get
            {
                return xCoordValue;
            }
            set
            {
                if (value != xCoordValue)
                {
                    xCoordValue = value;
                    OnPropertyChanged("XCoordValue");
                }
            }
        }

        double yCoordValue;
        public double YCoordValue
        {
            get
            {
                return yCoordValue;
            }
            set
            {
                if (value != yCoordValue)
                {
                    yCoordValue = value;
                    OnPropertyChanged("YCoordValue");
                }
            }
        }

        /// <summary>
        /// Algorithm that the owning matrix wires this channel's notifications to. It is a public
        /// field with no notification, so any rewiring is up to the caller.
        /// </summary>
        public SoundMatrixAlgorithm Algorithm;
        #endregion

        #region 保存参数
        //一个通道信息的节点名称
        string ChannelNameStr = "ChannelName";
        string ChannaleSerialStr = "ChannaleSerial";
        string TestNumberStr = "TestNumber";
        string TestDescriptionStr = "TestDescription";
        string XCoordValueStr = "XCoordValue";
        string YCoordValueStr = "YCoordValue";
        /// <summary>
        /// Element names for Save and Load. SignalTypeStr holds the text "SignalTypeStr", so that
        /// is the element name actually written.
        /// </summary>
        string SignalTypeStr = "SignalTypeStr";
        #endregion

        #region Method

        public void Save(XmlElement node)
        {
            // The name is written from its field. Neither Index nor the signal object is written;
            // the signal is found again from its type and serial on load.
            ExtFun.AddChild(node, ChannelNameStr, channelName);
            ExtFun.AddChild(node, ChannaleSerialStr, ChannaleSerial);
            ExtFun.AddChild(node, SignalTypeStr, SignalType);
            ExtFun.AddChild(node, TestNumberStr, TestNumber);
            ExtFun.AddChild(node, TestDescriptionStr, TestDescription);
            ExtFun.AddChild(node, XCoordValueStr, XCoordValue);
            ExtFun.AddChild(node, YCoordValueStr, YCoordValue);
        }

        public void Load(XmlNode node)
        {
            ChannelName = ExtFun.GetValue(node, ChannelNameStr);
            ChannaleSerial = ExtFun.GetValue(node, ChannaleSerialStr);
            SignalType = ExtFun.GetValue(node, SignalTypeStr).ToInt();
            TestNumber = ExtFun.GetValue(node, TestNumberStr);
            TestDescription = ExtFun.GetValue(node, TestDescriptionStr);
            XCoordValue = ExtFun.GetValue(node, XCoordValueStr).ToDouble();
            YCoordValue = ExtFun.GetValue(node, YCoordValueStr).ToDouble();
            // Rebinding happens only when a lookup is available; otherwise the channel keeps
            // whatever signal it already had.
            if (MartixProxy.lookupSignal != null)
            {
                // The lookup uses the serial just read from node, so a loaded channel binds to the
                // signal with the same type and serial if one exists.
                Signal found = MartixProxy.lookupSignal.FindSignal(SignalType, channelSerial);
                if (found != null)
                {
                    // Going through the setter also overwrites the loaded name, serial and type
                    // with the found signal's values.
                    InputSignal = found;
                }
                else if (inputSignal != null)
                {
                    // When nothing matches, the field is cleared directly rather than through the
                    // setter. The loaded name, serial and type are kept for display and a later
                    // save, while the InputSignal notification still fires.
                    inputSignal = null;
                    OnPropertyChanged("InputSignal");
                }
            }
        }
        #endregion
    }
}
