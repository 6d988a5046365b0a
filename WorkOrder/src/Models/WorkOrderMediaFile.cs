/*
 * Holds a media file's path and its album path as settable strings.
 */
using System.IO;

namespace WorkOrder.Models
{
    public class WorkOrderMediaFile
    {
        public string Path { get; set; }

        public string AlbumPath { get; set; }

        public Stream GetStream()
        {
            return null;
        }
    }
}
