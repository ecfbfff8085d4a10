using System.IO;

namespace ViewControl.Source.CursorFiles
{
    /// <summary>
    /// The pen cursor GongliBiaoControl shows over a cursor value box (PenCursor.cur, embedded).
    /// </summary>
    internal static class Resource
    {
        internal static byte[] PenCursor
        {
            get
            {
                using (Stream s = typeof(Resource).Assembly.GetManifestResourceStream("ViewControl.Source.CursorFiles.PenCursor.cur"))
                using (MemoryStream ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }
    }
}
