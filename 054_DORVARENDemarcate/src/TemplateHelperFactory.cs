using System;

namespace DORVAREN.Demarcate
{
	/// <summary>
	/// 模板帮助类工厂
	/// </summary>
	public sealed class TemplateHelperFactory
	{
		/// <summary>
		/// 生成标准整型类模板帮助类工厂
		/// </summary>
		/// <returns>标准整型类模板帮助类</returns>
		public static DecmarcateTemplateHelper<int, int> CreateIntegerTemplateHelper()
		{
			// Both scope and standard text are parsed with Convert.ToInt32, so a non-integer value
			// in the file throws during reading.
			return TemplateHelperFactory.CreateTemplateHelper<int, int>(Convert.ToInt32, Convert.ToInt32);
		}

		/// <summary>
		/// 创建模板帮助类
		/// </summary>
		/// <typeparam name="T">测量范围类型</typeparam>
		/// <typeparam name="K">标准类型</typeparam>
		/// <param name="scopeConverter">测量范围转换函数</param>
		/// <param name="standardConverter">标准转换函数</param>
		/// <returns>模板帮助类</returns>
		public static DecmarcateTemplateHelper<T, K> CreateTemplateHelper<T, K>(Converter<string, T> scopeConverter, Converter<string, K> standardConverter)
		{
			DecmarcateTemplateHelper<T, K> result = new DecmarcateTemplateHelper<T, K>();
			result.ScopeConverter = scopeConverter;
			result.StandardConverter = standardConverter;
			return result;
		}
	}
}
