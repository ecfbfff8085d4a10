/*
 * Holds one measurement range of a calibration template: a scope of type T, its standard values of
 * type K, frequency and amplitude pairs for sensor items, and a revision flag with its own list of
 * standards. Every list starts empty, and each setter replaces its list outright.
 */
namespace DORVAREN.Demarcate
{
    using System.Collections.Generic;

    /// <summary>
    /// Each instance becomes one Bound and one SensorBound element when DecmarcateTemplateHelper
    /// saves it.
    /// </summary>
    public class MeasureRange<T, K>
    {
        private T m_Scope = default(T);
        private List<K> m_Standards = new List<K>();
        private List<CalibParam> m_SensorStandards = new List<CalibParam>();
        /// <summary>
        /// IsRevisoryEnabled and RevisoryStandards are neither written nor read by
        /// DecmarcateTemplateHelper.
        /// </summary>
        private bool m_IsRevisoryEnabled;
        private List<K> m_revisorStandards = new List<K>();

        public T Scope
        {
            get
            {
                return this.m_Scope;
            }
            set
            {
                this.m_Scope = value;
            }
        }

        public bool IsRevisoryEnabled
        {
            get
            {
                return this.m_IsRevisoryEnabled;
            }
            set
            {
                this.m_IsRevisoryEnabled = value;
            }
        }

        public List<K> RevisoryStandards
        {
            get
            {
                return this.m_revisorStandards;
            }
            set
            {
                this.m_revisorStandards = value;
            }
        }

        public List<K> Standards
        {
            get
            {
                return this.m_Standards;
            }
            set
            {
                this.m_Standards = value;
            }
        }

        public List<CalibParam> SensorStandards
        {
            get
            {
                return this.m_SensorStandards;
            }
            set
            {
                this.m_SensorStandards = value;
            }
        }        
    }
}
