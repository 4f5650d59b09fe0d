/*
 * Names the four system DEP policy values by number, 0 through 3, with AlwaysOn at 1.
 */
using System.Security.Permissions;
using System.Security.Principal;
using Microsoft.Win32;

using eProtection;
using System.Management;


namespace eSecurity
{
    internal enum DepSetting
    {
        AlwaysOff = 0,
        OptIn = 2,
        OptOut = 3,
        AlwaysOn = 1
    }
}
