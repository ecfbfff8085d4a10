/*
 * Formats byte counts as text with 1024-based units, either by calling the static methods directly
 * or through a one-way WPF binding converter whose Convert hands the bound value to FormatSize.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace ParamCommonControl
{
    public class FileSizeConverter : IValueConverter
    {
        public static string FormatSize(long fileSize)

        {

            // Each branch divides by its unit size and prints two decimals in the current culture:
            // 1536 gives 1.50 KB, while anything below 1024 stays a whole count, such as 1023 B.
            if (fileSize < 1024L)

            {

                return fileSize + " B";

            }

            else if (fileSize < 1024L * 1024L)

            {

                double d = fileSize / 1024.0;

                return d.ToString("f2") + " KB";

            }

            else if (fileSize < 1024L * 1024L * 1024L)

            {

                double d = fileSize / 1048576.0;

                return d.ToString("f2") + " MB";

            }

            else

            {

                // There is no unit above GB, so 2 TB, which is 2199023255552 bytes, shows as
                // 2048.00 GB.
                double d = fileSize / 1073741824.0;

                return d.ToString("f2") + " GB";

            }

        } 

        public static string FormatSizeBaseM(long fileSize)
        {
          
            // The input is already counted in megabytes: 512 shows as 512 MB and 2048 as 2.00 GB.
            if (fileSize < 1024L)
            {
                return fileSize + " MB";
            }
            else
            {
                double d = fileSize / 1024.0;
                return d.ToString("f2") + " GB";
            }
        }


        //public interface:
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a boxed long, because unboxing to long fails for any other
            // type, int included.
            return FormatSize((long)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {

            return null;
        }
    }
}
