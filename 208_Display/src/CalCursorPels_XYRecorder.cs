/*
 * Updates the single cursor of an XY recorder graph from the line coordinate data. The stored
 * index is clamped into the data length, and the X and Y data values at that index become the
 * cursor's value. Both values are mapped to screen pixels, and the matching time sample, if there
 * is one, becomes the arrow value before listeners are told of the move. With no data points the
 * cursor is placed at the screen position of data value (0,0) with time 0.
 */
using System.Drawing;

using Algorithm;

namespace Display
{
	/// <summary>
	/// 此类为根据画图坐标数据来计算光标电子值的派生类。
	/// </summary>
	/// <remarks> 此类重载了基类 <see cref="CalCursorPels"/> 的方法 <see cref="CalCursorPels.CalCursorPelsData"/>。该类中的CalCursorPelsData方法被称为<b>“虚方法”</b>。
	/// 派生类都拥有CalCursorPelsData方法，但派生类需要处理各自特有的信息和数据。
	/// </remarks>
	public class CalCursorPels_XYRecorder:CalCursorPels		
	{
		/// <summary>
		/// <para>计算每条光标当前所表示的时,位置,电子值(象素点)的虚方法。</para>
		/// </summary>
		/// <remarks> 为了实现在派生类对象之间的赋值过程，每个派生类都有个CalCursorPelsData方法，派生类通过对基类
		/// <see cref="CalCursorPels"/> 的当前对象进行赋值，这样可减少代码的书写动作，达到多接口的目的（相同类的多个实例）。
		///	方法内主要是出来XY记录仪图中的每个光标的数据。
		///	</remarks>
		public override void CalCursorPelsData()
		{		
			// 下面的语句重要，因光标数据来源于绘制图形的线对象列表，如果没有列表，就返回，因此下面的代码光标数量不一定与严格定与线列表过列表一致
			if(m_CalXPels == null || m_CalYPels == null || m_LineCoordData == null)
				return ;

			// 查询取回线坐标数据对象，有几条线就有几个光标
			int lCount = m_Cursor.GetCursorCount ();
			if(lCount == 0)
				return;

			int lLen = m_LineCoordData.Length ;
			Point pos = Point.Empty;
			DPOS dpos;
			double fTotorTime = 0;

			if(lLen <= 0)
			{
				dpos.x = 0;
				dpos.y = 0;
				pos.X = m_CalXPels.GetXAxisScreenPosition (dpos.x);
				pos.Y = m_CalYPels.GetYAxisScreenPosition (dpos.y);
			}
			else
			{
				// 每个光标取出当前位置
				long index = m_Cursor.GetCursorPos (0);
				if(index >= lLen)
					m_Cursor.SetCursorPos (0, lLen-1);
				if(index < 0)
					m_Cursor.SetCursorPos (0, 0);
				// Re-read after clamping, because index still holds the out-of-range value.
				index = m_Cursor.GetCursorPos (0);

				dpos.x = m_LineCoordData.GetXData (index);
				dpos.y = m_LineCoordData.m_aYLineCoordData[index];
				pos.X = m_CalXPels.GetXAxisScreenPosition (dpos.x);
				pos.Y = m_CalYPels.GetYAxisScreenPosition (dpos.y);

				// 计算时间
				if(m_LineCoordData.m_aTimeData != null && index < m_LineCoordData.m_aTimeData.Length)
					fTotorTime = m_LineCoordData.m_aTimeData[index];
			}

			m_Cursor.SetCursorCoordValue (0,dpos,pos);
			m_Cursor.SetCursorArrowValue (0,fTotorTime);

			// Listeners are notified only after both value and time are stored, and never after
			// the early returns above.
			base.FireCursorPosChange ();
		}
	}
}
