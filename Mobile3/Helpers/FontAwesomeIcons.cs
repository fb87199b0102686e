/*
 * Named one-character string constants that other code sets as text.
 */
namespace Mobile3.Helpers
{
    public static class FontAwesomeIcons
    {
        public const string MicrophoneAlt = "\uf3c9";
        public const string Save = "\uf0c7";
        public const string Edit = "\uf044";
    }
}
