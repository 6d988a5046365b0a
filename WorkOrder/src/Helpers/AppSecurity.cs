/*
 * Keeps one static session token; any non-blank token means signed in.
 */
namespace WorkOrder.Helpers
{
    public static class AppSecurity
    {
        public static string Token { get; set; }

        public static bool IsAuthenticated => !string.IsNullOrWhiteSpace(Token);
    }
}
