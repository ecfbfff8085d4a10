using System;
using System.Drawing;

namespace DHMedia
{
    /// <summary>
    /// Disposable contract for opening a media file, reporting its length and fetching a frame by
    /// position.
    /// </summary>
    public interface IMedia : IDisposable
    {
        long Length { get;  }

        double TimeLength { get; }

        void Open( string fileName );

        void Close();

        Bitmap GetFrame(long pos);

    }
}
