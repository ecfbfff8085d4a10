/*
 * Base filter description that stores the sampling frequency, up to four band-edge frequencies,
 * the band type and the number of frequency-response points through its setters. Design,
 * coefficient and response methods are virtual and return 0 or null here; subclasses override them
 * to fill the coefficient and response arrays.
 */
namespace Algorithm
{
	public class ClassicFilter
	{
		public FilterUser m_FilterUser;
		//滤波器参数
		protected double m_dfN; //采样频率
		protected double m_df1; //频带起始频率
		protected double m_df2; //频带终止频率
		protected double m_df3; //阻带起始频率
		protected double m_df4; //阻带终止频率

		protected int m_nBand; //0-低通 1-高通 2-带通 3-带阻
		protected int m_order; //滤波器阶数
		// 频响
		public int m_nfreqPoints;
		public double[] m_pFreq; //频响的频率值 
		public double[] m_pAmple;	//频响的幅值 
		public double[] m_pPhase;	//频响的相位
		/// <summary>
		/// Sets the sampling and band-edge frequencies to -1.0, the band type to 0 and the response
		/// length to 2048 points; the filter order and the response arrays are left untouched.
		/// </summary>
		public virtual void init()
		{
			m_dfN = -1.0;
			m_df1 = -1.0;
			m_df2 = -1.0;
			m_df3 = -1.0;
			m_df4 = -1.0;
			m_nBand = 0;
			m_nfreqPoints = 2048;
		}

		public virtual int Design(int nOrder)
		{
			return 0;
		}
		
		public virtual double[] CalAmpFreqresponse(ref int nFrePoint)
		{
			return null;
		}

		/// <summary>
		/// Base version only reports the configured point count through the ref argument and
		/// returns no data.
		/// </summary>
		public virtual double[] GetPhaFreqresponse(ref int nFrePoint)
		{
			nFrePoint = m_nfreqPoints;
			return null;
		}

		public virtual double[] GetNumerator()
		{
			return null;
		}
		public virtual double[] GetDenominator()
		{
			return null;
		}

		public void SetFilterAttr(double dfN, int nBand)
		{
			this.m_dfN = dfN;
			this.m_nBand = nBand;
		}
		public void SetFreq1(double df1)
		{
			this.m_df1 = df1;
		}
		public void SetFreq2(double df2)
		{
			this.m_df2 = df2;
		}
		public void SetFreq3(double df3)
		{
			this.m_df3 = df3;
		}
		public void SetFreq4(double df4)
		{
			this.m_df4 = df4;
		}
		public void SetFreqPoint(int nfp)
		{
			m_nfreqPoints = nfp;
		}
	}
}
