/*
 * Wraps a ModalSingleShape for binding: each property reads from the wrapped object and writes
 * back into it, and raises a change notification only when the value differs. The mode number is
 * shown one-based over a zero-based stored value, and the damping ratio is also offered as a
 * percentage.
 */
using System;
using System.Collections.Generic;
using ObdeVio;
using PelviFen;

namespace MilaRix
{
    public class ModalSingleShapeModel : NotifyPropertyChanged
    {
        /// <summary>
        /// singleShape must not be null, but parent may be null.
        /// </summary>
        public ModalSingleShapeModel(ModalSingleShape singleShape, ModalShape parent)
        {
            if (null == singleShape)
            {
                throw new ArgumentNullException("singleShape can not be null!");
            }

            m_SingleShape = singleShape;
            m_Shape = parent;
        }

        public int Model
        {
            get
            {
                // A stored 0 is shown as 1; setting 3 stores 2.
                return m_SingleShape.Model + 1;
            }
            set
            {
                if (m_SingleShape.Model != value - 1)
                {
                    m_SingleShape.Model = value - 1;

                    base.OnPropertyChanged("Model");
                }
            }
        }

        public double Frequency
        {
            get
            {
                return m_SingleShape.Frequency;
            }
            set
            {
                if (m_SingleShape.Frequency != value)
                {
                    m_SingleShape.Frequency = value;

                    base.OnPropertyChanged("Frequency");
                }
            }
        }

        public double DampingRatio
        {
            get
            {
                return m_SingleShape.DampingRatio;
            }
            set
            {
                if (m_SingleShape.DampingRatio != value)
                {
                    m_SingleShape.DampingRatio = value;

                    base.OnPropertyChanged("DampingRatio");
                    // DampingRatioPercent is derived from this value, so its notification is
                    // raised too; 0.05 reads as 5.
                    base.OnPropertyChanged("DampingRatioPercent");
                }
            }
        }

        public double DampingRatioPercent
        {
            get
            {
                return DampingRatio * 100;
            }
        }

        public List<ModalMeaShape> MeaShapes
        {
            get
            {
                // Returns the wrapped shape's own list, so changes made through it reach the shape
                // without any notification.
                return m_SingleShape.MeaShapes;
            }
        }

        public ModalShape Shape
        {
            get
            {
                return m_Shape;
            }
            // No change notification is raised here.
            set
            {
                m_Shape = value;
            }
        }

        public ModalSingleShape SingleShape
        {
            get
            {
                return m_SingleShape;
            }
        }

        private ModalSingleShape m_SingleShape;

        private ModalShape m_Shape;
    }
}
