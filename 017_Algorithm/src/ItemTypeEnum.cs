/*
 * Gives control kinds fixed codes: 0 none, 1 check box, 2 radio button.
 */
namespace Algorithm
{
    /// <summary>
    /// 控件类型
    /// </summary>
    public enum ItemTypeEnum
    {
        Null = 0,
        CheckBox = 1,
        RadioButton = 2,
    }
}
