using System.IO;

namespace FENNORIX.ServerComm.Data
{
    /// <summary>
    /// Data provided by the user in order to post an image to the wall
    /// </summary>
    public class ImageUpload
    {
        /// <summary>
        /// Image to be uploaded
        /// </summary>
        public Stream Payload;
        /// <summary>
        /// Name of the stream
        /// </summary>
        public string Filename;

        /// <summary>
        /// The stream is stored, not copied; the caller keeps ownership and must keep it open until
        /// the upload has read it.
        /// </summary>
        public ImageUpload(Stream Payload, string Filename) {
            this.Payload = Payload;
            this.Filename = Filename;
        }
    }
}
