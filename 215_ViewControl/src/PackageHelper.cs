/*
 * Static routines that take one set of XY points, fit a straight line through them and derive an
 * upper and a lower bounding line. Each variant checks its inputs, fits a first-degree
 * Algorithm.Polynomial for slope and intercept and writes the fitted values into pAnalogLine. It
 * then fills pEnvelopUp and pEnvelopDn by its own rule: CalcSlopeLine pivots on the first point,
 * CalcSlopeLine1 joins the two points furthest above and furthest below the fit, and
 * CalcSlopeLine2 joins the first point to each extreme. Output arrays are written in place and
 * must be at least as long as the inputs.
 */
using ObdeVio;
namespace ViewControl
{
    class PackageHelper
    {
        /// <summary>
        /// Returns false and writes nothing on null or length-mismatched input. The bounds are
        /// lines through the first point whose slopes are the largest and smallest slopes from that
        /// point to any other point. For example, (0,0), (1,2) and (2,1) give slopes 2 and 0.5, so
        /// the upper line is y = 2x and the lower one is y = 0.5x.
        /// </summary>
        public static bool CalcSlopeLine( float[] pXdata,  float[] pYdata, 
            ref float[] pAnalogLine, ref float[] pEnvelopUp, ref float[] pEnvelopDn)
        {
            if (pXdata == null || pYdata == null || pXdata.Length != pYdata.Length)
                return false;

            int Length = pXdata.Length;

            //1. 拟合直线的参数并算出了模拟线
            Algorithm.Polynomial fPoly = new Algorithm.Polynomial(1);
            fPoly.SetData(pXdata, pYdata, Length);
            fPoly = fPoly.GetPoly();

            // m_coefficient[1] serves as the slope and m_coefficient[0] as the intercept.
            float fSlope = (float)fPoly.m_coefficient[1];
            float fBias = (float)fPoly.m_coefficient[0];

            #region 计算拟合直线

            for (int i = 0; i < Length; i++ )
                pAnalogLine[i] = fSlope * pXdata[i] + fBias;
            #endregion
            float fPosMaxSlope = 0.0f;  //大于拟合直线
            float fNegMaxSlope = 0.0f;  //小于拟合直线

	        int nStartAdd = 0;
	        int nStartNum=0;

            // Both extremes are seeded from the first point that differs from point 0 in both x
            // and y. Points that share x or y with point 0 are counted and skipped.
            for (int i = 1; i < Length; i++)
            {
		        if(pXdata[0]==pXdata[i] || pYdata[0]==pYdata[i])
		        {
			        nStartNum ++;
			        continue;
		        }
                else
                {
                    fPosMaxSlope = ((pYdata[i] - pYdata[0]) / (pXdata[i] - pXdata[0]));
                    fNegMaxSlope = fPosMaxSlope;
                    nStartAdd = i + 1;
                    break;
                }
            }

	        // Every other point shared x or y with point 0, which is always so for a single point,
	        // so no seed slope exists. False is returned with pAnalogLine already filled.
	        if(nStartNum == Length - 1)
	        {
		        return false;
	        }

	        float pCurSlope;
	        // From the seed on, only a shared x excludes a point, so a point level with point 0
	        // can add a zero slope here.
	        for(int i=nStartAdd; i<Length; i++)
	        {
		        if(pXdata[i] != pXdata[0])
		        {
			        pCurSlope = ((pYdata[i] - pYdata[0]) / (pXdata[i] - pXdata[0]));
			        if(fPosMaxSlope < pCurSlope)
				        fPosMaxSlope = pCurSlope;	    
			        if(fNegMaxSlope > pCurSlope)
				        fNegMaxSlope = pCurSlope;
		        }		
	        }

            // These intercepts make both lines pass through point 0.
            float fPosBias = pYdata[0] - fPosMaxSlope * pXdata[0];
            float fNegBias = pYdata[0] - fNegMaxSlope * pXdata[0];

            for (int i = 0; i < Length; i++)
            {
                pEnvelopUp[i] = fPosMaxSlope * pXdata[i] + fPosBias;
                pEnvelopDn[i] = fNegMaxSlope * pXdata[i] + fNegBias;
            }
            return true;  
        }
        /// <summary>
        /// 设计算法：求 最近两项点最高最低的两
        /// 点分别做平行线。
        /// </summary>
        public static bool CalcSlopeLine1( float[] pXdata,  float[] pYdata, 
            ref float[] pAnalogLine, ref float[] pEnvelopUp, ref float[] pEnvelopDn)
        {
            if (pXdata == null || pYdata == null || pXdata.Length != pYdata.Length)
                return false;

            int Length = pXdata.Length;

            //1. 拟合直线的参数并算出了模拟线
            Algorithm.Polynomial fPoly = new Algorithm.Polynomial(1);
            fPoly.SetData(pXdata, pYdata, Length);
            fPoly = fPoly.GetPoly();

            float fSlope = (float)fPoly.m_coefficient[1];
            float fBias = (float)fPoly.m_coefficient[0];

            #region 计算拟合直线

            for (int i = 0; i < Length; i++)
                pAnalogLine[i] = fSlope * pXdata[i] + fBias;
            #endregion
            #region MyRegion
            // Residuals from the fitted line: positive above it, negative below it.
            float[] pYOrigiDir = new float[Length];

            for (int i = 0; i < Length; i++)
            {
                pYOrigiDir[i] = pYdata[i] - pAnalogLine[i];
            }
            #endregion
            float fYMin = pYOrigiDir[0];            
            int nMinIndex = 0;
            float fYMax = pYOrigiDir[0];            
            int nMaxIndex = 0;
            // Because of <= and >=, nMinIndex ends at the largest residual and nMaxIndex at the
            // smallest, each at the latest index when values tie.
            for (int i = 0; i < Length; ++i)
            {
                if (fYMin <= pYOrigiDir[i])
                {
                    fYMin = pYOrigiDir[i];
                    nMinIndex = i;
                }
                if (fYMax >= pYOrigiDir[i])
                {
                    fYMax = pYOrigiDir[i];
                    nMaxIndex = i;
                }
            }

            float fYMinSecond = pYOrigiDir[0];
            int nMinSecondIndex = 0;
            float fYMaxSecond = pYOrigiDir[0];
            int nMaxSecondIndex = 0;

            // The second pass finds the next largest and next smallest residuals, skipping the
            // first picks. When a first pick is index 0 and nothing ties it, the seed value is
            // never beaten, so the second index stays equal to the first.
            for (int i = 0; i < Length; ++i)
            {
		        if( i != nMinIndex )
		        {
			        if( fYMinSecond <= pYOrigiDir[i] )
			        {
				        fYMinSecond = pYOrigiDir[i];
				        nMinSecondIndex = i;
			        }
		        }

		        if( i != nMaxIndex )
		        {
			        if( fYMaxSecond >= pYOrigiDir[i] )
			        {
				        fYMaxSecond = pYOrigiDir[i];
				        nMaxSecondIndex = i;
			        }
		        }
            }

	        // With no distinct second point, the upper line keeps the fitted slope (held in
	        // fPosBias) and passes through the top point.
	        if( nMinIndex == nMinSecondIndex )
	        {
		        float fPosBias = fSlope;
		        float num = pYdata[nMinIndex] - fPosBias * pXdata[nMinIndex];
		        for (int k = 0; k < Length; k++)
		        {
			        pEnvelopUp[k] = fPosBias * pXdata[k] + num;
		        }
	        }
	        else
	        {
		        // Two top points with the same x give no slope, so the line is flat at the first
		        // one's y; otherwise it joins the two points. Top points (1,3) and (3,4) give
		        // slope 0.5 and intercept 2.5.
		        if (pXdata[nMinIndex] == pXdata[nMinSecondIndex])
		        {
			        for (int k = 0; k < Length; k++)
			        {
				        pEnvelopUp[k] = pYdata[nMinIndex];
			        }
		        }
		        else
		        {
			        float fPosSlope = (pYdata[nMinIndex] - pYdata[nMinSecondIndex]) / (pXdata[nMinIndex] - pXdata[nMinSecondIndex]);
			        float num = pYdata[nMinIndex] - fPosSlope * pXdata[nMinIndex];
			        for (int k = 0; k < Length; k++)
			        {
				        pEnvelopUp[k] = fPosSlope * pXdata[k] + num; //向上
			        }
		        }
	        }

	        // The lower line follows the same three cases, using the two smallest residuals.
	        if( nMaxIndex == nMaxSecondIndex )
	        {
		        float fNegBias = fSlope;
		        float num = pYdata[nMaxIndex] - fNegBias *pXdata[nMaxIndex];
		        for (int k = 0; k < Length; k++)
		        {
			        pEnvelopDn[k] = fNegBias * pXdata[k] + num;
		        }
	        }
	        else
	        {
		        if (pXdata[nMaxIndex] == pXdata[nMaxSecondIndex])
		        {
			        for (int k = 0; k < Length; k++)
			        {
				        pEnvelopDn[k] = pYdata[nMaxIndex];
			        }
		        }
		        else
		        {
			        float fPosSlop = (pYdata[nMaxIndex] - pYdata[nMaxSecondIndex]) / (pXdata[nMaxIndex] - pXdata[nMaxSecondIndex]);
			        float num = pYdata[nMaxIndex] - fPosSlop * pXdata[nMaxIndex];
			        for (int k = 0; k < Length; k++)
			        {
				        pEnvelopDn[k] = fPosSlop * pXdata[k] + num; //向下
			        }
		        }
	        }
	        return true;
            
        }
        /// <summary>
        /// Fit and residuals match CalcSlopeLine1, but each bound joins point 0 to one extreme: the
        /// upper bound to the largest residual, the lower bound to the smallest.
        /// </summary>
        public static bool CalcSlopeLine2( float[] pXdata,  float[] pYdata, 
            ref float[] pAnalogLine, ref float[] pEnvelopUp, ref float[] pEnvelopDn)
        {
            if (pXdata == null || pYdata == null || pXdata.Length != pYdata.Length)
                return false;

            int Length = pXdata.Length;

            //1. 拟合直线的参数并算出了模拟线
            Algorithm.Polynomial fPoly = new Algorithm.Polynomial(1);
            fPoly.SetData(pXdata, pYdata, Length);
            fPoly = fPoly.GetPoly();

            float fSlope = (float)fPoly.m_coefficient[1];
            float fBias = (float)fPoly.m_coefficient[0];

            #region 计算拟合直线

            for (int i = 0; i < Length; i++)
                pAnalogLine[i] = fSlope * pXdata[i] + fBias;
            #endregion

            #region MyRegion
            float[] pYOrigiDir = new float[Length];

            for (int i = 0; i < Length; i++)
            {
                pYOrigiDir[i] = pYdata[i] - pAnalogLine[i];
            }
            #endregion
            float fYMin = pYOrigiDir[0];
            int nMinIndex = 0;
            float fYMax = pYOrigiDir[0];
            int nMaxIndex = 0;

            for (int i = 0; i < Length; ++i)
            {
                if (fYMin <= pYOrigiDir[i])
                {
                    fYMin = pYOrigiDir[i];
                    nMinIndex = i;
                }
                if (fYMax >= pYOrigiDir[i])
                {
                    fYMax = pYOrigiDir[i];
                    nMaxIndex = i;
                }
            }

	        float fSlope1, fSlope2, fBias1, fBias2;

	        // An extreme with point 0's x, including point 0 itself, gives no slope. The upper
	        // line is then flat at point 0's y, while the lower case below is flat at the
	        // extreme's own y.
	        if(pXdata[nMinIndex]==pXdata[0])
	        {
		        for (int i = 0; i < Length; i++)
			        pEnvelopUp[i] = pYdata[0];
	        }
	        else
	        {
		        // Point 0 at (0,1) and the extreme at (2,5) give slope 2 and intercept 1.
		        fSlope1 = ( pYdata[nMinIndex] - pYdata[0] ) / ( pXdata[nMinIndex] - pXdata[0] );
		        fBias1 = pYdata[nMinIndex] - fSlope1 * pXdata[nMinIndex];
		        for( int j=0; j<Length; j++)
		        {
			        pEnvelopUp[j] = fSlope1 * pXdata[j] + fBias1;
		        }
	        }

	        if(pXdata[nMaxIndex]==pXdata[0])
	        {
		        for (int i = 0; i < Length; i++)
			        pEnvelopDn[i] = pYdata[nMaxIndex];
	        }
	        else
	        {
		        fSlope2 = ( pYdata[nMaxIndex] - pYdata[0] ) / ( pXdata[nMaxIndex] - pXdata[0] );
		        fBias2 = pYdata[nMaxIndex] - fSlope2 * pXdata[nMaxIndex];
		        for( int j=0; j<Length; j++)
		        {
			        pEnvelopDn[j] = fSlope2 * pXdata[j] + fBias2;
		        }
	        }
	        return true;
        }


    }

}
