/*
 * Defines ParamType, an int-backed enum whose one member, IsAlarmResponse, equals 0.
 */
using Display;
using Common;
using System.Windows.Controls;

namespace ViewControl
{
    public enum ParamType : int
    { 
        IsAlarmResponse,
    }  

}
