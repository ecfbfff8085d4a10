namespace Channel
{
    public partial class EndStoreParam
    {
        /// <summary>
        /// 结束方式：正常条件下的时间类型(0-日期 1-触发之后的时间 2-记录时间)
        /// </summary>
        public int StopMode
        {
            get { return GetTimeType(); }
            set { SetTimeType(value); }
        }

        //清除组时间条件
        protected void ResetAllTimeCondition()
        {
            m_TeamTimeCondition.Clear();
        }
    }
}
