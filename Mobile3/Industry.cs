/*
 * Industry categories with fixed integer values; Other, being 0, is the default.
 */
namespace Mobile3
{
    public enum Industry
    {
        Other = 0,
        Insurance = 1,
        LawEnforcement = 2,
        Legal = 3,
        ProtectiveServices = 4,
        Government = 5,
        Axon = 6,
        FinancialServices = 7
    }
}
