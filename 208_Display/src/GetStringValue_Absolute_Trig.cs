/*
 * Turns axis values into display text, with one GetStringValue subclass per display style, each
 * overriding GetValue. The time-based classes read a sample start time from an
 * OriginDataCondition. That object must be set through SetOriginDataCondition before GetValue is
 * called, along with a Condition through SetCondition and the public m_MiddleData field wherever
 * they are read. The trigger variants add the offset in seconds to the stored sample time
 * themselves, optionally shifted by the trigger delay. The other absolute variants hand the work
 * to GetValueTime, using a mode picked from the X calculation type. The remaining classes format
 * plain numbers or times converted through Algorithm.Signal.ConvertToValrolorTime.
 */
using System;
using ObdeVio;

namespace Display
{
	/****************************************************************************
	*	X轴的绝对时间 触发	com.
	****************************************************************************/
	public class GetStringValue_Absolute_Trig : GetStringValue
	{
		//原始数据的状态
		private OriginDataCondition m_OriginDataCondition;	
		/// <summary>
		/// Read in GetValue for m_bShowTrigZero; it has no setter, so it must be assigned directly
		/// before GetValue runs, or the call throws a null reference exception.
		/// </summary>
		public MiddleData m_MiddleData;
		//显示相应的绝对时间
		public	void SetOriginDataCondition(OriginDataCondition OriginDataCondition)
		{
			m_OriginDataCondition = OriginDataCondition;
		}

		public override string GetValue(double dbValue, int nDigits, long pos)
		{
			string strDisplay;		//显示的字符串
			float fltSec;			//秒

			//将信号的TICK转化为时间  com.
			DateTime BaseTime = DateTime.FromBinary(m_OriginDataCondition.m_Position.SampleTime);		//基准时间点
			if (m_MiddleData.m_bShowTrigZero)
			{
				//注入延迟时间计算
				if (m_OriginDataCondition.m_YAxisDataCondition.m_bContinueSample == false)
				{
					// Delay counts divided by samples per second give seconds; for example, 500
					// counts at 1000 Hz add 0.5 s to dbValue. The shift is skipped for continuous
					// sampling.
					dbValue += m_OriginDataCondition.m_Position.GetDelayCount() / m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;		//采样频率
				}
			}
			//加时间偏移量
			DateTime PosTime = BaseTime.AddSeconds(dbValue);
			strDisplay = PosTime.ToString("HH:mm:ss");
			//显示毫秒 com.
			fltSec = PosTime.Millisecond / 1000.0f;

			// With Millisecond 250, fltSec is 0.25, whose text "0.25" loses its leading 0 and
			// gives "12:00:01.25". At 0 ms no fraction is shown at all.
			if (fltSec > 0)		//大于0时候才显示毫秒 com.
			{
				strDisplay = strDisplay + fltSec.ToString().Substring(1, fltSec.ToString().Length - 1);
			}
			return	strDisplay;
		}
	}

