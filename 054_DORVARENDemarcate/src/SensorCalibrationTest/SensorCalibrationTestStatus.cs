/*
 * Tracks the standard values still to be measured for one calibration range. The constructor
 * copies the range's frequency and its standards into a queue. ReadStandard takes them off the
 * front one at a time, and Completed turns true once none remain. StandardCount keeps the original
 * number.
 */
using System.Collections.Generic;

namespace DORVAREN.Demarcate.SensorCalibrationTest
{
	/// <summary>
	/// 传感器校验状态
	/// </summary>
	internal class SensorCalibrationTestStatus
	{
		#region 字段
		private List<float> m_lstStandards = new List<float>();
		/// <summary>标准值的数目</summary>
		private int _standardCount;
		/// <summary>频率</summary>
		public float Freq;
		#endregion 字段

		/// <summary>
		/// 构造方法区
		/// </summary>
		/// <param name="range">范围</param>
		public SensorCalibrationTestStatus(MeasureRange<TestSensorRangeValue, float> range)
		{
			this.Freq = range.Scope.Freq;
			float standard;
			foreach (float standardMember in range.Standards)
			{
				standard = (float)standardMember;
				m_lstStandards.Add(standard);
			}
			this._standardCount = this.m_lstStandards.Count;
		}

		/// <summary>
		/// 标准值个数
		/// </summary>
		public int StandardCount
		{
			get { return _standardCount; }
		}

		/// <summary>
		/// 是否已测量完成
		/// </summary>
		public bool Completed
		{
			get 
			{
				if (this.m_lstStandards.Count >= 1)
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// 读取标准值
		/// </summary>
		/// <returns></returns>
		public float ReadStandard()
		{
			// The list must not be empty: call this only while Completed is false, or the indexer
			// throws ArgumentOutOfRangeException.
			float standard = this.m_lstStandards[0];
			this.m_lstStandards.RemoveAt(0);
			return standard;
		}
	}
}
