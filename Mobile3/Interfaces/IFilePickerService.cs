using Mobile3.Models;
using System.Threading.Tasks;

namespace Mobile3.Interfaces
{
    /// <summary>
    /// Native pickers for images and audio. Each picker returns a FilePickerModel, not a bare path.
    /// ConvertHeicToJpg reports failure by returning false. Callers must check that result before
    /// using the JPEG path.
    /// </summary>
    public interface IFilePickerService
    {
        /// <summary>
        /// Displays the device's native gallery/image picker control to the user.
        /// </summary>
        /// <returns>The path to the selected image file.</returns>
        Task<FilePickerModel> GetImageFile();

        /// <summary>
        /// Displays the device's native audio picker control to the user.
        /// </summary>
        /// <returns>The path to the selected audio file.</returns>
        Task<FilePickerModel> GetAudioFile();

        /// <summary>
        /// Converts a HEIC image file to a JPEG.
        /// </summary>
        /// <param name="heicFilePath">The path of the HEIC file.</param>
        /// <param name="jpgFilePath">The target JPG file path.</param>
        /// <returns>True if the HEIC file was successfuly converted.</returns>
        bool ConvertHeicToJpg(string heicFilePath, string jpgFilePath);
    }
}
