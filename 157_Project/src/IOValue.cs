/*
 * Holds the state of one hardware IO point as plain get/set properties: its channel, a list of
 * signals, one IO signal, trigger data, and flag/value pairs with a timestamp. No member reads or
 * changes another, so callers alone decide when the flags are set and when the values they sit
 * beside are filled in.
 */
using Algorithm;
using Channel;
using System;
using System.Collections.Generic;
namespace Project
{
    public class IOValue
    {
        private HardChannel ioChannel;
        /// <summary>
        /// The setter stores the caller's list reference, not a copy, so later changes to that list
        /// show through this property.
        /// </summary>
        private List<Signal> allIOSignal;
        private IOBaseSignal io;
        private TrigPersisInfo trig;
        private bool isTrigOutputOne;
        /// <summary>
        /// The class never ties this flag to SignalValue or Time; callers keep them consistent.
        /// </summary>
        private bool isGetValue;
        private int signalValue;
        private DateTime time;
        /// <summary>
        /// As with IsGetValue, nothing here ties this flag to Value.
        /// </summary>
        private bool isSetValue;
        private int value;
        public HardChannel IOChannel
        {
            get
            {
                return ioChannel;
            }
            set
            {
                ioChannel = value;
            }
        }
        public List<Signal> AllIOSignal
        {
            get
            {
                return allIOSignal;
            }
            set
            {
                allIOSignal = value;
            }
        }
        public IOBaseSignal IO
        {
            get
            {
                return io;
            }
            set
            {
                io = value;
            }
        }
        public TrigPersisInfo Trig
        {
            get
            {
                return trig;
            }
            set
            {
                trig = value;
            }
        }
        public bool IsTrigOutputOne
        {
            get
            {
                return isTrigOutputOne;
            }
            set
            {
                isTrigOutputOne = value;
            }
        }
        public bool IsGetValue
        {
            get
            {
                return isGetValue;
            }
            set
            {
                isGetValue = value;
            }
        }
        public int SignalValue
        {
            get
            {
                return signalValue;
            }
            set
            {
                signalValue = value;
            }
        }
        public DateTime Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }
        public bool IsSetValue
        {
            get
            {
                return isSetValue;
            }
            set
            {
                isSetValue = value;
            }
        }
        public int Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // Without "this." the setter's implicit parameter "value" would shadow the field,
                // making this a self-assignment that leaves the field unchanged.
                this.value = value;
            }
        }
        public IOValue()
        {
            // Trig is the only member created here, so it starts non-null; the others hold
            // defaults (null, false, 0, DateTime.MinValue) until assigned.
            this.Trig = new TrigPersisInfo();
        }
    }
}
