using System.Threading.Tasks;

namespace Mobile3.Interfaces
{
    /// <summary>
    /// Records WAV audio. Callers must store the returned path, not the requested one, because the
    /// two may differ. Only RecordAsync takes a device id. GetCurrentAudioLevel returns a value
    /// from 0 to 1, which suits a level meter.
    /// </summary>
    public interface IRecorderService
    {
        /// <summary>
        /// Begin recording audio from the default microphone and saving it as a WAV file.
        /// </summary>
        /// <param name="filePath">Absolute file path of the audio file to save.</param>
        /// <returns>The real file path that the audio was saved to. This may differ from what was passed in.</returns>
        string Record(string filePath);

        /// <summary>
        /// Begin recording audio from the given recording device and saving it as a WAV file.
        /// </summary>
        /// <param name="filePath">Absolute file path of the audio file to save.</param>
        /// <param name="audioDeviceId">The id of the recording device to capture from.</param>
        /// <returns>The real file path that the audio was saved to. This may differ from what was passed in.</returns>
        Task<string> RecordAsync(string filePath, string audioDeviceId);

        /// <summary>
        /// Stops recording if recording is already in progress.
        /// </summary>
        void Stop();

        /// <summary>
        /// Gets the current level of the audio it is capturing. 1 is max, 0 is minimum
        /// </summary>
        double GetCurrentAudioLevel();
    }
}
