/*
 * Composite coordinate drawer with six optional parts: axis, scale and value drawers for X and Y.
 * Each part starts as null and is assigned from outside. DrawCoordinate draws the set parts on one
 * Graphics in a fixed order. Index queries go only to the X or Y value drawer.
 */
using System.Drawing;

namespace Display
{
	public class DrawCoordinate_base : IDrawCoordinate
	{
		public DrawCoordAxisBase m_DrawCoordAxisX;
		public DrawCoordAxisBase m_DrawCoordAxisY;
		public DrawCoordScaleBase m_DrawCoordScaleX;
		public DrawCoordScaleBase m_DrawCoordScaleY;
		public DrawCoordValueBase m_DrawCoordValueX;
		public DrawCoordValueBase m_DrawCoordValueY;

		public DrawCoordinate_base()
		{
			m_DrawCoordAxisX = null;
			m_DrawCoordAxisY = null;
			m_DrawCoordScaleX = null;
			m_DrawCoordScaleY = null;
			m_DrawCoordValueX = null;
			m_DrawCoordValueY = null;
		}

		public override void DrawCoordinate(Graphics graph)
		{
			// Order is axes, then scales, then values, so later parts paint over earlier ones; any
			// null part is skipped.
			if (m_DrawCoordAxisX != null)
			{
				m_DrawCoordAxisX.DrawCoordAxis(graph);
			}

			if (m_DrawCoordAxisY != null)
			{
				m_DrawCoordAxisY.DrawCoordAxis(graph);
			}

			if (m_DrawCoordScaleX != null)
			{
				m_DrawCoordScaleX.DrawCoordScale(graph);
			}

			if (m_DrawCoordScaleY != null)
			{
				m_DrawCoordScaleY.DrawCoordScale(graph);
			}

			if (m_DrawCoordValueX != null)
			{
				m_DrawCoordValueX.DrawCoordValue(graph);
			}

			if (m_DrawCoordValueY != null)
			{
				m_DrawCoordValueY.DrawCoordValue(graph);
			}
		}

		/// <summary>
		/// Returns -1 when no X value drawer is set; otherwise returns that drawer's index for the
		/// point.
		/// </summary>
		public override int GetXMaxCoordIndex(Point point)
		{
			if (m_DrawCoordValueX == null)
			{
				return -1;
			}

			return m_DrawCoordValueX.GetMaxCoordIndex(point);
		}

		public override int GetXMinCoordIndex(Point point)
		{
			if (m_DrawCoordValueX == null)
			{
				return -1;
			}

			return m_DrawCoordValueX.GetMinCoordIndex(point);
		}

		/// <summary>
		/// Same -1 rule as for X, using the Y value drawer.
		/// </summary>
		public override int GetYMaxCoordIndex(Point point)
		{
			if (m_DrawCoordValueY == null)
			{
				return -1;
			}

			return m_DrawCoordValueY.GetMaxCoordIndex(point);
		}

		public override int GetYMinCoordIndex(Point point)
		{
			if (m_DrawCoordValueY == null)
			{
				return -1;
			}

			return m_DrawCoordValueY.GetMinCoordIndex(point);
		}
	}
}
