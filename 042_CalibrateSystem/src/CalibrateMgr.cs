/*
 * Holds one shared set of six data managers for the calibration program: sensor types, sensors,
 * standard sensors, channels, results and sensor selection. The first read of Instance runs the
 * constructor, which creates each manager and at once calls its LoadLayOut, so stored data is
 * loaded before any manager is handed out. SaveLayOut is the matching write path and persists the
 * same six managers in the same order.
 */
using System.Windows;

namespace CalibrateSystem
{
    public class CalibrateMgr
    {
        private static CalibrateMgr _Instance;
        public static CalibrateMgr Instance
        {
            get
            {
                // Created lazily, so nothing is loaded from storage until the first caller asks
                // for Instance.
                if (_Instance == null)
                {
                    _Instance = new CalibrateMgr();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// 传感器类型。
        /// </summary>
        private SensorTypeMgr m_SensorTypeMgr;
        public SensorTypeMgr SensorTypeMgr
        {
            get { return m_SensorTypeMgr; }
        }

        /// <summary>
        /// 传感器
        /// </summary>
        private SensorMgr m_SensorMgr;
        public SensorMgr SensorMgr
        {
            get { return m_SensorMgr; }
        }

        /// <summary>
        /// 标准传感器
        /// </summary>
        private StandardSensorMgr m_StandardSensorMgr;
        public StandardSensorMgr StandardSensorMgr
        {
            get { return m_StandardSensorMgr; }
        }

        /// <summary>
        /// 查询通道。
        /// </summary>
        private CalibrateChannelMgr m_CalibrateChannelMgr;
        /// <summary>
        /// Exposes the CalibrateChannelMgr under the property name SensorChannelMgr.
        /// </summary>
        public CalibrateChannelMgr SensorChannelMgr
        {
            get { return m_CalibrateChannelMgr; }
        }

        /// <summary>
        /// 校准结果。
        /// </summary>
        private CalibrateResultMgr m_CalibrateResultMgr;
        public CalibrateResultMgr CalibrateResultMgr
        {
            get { return m_CalibrateResultMgr; }
        }

        /// <summary>
        /// 传感器选择配置。
        /// </summary>
        private SensorSelectMgr m_SensorSelectMgr;
        public SensorSelectMgr SensorSelectMgr
        {
            get { return m_SensorSelectMgr; }
        }

        /// <summary>
        /// The constructor is public, so a CalibrateMgr built outside Instance loads its own
        /// separate copies of all six managers.
        /// </summary>
        public CalibrateMgr()
        {
            m_SensorTypeMgr = new SensorTypeMgr();
            m_SensorTypeMgr.LoadLayOut();

            m_SensorMgr = new SensorMgr();
            m_SensorMgr.LoadLayOut();

            m_StandardSensorMgr = new StandardSensorMgr();
            m_StandardSensorMgr.LoadLayOut();

            m_CalibrateChannelMgr = new CalibrateChannelMgr();
            m_CalibrateChannelMgr.LoadLayOut();

            m_CalibrateResultMgr = new CalibrateResultMgr();
            m_CalibrateResultMgr.LoadLayOut();

            m_SensorSelectMgr = new SensorSelectMgr();
            m_SensorSelectMgr.LoadLayOut();
        }

        /// <summary>
        /// Each manager writes its own storage; the constructor reloads from that saved layout, so
        /// edits made through the managers are only kept if this runs.
        /// </summary>
        public void SaveLayOut()
        {
            m_SensorTypeMgr.SaveLayOut();

            m_SensorMgr.SaveLayOut();

            m_StandardSensorMgr.SaveLayOut();

            m_CalibrateChannelMgr.SaveLayOut();

            m_CalibrateResultMgr.SaveLayOut();

            m_SensorSelectMgr.SaveLayOut();
        }
    }
}
