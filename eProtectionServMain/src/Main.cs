/*
 * A remotable object that reads and writes two machine-wide Windows settings: value entries under
 * the AppCompatFlags\Layers registry key, and the boot-configuration nx option. The nx option is
 * read by running bcdDumpData.bat, then scanning the bcdData.txt it leaves for a line starting
 * with "nx" and taking that line's last space-separated word. Test and the strNxBitSetting getter
 * both read it this way, but only Test stores the result in the StrNxBitSetting field. The setter
 * writes nx by running bcdedit.exe. LogOn and IsSuperUserLoggedOn always return true.
 */
namespace eProtection.Serv.Main
{
    using System;
    using System.Runtime.Remoting.Lifetime;
    using Microsoft.Win32;
    using System.Threading;
    using System.Diagnostics;
    using System.IO;
    using System.Collections;
    using eProtection.Serv.Interface;

    using System.Security.Principal;
    using eProtection.Serv;
    using System.Security.AccessControl;
    using System.Text.RegularExpressions;

    public class Main : MarshalByRefObject, IeProtectionServ, IDisposable
    {
        public Main() { }

        private ILease lease = null;

        /// <summary>
        /// Setting InitialLeaseTime to zero while the lease is still Initial gives it an infinite
        /// lifetime, so the remoted object is not collected by the lease manager; later calls reuse
        /// the cached lease.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            if (lease == null)
            {
                lease = (ILease)base.InitializeLifetimeService();
                
                if (lease.CurrentState == LeaseState.Initial)
                {
                    lease.InitialLeaseTime = TimeSpan.Zero;
                 }
            }
           
            return lease;
        }     
       
        ArrayList aryExceptionList = new ArrayList();
        public void Test()
        {
            try
            {
                string installPath = null;
                // If the key is absent, installPath stays null and the paths below reduce to
                // "\Service"; a missing InstallPath value throws, which the empty catch swallows.
                RegistryKey rkSyst= Registry.LocalMachine.OpenSubKey(@"SOFTWARE\alririo\eProtection", false);    
                if (rkSyst != null)
                {
                    installPath = rkSyst.GetValue("InstallPath").ToString();
                }
                ProcessStartInfo info = new ProcessStartInfo("bcdDumpData.bat");
                info.WorkingDirectory = installPath + "\\Service";
                info.WindowStyle = ProcessWindowStyle.Minimized;
                using (Process p = Process.Start(info))
                {
                    // Waiting for the batch file to exit makes sure bcdData.txt is written before
                    // it is read.
                    p.WaitForExit();
                }
                using (StreamReader sr = new StreamReader(installPath + "\\Service\\bcdData.txt"))
                {
                    string strData;
                    while ((strData = sr.ReadLine()) != null)
                    {
                        // A line like "nx    OptIn" has its last space just before "OptIn", so
                        // Substring yields "OptIn"; with no space, LastIndexOf gives -1 and the
                        // whole line is kept. The loop keeps going, so the last "nx" line wins.
                        if (strData.IndexOf("nx") == 0)
                        {
                            StrNxBitSetting = strData.Substring(strData.LastIndexOf(' ') + 1);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        public bool LogOn()
        {
            return true;
        }

        public bool IsSuperUserLoggedOn
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns a fresh list of two-element string arrays, each holding [value name, value
        /// data]; the list is empty if the key does not exist.
        /// </summary>
        public ArrayList aryGetSetExceptionList
        {
            get
            {
                ArrayList aryExceptionList = new ArrayList();
                string[] strGetSetdata;

                aryExceptionList.Clear();
                RegistryKey rkGetSet;

                rkGetSet = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers");
                if (rkGetSet != null)
                {
                    string[] names = rkGetSet.GetValueNames();

                    for (int i = 0; i < names.Length; i++)
                    {
                        strGetSetdata = new string[2];
                        strGetSetdata[0] = names[i];
                        strGetSetdata[1] = rkGetSet.GetValue(names[i]).ToString();
                        aryExceptionList.Add(strGetSetdata);
                    }
                    rkGetSet.Close();
                }
                return aryExceptionList;
                
            }
            // Replaces the key's contents: all existing values are deleted, then each pair is
            // written. Each element of value must be a string[] with at least two entries, or the
            // cast or index throws.
            set
            {
                string[] strGetSetdata;

                RegistryKey rkGetSet = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers",RegistryKeyPermissionCheck.ReadWriteSubTree);

                
                if (rkGetSet == null)
                {
                    // Creates the Layers subkey when missing, then reopens it writable for the
                    // steps below.
                    rkGetSet = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags", true);
                    rkGetSet.CreateSubKey("Layers");
                    rkGetSet.Close() ;
                    rkGetSet = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers", true);
                }
                string[] names = rkGetSet.GetValueNames();

                for (int i = 0; i < names.Length; i++)
                {
                    rkGetSet.DeleteValue(names[i]);
                }
                for (int i = 0; i < value.Count; i++)
                {
                   
                    strGetSetdata = (string[])value[i];
                        rkGetSet.SetValue(strGetSetdata[0].ToString(), strGetSetdata[1].ToString());
                }
                rkGetSet.Close();
               
            }
        }
        
        /// <summary>
        /// Holds "OptIn" until Test overwrites it with the value read from the dump.
        /// </summary>
        string StrNxBitSetting = "OptIn";
        public string strNxBitSetting
        {
            get
            {
                string nxValue = "";
                try
                {
                    ProcessStartInfo info = new ProcessStartInfo("bcdDumpData.bat");
                    info.WindowStyle = ProcessWindowStyle.Minimized;
                    Process.Start(info).Dispose();
                    // The batch file is not awaited; the fixed 5-second sleep stands in for
                    // completion, and bcdData.txt is read from the current working directory.
                    Thread.Sleep(5000);
                    using (StreamReader sr = new StreamReader("bcdData.txt"))
                    {
                        string strData;
                        while((strData = sr.ReadLine()) != null)
                        {
                            if (strData.IndexOf("nx") == 0)
                            {
                                nxValue = strData.Substring(strData.LastIndexOf(' ') + 1);
                                // Unlike Test, the first matching "nx" line is returned.
                                return nxValue;
                            }
                        }
                    }
                }
                catch
                {
                    // Any failure in starting, reading or parsing yields an empty string.
                    return nxValue;
                }
                return nxValue;
            }
            set
            {
                // Only a single run of letters is accepted after trimming, e.g. " AlwaysOn "
                // becomes "/Set nx AlwaysOn"; null, digits or inner spaces make the setter return
                // silently.
                if (value == null || !Regex.IsMatch(value.Trim(), "^[A-Za-z]+$"))
                {
                    return;
                }
                ProcessStartInfo info = new ProcessStartInfo("bcdedit.exe", "/Set nx " + value.Trim());
                info.WindowStyle = ProcessWindowStyle.Minimized;
                info.WorkingDirectory = System.Environment.SystemDirectory;
                // Dispose releases only the process handle; bcdedit keeps running and its result
                // is not checked.
                Process.Start(info).Dispose();
            }
        }
  
        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
