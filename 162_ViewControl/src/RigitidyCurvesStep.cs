/*
 * Lists the two stages the panel switches between: parameter setup and result display.
 */
using Algorithm;
using Common;

namespace ViewControl
{
    public enum RigitidyCurvesStep
    {
        ParamSetup,//参数设置
        Result//刚度结果
    };
}
