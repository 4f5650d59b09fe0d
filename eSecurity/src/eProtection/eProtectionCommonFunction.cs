/*
 * Provides Windows helper checks. These cover whether the current user is an administrator, tested
 * either by scanning the token's groups through Advapi32 P/Invoke or through WindowsPrincipal
 * roles, and whether this machine is under management, tested either by running processes plus a
 * native call or by a registry flag. A number folded from the hardware UUID and appending
 * timestamped lines to a log file are also here. On both of its return paths, the token scan frees
 * the unmanaged buffer and the SID it allocates. Most public methods catch every exception and
 * return false, 0 or nothing, so callers can't tell a failure from a negative answer.
 */
using System;
using System.Text;
using System.Security.Principal;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Management;

namespace eProtection
{
    public class eProtectionCommonFunction
    {           
        /// <summary>
        /// Static property, so each read repeats the whole token scan; it is true when the builtin
        /// Administrators SID (S-1-5-32-544) appears anywhere in the current token's group list,
        /// and the Attributes of each entry are not examined.
        /// </summary>
        public static bool IsAdmin
        {
            get
            {
                // Sets the principal policy for the whole AppDomain, a side effect that outlasts
                // this call and applies to thread principals created there afterwards.
                AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);

                using (WindowsIdentity userIdentity = WindowsIdentity.GetCurrent())
                {
                    WindowsPrincipal userPrincipal = new WindowsPrincipal(userIdentity);

                    uint dwSize = 0;
                    bool bStatus = false;

                    // obtain size
                    bStatus = GetTokenInformation(
                        userIdentity.Token,
                        TOKEN_INFORMATION_CLASS.TokenGroup,
                        IntPtr.Zero,
                        dwSize,
                        out dwSize);

                    // The call above passes a null buffer and zero length only to learn the needed
                    // size in dwSize; its false result is expected and overwritten, and the buffer
                    // is sized to that count.
                    IntPtr pTokenInformation = System.Runtime.InteropServices.Marshal.AllocHGlobal((int)dwSize);

                    // The identifier authority is six big-endian bytes, so NT authority 5 goes in
                    // the last byte.
                    SID_IDENTIFIER_AUTHORITY SecurityNtAuthority;
                    SecurityNtAuthority.value = new byte[6];
                    SecurityNtAuthority.value[5] = SECURITY_NT_AUTHORITY;

                    IntPtr pBuiltInAdministratorsSID = IntPtr.Zero;
                    // Builds S-1-5-32-544 from two sub-authorities, 32 then 544; the other six are
                    // ignored because the count is 2, and the SID must be released with FreeSid.
                    bool bRetVal = AllocateAndInitializeSid(
                        ref SecurityNtAuthority,
                        2,
                        SECURITY_BUILTIN_DOMAIN_RID,
                        DOMAIN_ALIAS_RID_ADMINS,
                        0, 0, 0, 0, 0, 0,
                        out pBuiltInAdministratorsSID);

                    if (IsValidSid(pBuiltInAdministratorsSID))
                    {
                        // get some information

                        bStatus = GetTokenInformation(
                        userIdentity.Token,
                        TOKEN_INFORMATION_CLASS.TokenGroup,
                        pTokenInformation,
                        dwSize,
                        out dwSize);

                        if (bStatus == true)
                        {
                            // The native TOKEN_GROUPS begins with a 32-bit count read straight
                            // from the buffer; the managed struct's fixed array of 100 only
                            // locates where Groups starts, so a token with more groups is still
                            // scanned in full.
                            uint dwGroupCount = (uint)System.Runtime.InteropServices.Marshal.ReadInt32(pTokenInformation);
                            // The offset includes padding: on 64-bit the 4-byte count is followed
                            // by 4 bytes so pointer-sized entries start at 8.
                            IntPtr pGroups = (IntPtr)((Int64)pTokenInformation +
                            (Int64)System.Runtime.InteropServices.Marshal.OffsetOf(typeof(TOKEN_GROUPS), "Groups"));

                            uint ii = 0;
                            for (; ii < dwGroupCount; ii++)
                            {
                                SID_AND_ATTRIBUTES SidAndAttributes = (SID_AND_ATTRIBUTES)System.Runtime.InteropServices.Marshal.PtrToStructure(pGroups, typeof(SID_AND_ATTRIBUTES));

                                if (true == IsValidSid(SidAndAttributes.Sid) &&
                                    true == EqualSid(
                                    SidAndAttributes.Sid,
                                    pBuiltInAdministratorsSID))
                                {
                                    // This early exit frees both allocations itself because it
                                    // skips the cleanup below.
                                    FreeSid(pBuiltInAdministratorsSID);
                                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pTokenInformation);
                                    return true;
                                }
                                // Steps by the marshaled entry size: 16 bytes on 64-bit (pointer,
                                // int, padding), 8 on 32-bit.
                                pGroups = (IntPtr)((Int64)pGroups + Marshal.SizeOf(typeof(SID_AND_ATTRIBUTES)));
                            }

                        }
                    }

                    // Reached when the SID was invalid, the second query failed or no group
                    // matched.
                    FreeSid(pBuiltInAdministratorsSID);
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(pTokenInformation);
                }
                return false;


            }
        }

        /// <summary>
        /// Only sizes the marshaled Groups array; IsAdmin reads the real count from the buffer.
        /// </summary>
        public const int ANYSIZE_ARRAY = 100;
        public const int SECURITY_NULL_SID_AUTHORITY = 0;
        public const int SECURITY_WORLD_SID_AUTHORITY = 1;
        public const int SECURITY_LOCAL_SID_AUTHORITY = 2;
        public const int SECURITY_CREATOR_SID_AUTHORITY = 3;
        /// <summary>
        /// Used as the last authority byte; 32 and 544 below are the builtin Administrators
        /// sub-authorities.
        /// </summary>
        public const int SECURITY_NT_AUTHORITY = 5;
        public const int SECURITY_BUILTIN_DOMAIN_RID = 32;
        public const int DOMAIN_ALIAS_RID_ADMINS = 544;

        public int iHDSetting;
        public int iODDSetting;
        public int iFPYSetting;

        /// <summary>
        /// Matches the native layout of a SID pointer plus attribute flags; IsAdmin reads these one
        /// at a time from the token buffer.
        /// </summary>
        public struct SID_AND_ATTRIBUTES
        {
            public IntPtr Sid;
            public int Attributes;
        }

        public struct SID_IDENTIFIER_AUTHORITY
        {
            /// <summary>
            /// Marshals as six inline bytes, as the native struct passed by ref expects.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] value;
        }

        public struct TOKEN_GROUPS
        {
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 GroupCount;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = ANYSIZE_ARRAY)]
            public SID_AND_ATTRIBUTES[] Groups;
        }

        [DllImport("Advapi32.dll", SetLastError = true)]
        public static extern bool GetTokenInformation(
            IntPtr TokenHandle,
            TOKEN_INFORMATION_CLASS TokenInformationClass,
            IntPtr TokenInformation,
            uint TokenInformationLength,
            out uint ReturnLength);

        [DllImport("Advapi32.dll", SetLastError = true)]
        public static extern bool AllocateAndInitializeSid(
             ref SID_IDENTIFIER_AUTHORITY pIdentifierAuthority,
             byte nSubAuthorityCount,
             int dwSubAuthority0,
             int dwSubAuthority1,
             int dwSubAuthority2,
             int dwSubAuthority3,
             int dwSubAuthority4,
             int dwSubAuthority5,
             int dwSubAuthority6,
             int dwSubAuthority7,
             out IntPtr pSid);

        [DllImport("Advapi32.dll", SetLastError = true)]
        public static extern IntPtr FreeSid(IntPtr pSid);

        [DllImport("Advapi32.dll", SetLastError = true)]
        public static extern bool ConvertSidToStringSid(IntPtr Sid, string StringSid);

        [DllImport("Advapi32.dll", SetLastError = true)]
        public static extern bool EqualSid(IntPtr pSid1, IntPtr pSid2);

        /// <summary>
        /// Numbered from 1, so TokenGroup is 2, the class IsAdmin queries.
        /// </summary>
        public enum TOKEN_INFORMATION_CLASS
        {
            TokenUser = 1,
            TokenGroup,
            TokenPrivileges,
            TokenOwner,
            TokenPrimaryGroup,
            TokenDefaultDacl,
            TokenSource,
            TokenType,
            TokenImpersonationLevel,
            TokenStatistics,
            TokenRestrictedSids,
            TokenSessionId,
            TokenGroupsAndPrivileges,
            TokenSessionReference,
            TokenSandBoxInert,
            TokenAuditPolicy,
            TokenOrigin,
        }

        public struct TOKEN_USER
        {
            public SID_AND_ATTRIBUTES User;
        }

        [DllImport("Advapi32.dll", SetLastError = true)]
        public static extern bool IsValidSid(IntPtr pSid);

        /// <summary>
        /// Native export whose int result bCheckCurNodeStateInit treats as managed only when it is
        /// 1.
        /// </summary>
        [DllImport("awcomm.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int fnIsManaged();

        public eProtectionCommonFunction()
        {
            
        }

        /// <summary>
        /// Same question as IsAdmin, answered by WindowsPrincipal.IsInRole rather than a manual
        /// token scan.
        /// </summary>
        public bool CheckAdminPrivil()
        {
            WindowsIdentity userIdentity = WindowsIdentity.GetCurrent();
            WindowsPrincipal userPrincipal = new WindowsPrincipal(userIdentity);

            if (!userPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private bool bShowLog = true;

        /// <summary>
        /// True as soon as any of four process names is found, checked in order; an error while
        /// listing processes counts as false.
        /// </summary>
        private bool CheckLANScopeServ()
        {
            try
            {
                Process[] proc =
                    Process.GetProcessesByName("awServ");
                if (proc.Length > 0)
                {
                    return true;
                }

                proc =
                    Process.GetProcessesByName("admServ");
                if (proc.Length > 0)
                {
                    return true;
                }

                proc =
                    Process.GetProcessesByName("awTray");
                if (proc.Length > 0)
                {
                    return true;
                }

                proc =
                    Process.GetProcessesByName("admTray");
                if (proc.Length > 0)
                {
                    return true;
                }


                return false;
            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// Calls fnIsManaged only after one of those processes is found and accepts only exactly 1;
        /// if the native library can't be loaded, the exception is caught and the answer is false.
        /// </summary>
        public bool bCheckCurNodeStateInit()
        {
            try
            {
                if (CheckLANScopeServ())
                {
                    if (fnIsManaged() == 1)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads a flag under HKLM, read-only. A missing key or value makes the dereference throw,
        /// a non-numeric value makes Convert throw; both give false, as does any number but 1.
        /// </summary>
        public bool CheckCurrentNodeManaged()
        {

            try
            {
                using (RegistryKey manageStatusKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\alririo\\Empowering Technology 2.5\\Framework\\Plugins\\eLock", false))
                {
                    if (Convert.ToInt32(manageStatusKey.GetValue("ISManagedByLANScope").ToString()) == 1)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// Folds the WMI product UUID text into a number by treating its ASCII bytes as base-8
        /// digits, last character weighted 1; errors return 0, and so does a query that yields no
        /// objects.
        /// </summary>
        public long GetSystemUUID()
        {
            try
            {
                int len = 0;
                long result = 0;
                byte[] b;


                // Fallback text for an object without a UUID; after an earlier object supplied
                // one, that value is kept instead.
                string uuid = "FFFFFFFF";

                ASCIIEncoding ascii = new ASCIIEncoding();

                WqlObjectQuery query = new WqlObjectQuery("select * from Win32_ComputerSystemProduct");
                // Every returned object adds into the same result, so several objects sum.
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                using (ManagementObjectCollection queryObjs = searcher.Get())
                foreach (ManagementObject queryObj in queryObjs)
                {
                    if (queryObj["UUID"] != null)
                    {
                        uuid = queryObj["UUID"].ToString();
                        b = ascii.GetBytes(uuid.ToCharArray());
                        len = b.Length;
                        // Only the last eight bytes count; for a UUID ending in 12, '2' (50) adds
                        // 50 and '1' (49) adds 49 x 8 = 392.
                        if (len > 8)
                        {
                            for (int i = 0; i < 8; i++)
                            {
                                // Math.Pow gives a double, cast to long; the largest weight, 8^7 =
                                // 2097152, is exact.
                                result += b[len - i - 1] * (long)(Math.Pow(8, i));
                            }
                        }
                        else
                        {
                            // Shorter text uses every byte, still walking from the end.
                            for (int i = 0; i < b.Length; i++)
                            {
                                result += b[len - i - 1] * (long)(Math.Pow(8, i));
                            }
                        }

                    }
                    else
                    {
                        // Reads eight bytes from the front; with the default text each is 'F'
                        // (70), giving 70 x (1 + 8 + ... + 8^7) = 70 x 2396745 = 167772150.
                        b = ascii.GetBytes(uuid.ToCharArray());
                        for (int i = 0; i < 8; i++)
                        {
                            result += b[i] * (long)(Math.Pow(8, i));
                        }
                    }
                }

                return result;

            }
            catch
            {
                return 0;
            }
        }


        /// <summary>
        /// Writes one line: local time in the current culture's default format, a space, then the
        /// text, creating the file if absent; any I/O error is swallowed, so logging never throws
        /// to the caller.
        /// </summary>
        public void WriteLog(string strLogFileName, string strLog)
        {
            try
            {
                DateTime dtNow = DateTime.Now;
                StreamWriter writer;
                if (System.IO.File.Exists(strLogFileName))
                {
                    writer = System.IO.File.AppendText(strLogFileName);
                    writer.WriteLine(dtNow.ToString() + " " + strLog);
                    writer.Close();
                }
                else
                {
                    writer = System.IO.File.CreateText(strLogFileName);
                    writer.WriteLine(dtNow.ToString() + " " + strLog);
                    writer.Close();
                }
            }
            catch
            {
                ;
            }
        }
    }
}

/// <summary>
/// Values Enable 0, Disable 1, Undifined 2; declared outside the namespace, so it sits in the
/// global namespace and is internal by default.
/// </summary>
enum NXSetting
{
    Enable = 0,
    Disable = 1,
    Undifined = 2
}
