using System.Runtime.InteropServices;

namespace eSecurity
{
    /// <summary>
    /// Check XD Bit Support Function.
    /// </summary>
    public class CheckXDBit
    {
        /// <summary>
        /// The native call takes no arguments and returns an int whose meaning is set by the
        /// library; nothing shown here interprets it.
        /// </summary>
        [DllImport("XD_DLL.dll", EntryPoint = "XD", CallingConvention = CallingConvention.Winapi)]
        public static extern int XD();
    }


}
