using ObdeVio;
using System.Windows;

namespace ParamSetup
{
    /// <summary>
    /// Trig samples on a trigger; Continue samples continuously.
    /// </summary>
    enum DHSampleMode { Trig, Continue };     // 采样模式  Trig: 触发  Continue: 连续
}
