/*
 * Debounces taps with one static flag shared by every caller.
 */
using System.Threading.Tasks;

namespace WorkOrder.Helpers
{
    public static class Utils
    {
        static bool clicked;

        public static bool IsConcurrentClick(int ms = 1500)
        {
            if (clicked)
                return true;
            clicked = true;
            // Clears the flag on a thread-pool continuation once ms elapses.
            Task.Delay(ms).ContinueWith((x) => clicked = false);
            return false;
        }

    }
}
