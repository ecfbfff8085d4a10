/*
 * Returns the lowercase text "true" or "false" for a Boolean.
 */
using System;

namespace OfficeReport.Excel
{
    public  static class BooleanExtended
    {
        public static string ToBooleanString(this Boolean b)
        {
            string str = (b == true) ? "true" : "false";
            return str;
        }
    }
}
