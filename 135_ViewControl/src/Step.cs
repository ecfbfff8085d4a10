/*
 * Names the five pages; each byte value, 0 to 4, is that page's index in MainPanel's featureViews.
 */
namespace ViewControl
{
    /// <summary>
    /// 参数设置－Step1，扫频－Step2，控制－Step3，计算阻尼比-Step4，模态质量指示－Step5
    /// </summary>
    public enum Step : byte
    {
       ParameterSet,
       SweepFreq,
       ControlSet,
       CalDamp,
       CalModalQuality
    }
}
