using System.Threading.Tasks;

namespace Mobile3.Interfaces
{
    /// <summary>
    /// Playback works on one prepared file at a time. Play, Pause, Stop, SeekTo, Rewind and the
    /// position queries apply to the file last passed to PrepareAudio or PrepareAudioAsync. Callers
    /// must keep using the path returned from preparing, because it may differ from the input.
    /// Positions and durations are int milliseconds. PlayBeep and PlayBeepAsync are the only
    /// members that need no prior preparing.
    /// </summary>
    public interface IMediaPlayerService
    {
        /// <summary>
        /// Prepares an audio file for playback.
        /// After this has been called, Play, Pause and Stop can be used.
        /// </summary>
        /// <param name="filePath">The absolute file path to the audio file to play.</param>
        /// <returns>The path of the audio file that can be played. May be different than the input filePath.</returns>
        string PrepareAudio(string filePath);

        /// <summary>
        /// Prepares an audio file for playback.
        /// After this has been called, Play, Pause and Stop can be used.
        /// </summary>
        /// <param name="filePath">The absolute file path to the audio file to play.</param>
        /// <returns>The path of the audio file that can be played. May be different than the input filePath.</returns>
        Task<string> PrepareAudioAsync(string filePath);

        /// <summary>
        /// Starts playing the audio file that has been previously prepared using the PrepareAudio function.
        /// </summary>
        void Play();

        /// <summary>
        /// Pauses playing the audio file that has been previously prepared using the PrepareAudio function.
        /// </summary>
        void Pause();

        /// <summary>
        /// Stops playing the audio file that has been previously prepared using the PrepareAudio function.
        /// </summary>
        void Stop();

        /// <summary>
        /// Returns the current playback position in milliseconds.
        /// </summary>
        /// <returns>The current playback position in milliseconds.</returns>
        int CurrentPositionInMs();

        /// <summary>
        /// Returns the duration of the prepared audio file in milliseconds.
        /// </summary>
        /// <returns>The duration of the prepared audio file in milliseconds.</returns>
        int DurationInMs();

        /// <summary>
        /// Seeks to a specific time in the audio file.
        /// </summary>
        /// <param name="msec">The target playback position in milliseconds.</param>
        void SeekTo(int msec);

        /// <summary>
        /// Sets the playback position to the beginning of the audio file.
        /// </summary>
        void Rewind();

        /// <summary>
        /// Just like Play and Stop, this must immediately play an audible beep without any preparing.
        /// </summary>
        void PlayBeep();

        /// <summary>
        /// Just like Play and Stop, this must immediately play an audible beep without any preparing.
        /// </summary>
        Task PlayBeepAsync();
    }
}
