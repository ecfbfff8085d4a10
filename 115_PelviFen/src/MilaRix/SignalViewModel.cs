/*
 * Wraps one Signal for data binding and exposes its measurement number, node, coordinate,
 * direction, reference flag, colour, data count and sample rate as read-only properties that call
 * the Signal's getters on every read. No property has a setter, so PropertyChanged is raised only
 * when outside code calls OnPropertyChanged. The two GetSerialData overloads read the signal's
 * full y data through ModalDataInfo and return either a slice of it or the whole array.
 */
using System;
using System.ComponentModel;
using Algorithm;
using PelviFen;

namespace MilaRix
{
    public class SignalViewModel : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
       
        /// <summary>
        /// Raises PropertyChanged with the given name when at least one handler is attached;
        /// otherwise does nothing.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion 

        private Signal m_signal;
        /// <summary>
        /// source is stored without a null check, and every property getter dereferences it.
        /// </summary>
        public SignalViewModel(Signal source)
        {
            m_signal = source;
        }

        public Signal SignalFromSys
        {
            get
            {
                return m_signal;
            }
        }

        /// <summary>
        /// 测量号
        /// </summary>
        public Int32 MeasureNo
        {
            get
            {
                return m_signal.GetMeasureNo();
            }
        }

        /// <summary>
        /// 测点号
        /// </summary>
        public Int32 MeaNodeID
        {
            get
            {
                return m_signal.GetMeaNodeID();
            }
        }

        /// <summary>
        /// 通道类型  
        /// </summary>
        public Int32 Coordinate
        {
            get
            {
                return m_signal.GetCoordinate();
            }
        }

        /// <summary>
        /// 通道方向
        /// </summary>
        public Int32 Direction
        {
            get
            {
                return m_signal.GetDirection();
            }
        }

        /// <summary>
        /// 方向文本
        /// </summary>
        public string DirectionTxt
        {
            get
            {
                // Built from the Coordinate and Direction values, so it follows the Signal's
                // current state on each read.
                return CoordinateUtil.ConvertDirectionToString(Coordinate, Direction);
            }
        }

        /// <summary>
        /// 模态参考
        /// </summary>
        public bool IsModalRef
        {
            get
            {
                return m_signal.IsModalRef();
            }
        }

        public Int32 Color
        {
            get
            {
                return m_signal.GetColor();
            }
        }

        public Int64 TotalDataCount
        {
            get
            {
                return m_signal.GetTotalDataCount();
            }
        }

        public Single Freq
        {
            get
            {
                return m_signal.GetSampleFreq();
            }
        }

        /// <summary>
        /// Example: offset 10 with length 100 needs at least 110 values and returns elements 10 to
        /// 109.
        /// </summary>
        public Single[] GetSerialData(Int64 length, Int64 offset = 0)
        {
            Single[] datay = null;
            Single[] datax = null;
            // Reads the whole signal on every call and returns a copy of length values starting at offset,
            // or null when fewer are available.
            ModalDataInfo.ReadSerialSignalAllData(m_signal, out datay, out datax, false);
            if (datay == null || datay.Length < offset + length)
            {
                return null;
            }
            Single[] data = new Single[length];
            Array.Copy(datay, offset, data, 0, length);
            return data;
        }

        /// <summary>
        /// A call with one argument resolves to this overload, because C# prefers the candidate
        /// that needs no default value filled in. It returns the array from ReadSerialSignalAllData
        /// itself, or null when no data was read.
        /// </summary>
        public Single[] GetSerialData(Int64 offset = 0)
        {
            Single[] datay = null;
            Single[] datax = null;
            ModalDataInfo.ReadSerialSignalAllData(m_signal, out datay, out datax, false);
            if (datay == null)
            {
                return null;
            }
            return datay;
        }
    }
}
