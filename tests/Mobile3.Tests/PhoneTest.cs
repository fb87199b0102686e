using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mobile3.Tests
{
    /// <summary>
    /// A new phone with an empty data folder for each test; disposed with the test.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "mobile3-phone-" + Guid.NewGuid().ToString("N"));
        Phone.Phone _phone;

        protected Phone.Phone Phone => _phone ??= new Phone.Phone(DataFolder);

        public virtual void Dispose()
        {
            var crash = _phone == null ? null : AndroidHost.Device.MainThread.Crash;
            _phone?.Dispose();
            if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
            // What the app threw on its main thread and nothing caught would have closed it.
            Assert.Null(crash);
        }
    }
}
