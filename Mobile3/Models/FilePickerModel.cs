/*
 * Carries a picked file's name together with its whole content as bytes.
 */
namespace Mobile3.Models
{
    public class FilePickerModel
    {
        public string Filename { get; set; }
        public byte[] Bytes { get; set; }
    }
}
