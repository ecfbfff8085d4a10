/*
 * Converts line coordinate data into screen pixel points through the X and Y axis converters
 * m_CalXPels and m_CalYPels. CalLinePelsData rebuilds m_PelsPosition.m_aLinePelsData from
 * m_LineCoordData, then derives direction and reference-line pixels from that array.
 * CalSamplePelsData converts a batch of sampled values and, when a line has already been computed,
 * starts the batch with that line's last point so the new segment joins the existing one.
 */
namespace Display
{
    /// <summary>
    /// 计算图线对应点数据类
    /// </summary>
    public class CalCommonLinePels : CalLinePels
    {
        /// <summary>
        /// 计算坐标的图线数据
        /// </summary>
        public override void CalLinePelsData()
        {
            // If any of the four inputs is null, nothing is recomputed and the previous pixel
            // array is left as it was.
            if (m_CalXPels != null && m_CalYPels != null && m_PelsPosition != null && m_LineCoordData != null)
            {
                int length = m_LineCoordData.Length;
                m_PelsPosition.m_aLinePelsData = new System.Drawing.Point[length];
                // With a fixed step, point i is placed at first X plus offset plus delta times i;
                // for example first 0, offset 10 and delta 0.5 put point 4 at X 12.
                double dbXData = m_LineCoordData.m_dbXFirstData + m_LineCoordData.m_dbDataOffset;

                if (this.m_bUseDelta)
                {
                    for (int i = 0; i < length; i++)
                    {
                        this.m_PelsPosition.m_aLinePelsData[i].X = this.m_CalXPels.GetXAxisScreenPosition(dbXData + this.m_LineCoordData.m_dbDelta * i);
                        this.m_PelsPosition.m_aLinePelsData[i].Y = this.m_CalYPels.GetYAxisScreenPosition(this.m_LineCoordData.m_aYLineCoordData[i]);
                    }
                }
                else
                {
                    for (int i = 0; i < length; i++)
                    {
                        this.m_PelsPosition.m_aLinePelsData[i].X = this.m_CalXPels.GetXAxisScreenPosition(this.m_LineCoordData.m_aXLineCoordData[i]);
                        this.m_PelsPosition.m_aLinePelsData[i].Y = this.m_CalYPels.GetYAxisScreenPosition( this.m_LineCoordData.m_aYLineCoordData[i]);
                    }
                }

                // Direction and reference pixels are computed only after every point in the array
                // has been filled, since they are derived from it.
                if(m_PelsPosition.m_bDirection)
                {
                    CalLineDirectionPelsData();
                }

                CalReferenceLinePels();
            }

        }

        /// <summary>
        /// 生成采样显示数据
        /// </summary>
        /// <param name="nStartPos">采样数据开始位置</param>
        /// <param name="aXData">X坐标采样数据</param>
        /// <param name="aYData">Y坐标采样数据</param>
        /// <param name="aSamplePelsData">转换后的屏幕坐标数据</param>
        /// <returns></returns>
        public override bool CalSamplePelsData(int nStartPos, float[] aXData, float[] aYData, out System.Drawing.Point[] aSamplePelsData)
        {
            bool bRet = false;

            int nPelsPosX = 0;
            int samplelength;
            int nOneviewLength;

            // Missing converters or no Y samples give a null output and false.
            if (m_CalXPels == null || m_CalYPels == null || aYData == null || aYData.Length == 0)
            {
               
                aSamplePelsData = null;
                return  false;
            }

            samplelength = aYData.Length;

            // With no line computed yet, the output holds exactly the converted samples and the
            // method returns false.
            if (this.m_PelsPosition.m_aLinePelsData == null || this.m_PelsPosition.m_aLinePelsData.Length == 0)
            {
                aSamplePelsData = new System.Drawing.Point[samplelength];
            }
            else
            {
                nOneviewLength = this.m_PelsPosition.m_aLinePelsData.Length;
                // One extra slot at index 0 carries the current line's last point; with 100
                // existing points and 5 samples the output has 6 points, the first being element
                // 99, and writes shift by one.
                aSamplePelsData = new System.Drawing.Point[samplelength + 1];
                aSamplePelsData[0] = this.m_PelsPosition.m_aLinePelsData[nOneviewLength-1];
                nPelsPosX = 1;
                bRet = true;
            }

            // aXData is read with the same index, so it needs at least as many elements as aYData.
            for (int i = 0; i < samplelength; i++)
            {
                aSamplePelsData[nPelsPosX + i].X = m_CalXPels.GetXAxisScreenPosition(aXData[i]);
                aSamplePelsData[nPelsPosX + i].Y = m_CalYPels.GetYAxisScreenPosition(aYData[i]);
            }
            return bRet;
        }
    }
}
