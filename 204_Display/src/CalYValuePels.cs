/*
 * Y-axis label placement whose virtual GetYValuePels does nothing here.
 */
namespace Display
{
    public class CalYValuePels : CalValuePels//計算y軸文字位置(像素）
    {
        public virtual void GetYValuePels()//GetYValuePels()
        {
        }
    }
}
