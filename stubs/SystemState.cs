// Stand-in for the handheld's Microsoft.WindowsMobile.Status library: the device owner's name is
// this machine's user name.
using System;

namespace Microsoft.WindowsMobile.Status
{
    public class SystemState
    {
        public static string OwnerName
        {
            get { return Environment.UserName; }
        }
    }
}
