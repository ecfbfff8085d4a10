namespace ObdeVio
{
    /// <summary>
    /// 多语言文本的 XAML 资源：{Binding [编号], Source={StaticResource MST_Language}} 取 MultiLanguage 的文本
    /// </summary>
    public class MST_Language
    {
        public string this[int id]
        {
            get { return MultiLanguage.GetText(id); }
        }
    }
}
