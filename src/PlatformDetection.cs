using System.Windows.Forms;

namespace Yukon
{
    /// <summary>
    /// What the device offers the program.
    /// </summary>
    static class PlatformDetection
    {
        /// <summary>
        /// A pointing device stands for the touch screen.
        /// </summary>
        public static bool IsTouchScreen()
        {
            return SystemInformation.MousePresent;
        }
    }
}
