namespace Channel
{
    public partial class ParamShowDefine
    {
        /// <summary>
        /// 参数的显示方式(ShowParamInfo.ShowType)
        /// </summary>
        public enum Param_Type
        {
            EditParam = ShowParamInfo.SHOW_TYPE_EDIT,   //编辑框
            ListParam = ShowParamInfo.SHOW_TYPE_COMBOX  //下拉列表
        }
    }
}
