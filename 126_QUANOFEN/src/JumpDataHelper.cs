/*
 * Thins large point lists for plotting by reducing each fixed-size run of points to two points
 * carrying its highest and lowest Y. Null and lists of 2000 points or fewer are returned as given.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace QUANOFEN
{
    public struct XY2   // 不建议 struct
    {
        public XY2(double x, double y)
        {
            X = x;
            Y = y;
        }
        public double X ;
        public double Y ;
    }

    public static class JumpDataHelper
    {
        public static IList<XY2> JumpData(IList<XY2> data)
        {
            if (null == data)
            {
                return data;
            }

            if (data.Count > 2000)
            {
                List<XY2> jumpedData = new List<XY2>();
                // The run length is Count/1000, so 5000 points give runs of 5 and 2000 output
                // points. A final run holding a single point, as with 5001 points, is dropped by
                // the Count > 1 test.
                int pellUnit = data.Count / JumpDataCount;
                for (int i = 0; i < data.Count; i += pellUnit)
                {
                    List<XY2> unitData = new List<XY2>();

                    for (int j = i; j < i + pellUnit && j < data.Count; j++)
                    {
                        unitData.Add(data[j]);
                    }

                    if (null != unitData && unitData.Count > 1)
                    {
                        XY2 max;
                        XY2 min;
                        GetMaxAndMin(unitData, out max, out min);
                        // The max point is added before the min point, so within each pair the
                        // output order does not follow X.
                        jumpedData.Add(max);
                        jumpedData.Add(min);
                    }
                }
                return jumpedData;
            }
            else
            {
                return data;
            }
        }
 
        private static void GetMaxAndMin(IList<XY2> data, out XY2 max, out XY2 min)
        {
            if(null == data || data.Count < 1){
                throw new ArgumentNullException();
            }

            // Both results start as the run's first point and only their Y is replaced, so each
            // keeps that first point's X.
            max = data[0];
            min = data[0];
            foreach(var xy in data)
            {
                if (max.Y < xy.Y)
                {
                    max.Y = xy.Y;
                }
                if (min.Y > xy.Y)
                {
                    min.Y = xy.Y;
                }
            }
        }

        const int JumpDataCount = 1000;
    }

}
