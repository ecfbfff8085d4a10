using System.Windows;

namespace Algorithm
{
	public class SignalValidation
	{
		public IsExistSourceSignalHandler IsSignalExist;
        /// <summary>
		/// 是否有效。
        /// </summary>
        public IsValidHandler IsSiganlValid;
        /// <summary>
        /// 获取信号索引是否valid。
        /// </summary>
        public QueryIndex QuerySiganlIndex;
		/// <summary>
		/// 得到目标信号。
		/// </summary>
		public GetDesSignal m_GetDesSignal;
		/// <summary>
		/// 目标信号改变单位。
		/// </summary>
		public DesSignalUnitChange m_DesSignalUnitChange;
		/// <summary>
		/// 所属组。
		/// </summary>
		private Group m_Group;

		/// <summary>
		/// 构造函数。
		/// </summary>
		/// <param name="group">所属的组。</param>
		public SignalValidation(Group group)
		{
			// The delegates are bound to this instance's methods, so callers reach the checks only
			// through these fields.
			IsSiganlValid += new IsValidHandler(IsValid);
			IsSignalExist += new IsExistSourceSignalHandler(IsExist);
			m_Group = group;
			QuerySiganlIndex = new QueryIndex(GetIndex);
		}

		/// <summary>
		/// 判断是否存在。
		/// </summary>
		/// <param name="signal">指定的信号。</param>
		/// <returns>是否存在。</returns>
		private bool IsExist(Signal signal)
		{
			// Without a group, no signal counts as existing.
			if (m_Group == null)
			{
				return false;
			}
			return m_Group.IsExistSourceSignal(signal);
		}

		/// <summary>
		/// 判断是否有效。
		/// </summary>
		/// <param name="signal">指定的信号。</param>
		/// <returns>是否有效。</returns>
		private bool IsValid(Signal signal)
		{
			// Every signal is accepted as valid.
			return true;
		}

        /// <summary>
        /// 当前索引。
        /// </summary>
        /// <returns>返回当前索引。</returns>
        private int GetIndex()
        {
            // The index reported is always 0.
            return 0;
        }
	}
}
