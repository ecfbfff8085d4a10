namespace Display
{
    //﻿数据生成 X坐标文字显示
    public class ICreateGetStringValue_XCoordValue_Builder
    {
        public MiddleData m_MiddleData = null;
        //子类重载
        public virtual GetStringValue CreateModel(BaseLineController singleline)
        {
            return null;
        }
    }
}
