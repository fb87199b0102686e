/*
 * Declares device operations: sandbox folder and version lookup, posting a message with a token,
 * free disk space in bytes, audio conversion, a compression-progress query and listing recording
 * devices.
 */
using Mobile3.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mobile3.Interfaces
{
    public interface IDeviceService
    {
        string GetAppSandboxFolder();

        string GetVersion();

        Task<ServiceResponse> PostMessage(string url, string token, string message);

        ulong GetRemainingDiskSpaceInBytes();

        Task<ulong> GetRemainingDiskSpaceInBytesAsync();

        Task<string> ConvertAudio(string filePath);

        int GetCompressionProgress();

        Task<List<DeviceInformationModel>> GetAllRecordingDevices();
    }
}
