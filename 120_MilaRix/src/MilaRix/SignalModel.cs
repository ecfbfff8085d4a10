/*
 * Wraps one Algorithm.Signal as a row object for the measurement grid, exposing its identifiers,
 * node numbers, directions, coordinates and type as read-write properties. Each getter reads the
 * signal on every access and each setter writes straight back, so the row holds no copies apart
 * from the signal reference and the VirLine and VirValue values. Reference-node values come from
 * named parameters through GetParamValue, while the output direction and coordinate live on the
 * signal's modal parameter object.
 */
using System;
using System.Windows.Media.Media3D;
using System.Numerics;
using Display;
using Algorithm;

namespace MilaRix
{
    public class SignalModel : ObdeVio.NotifyPropertyChanged
    {
        /// <summary>
        /// Set once in the constructor; getters dereference it without a null check, while most
        /// setters skip the write when it is null.
        /// </summary>
        private Algorithm.Signal m_Signal;

        public SignalModel(Algorithm.Signal s)
        {
            this.m_Signal = s;
        }

        public Algorithm.Signal Signal
        {
            get { return m_Signal; }
        }

        public string SerialNumber
        {
            get { return m_Signal.GetSerialNumber(); }
            set
            {
                if (m_Signal != null) m_Signal.SetSerialNumber(value);
            }
        }

        public int BatchNumber
        {
            get { return m_Signal.GetMeasureNo(); }
            set
            {
                if (m_Signal != null) m_Signal.SetMeasureNo(value);
            }
        }

        public int ChannelID
        {
            get { return m_Signal.GetMacChnID(); }
            set
            {
                // Only the fourth argument changes; group, channel, machine and cell IDs are read
                // back from the signal so they are kept.
                if (m_Signal != null) m_Signal.SetMacAndChnID(m_Signal.GetChannelGroupID(), m_Signal.GetChannelID(), m_Signal.GetMachineID(), value, m_Signal.GetMacCellID());
            }
        }

        public int MacID
        {
            get { return m_Signal.GetMachineID(); }
            set
            {
                // Replaces the machine ID in the third position and passes the current ChannelID
                // as the fourth, so the machine-channel ID is preserved.
                if (m_Signal != null) m_Signal.SetMacAndChnID(m_Signal.GetChannelGroupID(), m_Signal.GetChannelID(), value, ChannelID, m_Signal.GetMacCellID());
            }
        }

        public int AnalysisBlockSize
        {
            get { return m_Signal.GetAnalysisBlockSize(); }
            set
            {
                if (m_Signal != null) m_Signal.SetAnalysisBlockSize(value);
            }
        }

        public int InputMeasureNumber
        {
            get
            {
                object valueObject;
                // Read from the named parameter RefMeasureNodeID; Convert.ToInt32 turns a null
                // value into 0, as do the other parameter-backed getters.
                m_Signal.GetParamValue("RefMeasureNodeID", null, out valueObject);
                return Convert.ToInt32(valueObject);
            }
            set
            {
                if (m_Signal != null) m_Signal.SetParamValue("RefMeasureNodeID", value);
            }
        }

        public int MeasureNumber
        {
            get { return m_Signal.GetMeaNodeID(); }
            set
            {
                if (m_Signal != null) m_Signal.SetMeaNodeID(value);
            }
        }

        /// <summary>
        /// Reads and writes the same node ID as MeasureNumber; the setter writes only when the
        /// value differs.
        /// </summary>
        public int OutputMeasureNumber
        {
            get { return m_Signal.GetMeaNodeID(); }
            set
            {
                if (m_Signal != null && m_Signal.GetMeaNodeID() != value) m_Signal.SetMeaNodeID(value);
            }
        }

        public int InputDirection
        {
            get
            {
                object valueObject;
                m_Signal.GetParamValue("RefNodeDirection", null, out valueObject);
                return Convert.ToInt32(valueObject);
            }
            set
            {
                if (m_Signal != null) m_Signal.SetParamValue("RefNodeDirection", value);
            }
        }

        public string InputDirectionStr
        {
            get
            {
                // Formats with the reference coordinate and direction; DirectionStr and
                // OutputDirectionStr do the same with the signal's own values and the modal
                // values.
                return PelviFen.CoordinateUtil.ConvertDirectionToString(this.InputCoordinate, this.InputDirection);
            }
        }
        public int Direction
        {
            get { return m_Signal.GetDirection(); }
            set
            {
                if (m_Signal != null) m_Signal.SetDirection(value);
            }
        }
        public string DirectionStr
        {
            get
            {
                return PelviFen.CoordinateUtil.ConvertDirectionToString(m_Signal.GetCoordinate(), Direction);
            }
        }

        public int OutputDirection
        {
            // Stored on the object returned by GetModalParam, separate from the signal's own
            // Direction.
            get { return m_Signal.GetModalParam().Direction; }
            set
            {
                if (m_Signal != null && this.OutputDirection != value) m_Signal.GetModalParam().Direction = value;
            }
        }

        public string OutputDirectionStr
        {
            get
            {
                return PelviFen.CoordinateUtil.ConvertDirectionToString(this.OutputCoordinate, this.OutputDirection);
            }
        }

        public bool IsReference
        {
            get { return m_Signal.IsModalRef(); }
            set
            {
                if (m_Signal != null) m_Signal.SetModalRef(value);
            }
        }

        public string FilePath
        {
            get { return m_Signal.GetFilePath(); }
        }

        public int Coordinate
        {
            get { return m_Signal.GetCoordinate(); }
            set
            {
                if (m_Signal != null) m_Signal.SetCoordinate(value);
            }
        }

        public int SignalType
        {
            get { return m_Signal.GetSignalType(); }
            set
            {
                if (m_Signal != null) m_Signal.SetSignalType(value);
            }
        }

        /// <summary>
        /// Read-only value of the ModalCoief parameter; Convert.ToSingle gives 0 for null.
        /// </summary>
        public float Coef
        {
            get
            {
                object valueObject;
                m_Signal.GetParamValue("ModalCoief", null, out valueObject);
                return Convert.ToSingle(valueObject);
            }
        }

        public int InputCoordinate
        {
            get
            {
                object valueObject;
                m_Signal.GetParamValue("RefNodeCoord", null, out valueObject);
                return Convert.ToInt32(valueObject);
            }
            set
            {
                // The getter runs first, and an unchanged value is not written back.
                if (this.InputCoordinate == value) return;
                m_Signal.SetParamValue("RefNodeCoord", value);
            }
        }

        public int OutputCoordinate
        {
            get { return m_Signal.GetModalParam().Coordinate; }
            set
            {
                if (this.OutputCoordinate == value) return;
                m_Signal.GetModalParam().Coordinate = value;
            }
        }

        /// <summary>
        /// Plain values held on the row, not stored in the signal.
        /// </summary>
        public dcomplex[] VirLine { get; set; }

        public double VirValue { get; set; }
    }
}
