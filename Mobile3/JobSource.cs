/*
 * Job sources with fixed integer values from 0 to 13; Web, being 0, is the default.
 */
namespace Mobile3
{
    public enum JobSource
    {
        Web = 0,
        Zip = 1,
        Ftp = 2,
        Speakeasy = 3,
        Email = 4,
        Mobile = 5,
        Fax = 6,
        ECom = 7,
        Phone = 8,
        Other = 9,
        External = 10,
        IPhone = 11,
        Android = 12,
        UWP = 13
    }
}