	/****************************************************************************
	*	X轴的绝对时间(横轴时间) 非触发	com.包含TIB横縦軸
	****************************************************************************/
	public class GetStringValue_Absolute : GetStringValue
	{
		//原始数据的状态
		private OriginDataCondition m_OriginDataCondition;	
		private Condition m_Condition;
		public MiddleData m_MiddleData;
		public void SetOriginDataCondition(OriginDataCondition OriginDataCondition)
		{
			m_OriginDataCondition = OriginDataCondition;
		}
		public void SetCondition(Condition condition)
		{
			m_Condition = condition;
		}
		public override string GetValue(double dbValue, int nDigits, long pos)
		{
			int nMode = 0;
			// Any other X type keeps mode 0, absolute time gives 1 and TIB gives 2. GetValueTime
			// receives the mode and reports extra milliseconds back through nTime.
			if (m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE)	//X轴表示绝对时间 com.
			{
				nMode = 1;
			}
			//新增TIB曲线横轴
			else if (m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIB)
				nMode = 2;		
			int nTime = 0;				//ms
			DateTime valueTime = m_OriginDataCondition.m_YAxisDataCondition.GetValueTime(m_OriginDataCondition.m_Position.SampleTime, dbValue, nMode, out nTime, pos);	//从卡号开始的时间+传过来的时间偏移量值=当前轴的时间
																																															//(出错返回DateTime. MinValue 的值)  com.
																																															//将信号的TICK转化为时间   nMode == 0定義原點時刻相對時刻　それい外は軸時刻
																																															//nTime,定義軸ミリ秒
			string strDisplay ;		//显示的字符串
			float kika;
			//绝对时间格式	com.
			if (m_MiddleData.m_ShowAllAbTime)
			{
				// m_ShowAllAbTime only adds the date part; the fraction below is appended in
				// either case.
				strDisplay = valueTime.ToString("yyyy/MM/dd HH:mm:ss");
			}
			else
			{
				strDisplay = valueTime.ToString("HH:mm:ss");				//时，分，秒	com.
			}
			if (nMode != 0)
			{
				string s1 = string.Format("{0:F3}",valueTime.Millisecond / 1000.0d);
				string s2 = string.Format("{0:F3}", nTime / 1000.0d);
				// Modes 1 and 2 append two three-digit fractions: Millisecond 123 and nTime 456
				// format as "0.123" and "0.456", so the text ends in ".123.456".
				strDisplay = strDisplay + s1.Substring(1, s1.Length - 1) + s2.Substring(1, s2.Length - 1);		//秒原始数据小数点前的0去掉，只取小数点后面的 com.
			}
			else
			{
				kika = (valueTime.Millisecond) / 1000.0f;
				// Mode 0 appends a fraction only for nonzero milliseconds, and the float text
				// drops trailing zeros, so 500 ms gives ".5".
				if (kika > 0)														//去掉小数点前的0，只取小数后的数据填充到显示字符串里面，显示： X(秒) + .Millisecond 	com.
				{
					strDisplay = strDisplay + kika.ToString().Substring(1, kika.ToString().Length - 1);
				}
			}
			return	strDisplay;									//返回剪裁后的时间（如果需要显示毫秒，就去掉小数点前面的0，如果不需要就不 com.）
		}
	}

	/********************************************************************************
	*	X轴绝对位置 (横轴绝对时间)	com.
	********************************************************************************/
	public class GetStringValue_Absolute_Cursor_Trig : GetStringValue
	{
		protected OriginDataCondition m_OriginDataCondition;	//原始数据的状态	com.

		public MiddleData m_MiddleData;
		//显示相应的绝对时间	com.
		public override string GetValue(double dbValue, int nDigits, long pos)
		{
			DateTime PosTime = DateTime.FromBinary(m_OriginDataCondition.m_Position.SampleTime);	//采样起始点時刻			
			DateTime BaseTime;			//基准时间点
			string strDisplay;					//显示的字符串			
			double fltSec;

			{
				//----------------关键点--------------------
				//必须从信号内部获得时间　23Read法によらず、SAMPLE時刻を取る
				BaseTime = PosTime;
				if (m_MiddleData.m_bShowTrigZero)
				{
					//注入延迟时间计算
					if (m_OriginDataCondition.m_YAxisDataCondition.m_bContinueSample == false)
					{
						dbValue += m_OriginDataCondition.m_Position.GetDelayCount() / m_OriginDataCondition.m_YAxisDataCondition.m_fltSampleFreq;		//采样频率
					}
				}
				//加时间偏移量
				DateTime PosTimeWATrigDelay = BaseTime.AddSeconds(dbValue);

				//显示日期时分秒--时分秒部分
				strDisplay = PosTimeWATrigDelay.ToString("yyyy/MM/dd HH:mm:ss");

				// Unlike the non-cursor trigger class, the date is always included and zero is not
				// tested; at 0 ms s is "0", and Substring(1, 0) appends nothing.
				fltSec = (double)(PosTimeWATrigDelay.Millisecond) / 1000.0f;

				string s = fltSec.ToString();
				//显示日期时分秒--时分秒后面的小数部分
				strDisplay = strDisplay + s.Substring(1, s.Length - 1);
			}
			
			return	strDisplay;
		}

		public void SetOriginDataCondition(OriginDataCondition OriginDataCondition)
		{
			m_OriginDataCondition = OriginDataCondition;
		}
	}

