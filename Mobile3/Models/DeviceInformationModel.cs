/*
 * Carries an Id and a Name string for one device.
 */
namespace Mobile3.Models
{
    public class DeviceInformationModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
