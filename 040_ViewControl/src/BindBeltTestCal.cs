/*
 * Holds one calibration setting and three lists with one entry per belt: calibration info, channel
 * map and testing info. The CreatNew methods rebuild those lists from the setting's counts
 * nBindBeltNumber, nCalibrationClass and nMeasPointsCount. The list getters return the same list
 * objects held here, so callers that edit them change this object's state. The channel map is
 * rebuilt only after the calibration list already has one entry per belt. The Rest methods
 * reinitialise existing entries in place and do not change any list size.
 */
using System.Collections.Generic;
using Algorithm;

namespace ViewControl
{
    public class BindBeltTestCal
    {
        // 标定的值
        int m_GetValueTime = 0;

        #region 标定必须的数据
        /// <summary>
        /// 所有设置参数
        /// </summary>
        StruBindBeltCalibrateSetting m_StruBindBeltCalibrateSetting = new StruBindBeltCalibrateSetting();
        /// 加载级数 * 测点数 每加载一级,采集此测点AD采集数据
        List<StruBindBeltCalibrateInfo> m_ListStruBindBeltCalibrateInfo = new List<StruBindBeltCalibrateInfo>();
        #endregion

        // 包带测试的数据
        #region 包带校准的时候使用
        /// <summary>
        /// 对应索引 包带数  每个包带对应的压力传感器信号 
        /// </summary>
        List<StruBindBeltChannelMapTable> m_ListStruBindBeltChannelMapTable = new List<StruBindBeltChannelMapTable>();
        #endregion
        /// <summary>
        /// One entry per belt, each holding one BeltTestInfo per measuring point; filled by
        /// CreatNewStruBindBeltTestingInfo.
        /// </summary>
        List<StruBindBeltTestingInfo> m_ListStruBindBeltTestingInfo = new List<StruBindBeltTestingInfo>();
        public BindBeltTestCal()
        { }
    
        public StruBindBeltCalibrateSetting GetStruBindBeltCalibrateSetting()
        {
            return m_StruBindBeltCalibrateSetting;
        }

        /// <summary>
        /// 重置标定参数
        /// </summary>
        public void RestBiaoDingParam()
        {
            // Re-initialises the setting and every existing calibration entry; the list length
            // stays as it was until CreatNewListStruBindBeltCalibrateInfo runs again.
            InitBiaoDingParam();
        }

        /// <summary>
        /// 初始化信息
        /// </summary>
        private void InitBiaoDingParam()
        {
            m_StruBindBeltCalibrateSetting.ReInitValue();
            foreach (StruBindBeltCalibrateInfo StruBindBeltCalibrateInfo in m_ListStruBindBeltCalibrateInfo)
            {
                StruBindBeltCalibrateInfo.InitValue();
            }
        }
        /// <summary>
        /// 重置包带测试参数
        /// </summary>
        public void RestBaoDaiTestParam()
        {
            // Re-initialises each existing map entry in place; an empty map leaves nothing to do.
            foreach (StruBindBeltChannelMapTable StruBindBeltChannelMapTable in m_ListStruBindBeltChannelMapTable)
            {
                StruBindBeltChannelMapTable.ReInit();
            }
        }
        /// <summary>
        /// 获取校准信息
        /// </summary>
        /// <returns></returns>
        public List<StruBindBeltCalibrateInfo> GetListStruBindBeltCalibrateInfo()
        {
            // Returns the list held here, not a copy, so adding or removing items changes this
            // object's data.
            return m_ListStruBindBeltCalibrateInfo;
        }

        /// <summary>
        /// 获取包带与信号的对应关系
        /// </summary>
        /// <returns></returns>
        public List<StruBindBeltChannelMapTable> GetListStruBindBeltChannelMapTable()
        {
            return m_ListStruBindBeltChannelMapTable;
        }

        /// <summary>
        /// 获取测试的数据
        /// </summary>
        /// <returns></returns>
        public List<StruBindBeltTestingInfo> GetListStruBindBeltTestingInfo()
        {
            return m_ListStruBindBeltTestingInfo;
        }

        /// <summary>
        /// Builds a grid of belt by class by point: 2 belts, 3 classes and 4 points give 2 entries,
        /// each with 3 StrMeasPointsInfo of four zeros. With isChange false the old list is kept; a
        /// count of zero or less gives an empty list or empty inner lists.
        /// </summary>
        public void CreatNewListStruBindBeltCalibrateInfo(bool isChange)
        {
            if (isChange)
            {
                m_ListStruBindBeltCalibrateInfo.Clear();
                for (int i = 0; i < m_StruBindBeltCalibrateSetting.nBindBeltNumber; i++)
                {
                    StruBindBeltCalibrateInfo NewInfo = new StruBindBeltCalibrateInfo();
                    NewInfo.m_ListStrMeasPointsInfo = new List<StrMeasPointsInfo>();
                    for (int j = 0; j < m_StruBindBeltCalibrateSetting.nCalibrationClass; j++)
                    {
                        StrMeasPointsInfo MeasInfo = new StrMeasPointsInfo();
                        for (int k = 0; k < m_StruBindBeltCalibrateSetting.nMeasPointsCount; k++)
                        {
                            MeasInfo.fltStrainMeasValue.Add(0);
                        }
                        NewInfo.m_ListStrMeasPointsInfo.Add(MeasInfo);
                    }
                    m_ListStruBindBeltCalibrateInfo.Add(NewInfo);
                }
            }
        }

        public void CreatNewStruBindBeltChannelMapTable()
        {
            // The map is built only when the calibration list matches the belt count, e.g. after
            // CreatNewListStruBindBeltCalibrateInfo(true); otherwise the existing map is left
            // untouched.
            if (m_ListStruBindBeltCalibrateInfo.Count != m_StruBindBeltCalibrateSetting.nBindBeltNumber)
            {
                return;
            }
            m_ListStruBindBeltChannelMapTable.Clear();
            for (int i = 0; i < m_StruBindBeltCalibrateSetting.nBindBeltNumber; i++)
            {
                StruBindBeltChannelMapTable NewInfo = new StruBindBeltChannelMapTable();

                for (int j = 0; j < m_StruBindBeltCalibrateSetting.nMeasPointsCount; j++)
                {
                    // A null slot per measuring point gives the list nMeasPointsCount positions
                    // that callers can then set by index.
                    NewInfo.m_nTestingChanMap.Add(null);
                }
                m_ListStruBindBeltChannelMapTable.Add(NewInfo);
            }
        }

        /// <summary>
        /// Rebuilds by default; passing false keeps the current testing list. Unlike the channel
        /// map, this does not check the calibration list first.
        /// </summary>
        public void CreatNewStruBindBeltTestingInfo(bool ischange = true)
        {
            if (ischange)
            {
                m_ListStruBindBeltTestingInfo.Clear();
                for (int i = 0; i < m_StruBindBeltCalibrateSetting.nBindBeltNumber; i++)
                {
                    StruBindBeltTestingInfo NewInfo = new StruBindBeltTestingInfo();
                    NewInfo.m_ListBeltTestIndo = new List<BeltTestInfo>();
                    for (int j = 0; j < m_StruBindBeltCalibrateSetting.nMeasPointsCount; j++)
                    {
                        NewInfo.m_ListBeltTestIndo.Add(new BeltTestInfo());
                    }
                    m_ListStruBindBeltTestingInfo.Add(NewInfo);
                }
            }
        }
    }
}