	/********************************************************************************
	*	X轴绝对位置 (横轴绝对时间)	com.
	********************************************************************************/
	public class GetStringValue_Absolute_Cursor : GetStringValue
	{
		protected OriginDataCondition m_OriginDataCondition;	//原始数据的状态	com.
		protected Condition m_Condition;
		//显示相应的绝对时间	com.
		public override string GetValue(double dbValue, int nDigits, long pos)
		{			
			int nMode = 0;
			if (m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIME_ABSOLUTE)
			{
				nMode = 1;
			}
			else if (m_Condition.m_nXCalType == CAL_TYPE_X.CAL_TYPE_X_TIB)			//新增TIB横坐标步骤
				nMode = 2;
			int nTime = 0;				//ms
			DateTime valueTime = m_OriginDataCondition.m_YAxisDataCondition.GetValueTime(m_OriginDataCondition.m_Position.SampleTime, dbValue, nMode, out nTime, pos);	//从卡号开始的时间+传过来的时间偏移量值=当前轴的时间
			//(出错返回DateTime. MinValue 的值)  com.
																																	//nTime 毫秒
			string strDisplay;		//显示的字符串
			string s1;
			string s2;
			string s;
			double flt;
			strDisplay = valueTime.ToString("yyyy/MM/dd HH:mm:ss");
			// Only mode 1 appends the nTime fraction. TIB (mode 2) takes the plain milliseconds
			// path, whereas GetStringValue_Absolute appends nTime for both modes.
			if (nMode == 1)
			{
				s1 = string.Format("{0:F3}", valueTime.Millisecond / 1000.0d);
				s2 = string.Format("{0:F3}", nTime / 1000.0d);
				strDisplay = strDisplay + s1.Substring(1, s1.Length - 1) + s2.Substring(1, s2.Length - 1);		//秒原始数据小数点前的0去掉，只取小数点后面的 com.
			}
			else
			{
				flt = valueTime.Millisecond / 1000.0d;
				s = flt.ToString();
				strDisplay = strDisplay + s.Substring(1, s.Length - 1);
			}
			return strDisplay;									//返回剪裁后的时间（如果需要显示毫秒，就去掉小数点前面的0，如果不需要就不 com.）
		}

		public void SetOriginDataCondition(OriginDataCondition OriginDataCondition)
		{
			m_OriginDataCondition = OriginDataCondition;
		}

		public void SetCondition(Condition condition)
		{
			m_Condition = condition;
		}
	}

	public class GetStringValue_Exponent : GetStringValue
	{
		public override string GetValue(double dbValue, int nDigits, long pos)
		{
			// Output depends entirely on the ToStringEx extension with nDigits and the "f" format,
			// the same call GetStringValue_YDefault makes.
			return dbValue.ToStringEx(nDigits, "f");
		}
	}

	//默认confirm显示方式		com.
	public class GetStringValue_YDefault : GetStringValue
	{
		public override string GetValue(double dbValue, int nDigits, long pos)
		{
			return dbValue.ToStringEx(nDigits, "f");
		}
	}

	public class GetStringValue_NTPTime : GetStringValue
	{
		public override string GetValue(double dbValue, int nDigits, long pos)
		{
			// The milliseconds follow the seconds, and then six digits of the nanoseconds within
			// the millisecond.
			DateTime date = Algorithm.Signal.ConvertToValrolorTime(dbValue);
			// Ticks % TicksPerMillisecond leaves 0 to 9999 ticks of 100 ns each, and multiplying
			// by 100 turns them into nanoseconds; for example, 1234 ticks become "123400".
			return date.ToString("yyyy-MM-dd HH:mm:ss.fff.") + (date.Ticks % TimeSpan.TicksPerMillisecond * 100).ToString("000000");
		}
	}

	public class GetStringValue_NTPTime_Simple : GetStringValue
	{
		public override string GetValue(double dbValue, int nDigits, long pos)
		{
			// Precision stops at the minute; seconds and smaller units are dropped.
			return Algorithm.Signal.ConvertToValrolorTime(dbValue).ToString("yyyy-MM-dd HH:mm");
		}
	}

	//NTP时间值
	public class GetStringValue_NTPMicroTime : GetStringValue
	{
		public override string GetValue(double dbValue, int nDigits, long pos)
		{
			// Dividing by one million shifts six decimal places, so 1500000 becomes "1.5" under
			// default ToString formatting.
			dbValue /= 1000000;
			return dbValue.ToString();
		}
	}
}
