/*
 * Fits a polynomial, set up with trendType, to statistic points and evaluates it at every point's
 * time. The point times are returned as x and the fitted values as y. A null or empty input gives
 * null for both arrays, so callers must treat those as zero points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algorithm;
using TalveDor;
using ObdeVio;


namespace ViewControl
{
    public class TrendlineHelper
    {
        public static void ConvertToTrendData(int trendType, List<STATDATA> data, out float[] rex, out float[] rey)
        {
            if (data == null || data.Count == 0)
            {
                rex = null;
                rey = null;
                return;
            }
            Polynomial poly = new Polynomial(trendType);//声明0,1,2次的拟合方程
            float[] time = new float[data.Count];
            float[] value = new float[data.Count];
            rex = new float[data.Count];
            rey = new float[data.Count];
            for (int i = 0; i < data.Count; i++)
            {
                time[i] = (float)data[i].time;
                value[i] = data[i].statValue;
            }
            // rex becomes the same array as the time values, so x keeps the input order and
            // length.
            rex = time;
            poly.SetData(time, value, data.Count);
            // GetPoly returns the fitted polynomial, and each y below is that polynomial evaluated
            // at the matching time.
            poly = poly.GetPoly();

            for (int i = 0; i < data.Count; i++)
            {
                rey[i] = (float)poly.GetValue(rex[i]);
            }
        }
    }
}
