using System.Drawing;
using Algorithm;

namespace ViewControl
{
	/// <summary>
	/// 绘制文字项
	/// </summary>
	public class DrawString
	{
		public string m_String;
		public SizeF m_Size;
		public int Status;
		public float Value;
		public Signal m_Signal;

		/// <summary>
		/// 按当前值重新测量尺寸
		/// </summary>
		/// <param name="g"></param>
		/// <param name="font"></param>
		public void ResetSize(Graphics g, Font font)
		{
			// This measures the value text, not m_String, so the size fits the reading box drawn
			// beside the label.
			m_Size = g.MeasureString(Value.ToString(), font);
		}
	}
}
