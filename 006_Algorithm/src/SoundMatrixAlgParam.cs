/*
 * A plain holder of matrix measurement settings. The holder creates its SoundBaseParam with the
 * instance, and every other public field stays at zero until something assigns it.
 */
using System;
using System.Windows.Threading;
using CommonInterface;
using System.Windows;

namespace Algorithm
{
    public class SoundMatrixAlgParam
    {
        public SoundBaseParam m_BaseParam = new SoundBaseParam();

        public float m_fltDistance;              //测点间距

        public float m_fltPrecision;              //计算精度

        public float m_fltHeight;                 //阵面高度

        public float m_fltWidth;                   //阵面宽度

        public Int32 m_nCoordinateType;          // 起始坐标系

        public Int32 m_nMeaNo;                   //测点行数

        public float m_fltXValue;                //X轴值

        public float m_fltYValue;                //Y轴值



    }
}
