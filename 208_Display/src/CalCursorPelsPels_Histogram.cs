/*
 * Places the first cursor of a histogram on a bar. It clamps the stored cursor index into the
 * range of the coordinate data, takes that bar's X and Y data values as the cursor value, and sets
 * the cursor's screen point to the horizontal centre of the bar at the bar's Y pixel. Only cursor
 * 0 is updated. Nothing happens when the pixel calculators or the data are missing, or when the
 * cursors or data are empty.
 */
using System.Drawing;

using Algorithm;

namespace Display
{
	/// <summary>
	/// 此类为根据画图坐标数据来计算光标电子值的派生类。
	/// </summary>
	/// <remarks> 此类重载了基类 <see cref="CalCursorPels_Common"/> 的方法 <see cref="CalCursorPels_Common.CalCursorPelsData"/>。该类中的CalCursorPelsData方法被称为<b>“虚方法”</b>。
	/// 派生类都拥有CalCursorPelsData方法，但派生类需要处理各自特有的信息和数据。
	/// </remarks>
	public class CalCursorPelsPels_Histogram:CalCursorPels_Common		
	{
		/// <summary>
		/// <para>计算每条光标当前所表示的时,位置,电子值(象素点)的虚方法。</para>
		/// </summary>
		/// <remarks> 为了实现在派生类对象之间的赋值过程，每个派生类都有个CalCursorPelsData方法，派生类通过对基类
		/// <see cref="CalCursorPels_Common"/> 的当前对象进行赋值，这样可减少代码的书写动作，达到多接口的目的（相同类的多个实例）。
		///	方法内主要是出来矩形图中的每个光标的数据。
		///	</remarks>
		public override void CalCursorPelsData()
		{
			if(m_CalXPels == null || m_CalYPels == null)
				return;

			if(m_LineCoordData == null)
				return ;

			int nCount = m_Cursor.GetCursorCount ();
			int nLength = m_LineCoordData.Length;
			if(nCount == 0)
				return;
			if(nLength == 0)
				return;

			DPOS dpos;
			int		xPos;
			xPos = m_LineArea.GetFGraphLeft();
			// Each bar gets an equal share of the graph width, so a 200 px graph over 10 values
			// gives 20 px per bar.
			float fw =(float)m_LineArea.GetGraphWidth() / nLength;

			Point pt = Point.Empty;
			if(nLength <= 0)
			{
				m_Cursor.SetCursorPos (0,0);
				dpos.x = 0;
				dpos.y = 0;
				pt.X = xPos;
				pt.Y = m_CalYPels.GetYAxisScreenPosition (m_LineCoordData.m_aYLineCoordData[0]);
				m_Cursor.SetCursorCoordValue (0,dpos,pt);
				return ;
			}

			long lpos = m_Cursor.GetCursorPos (0);
			if(lpos < 0)
				m_Cursor.SetCursorPos (0,0);
			if(lpos >= nLength)
				m_Cursor.SetCursorPos (0,nLength-1);
			// The index was read before clamping, so it is read again to pick up the corrected
			// value.
			lpos =  m_Cursor.GetCursorPos (0);

			dpos.x = m_LineCoordData.GetXData (lpos);
			dpos.y = m_LineCoordData.m_aYLineCoordData[lpos];

			// Adding 0.5 centres the cursor in its bar: index 3 with 20 px bars lands 70 px right
			// of the graph's left edge.
			pt.X = (int)(xPos+fw*(lpos+0.5));
			pt.Y = m_CalYPels.GetYAxisScreenPosition (m_LineCoordData.m_aYLineCoordData[lpos]);

			m_Cursor.SetCursorCoordValue (0,dpos,pt);
		}
	}
}
