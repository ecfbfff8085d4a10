/*
 * Declares four enums: hand or auto data taking, Point or Ave values, the two calibration
 * libraries, and signal or balance display.
 */
using System;
using ObdeVio;
using System.Windows;
using CommonInterface;

namespace ViewControl
{
    public enum TakeDataWay
    {
        Hand = 0, Auto = 1
    }

    public enum ValueType
    {
        Point, Ave
    }

    public enum DemarcateLibWay
    {
        AccuracyDemarcateLib, //精度标定库
        TempZeroDemarcateLib,//零漂标定库
    }

    public enum DisplayDataType//显示前端板采集的信号值或者平衡值
    {
        SignalValue,
        BalanceValue,
    }
}
