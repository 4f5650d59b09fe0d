/*
 * Forwards queries and settings to the eProtection service over .NET remoting IPC. The static
 * constructor registers a client IPC channel before any instance exists, each constructor gets a
 * proxy to the fixed service URL, and the members delegate to it. Deriving from MarshalByRefObject
 * with an endless lease lets the service hold it remotely.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Security.Principal;
using Microsoft.Win32;
using System.Collections;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Lifetime;
using eProtection.Serv.Interface;

namespace eProtection.Client
{
    public class Client : System.MarshalByRefObject, eProtection.Serv.Interface.IeProtectionClient
    {
        static Client()
        {

            if (ipCh == null)
            {
                System.Collections.IDictionary clientProps = new System.Collections.Hashtable();
                clientProps["name"] = "ipc eProtection";
                // A fresh GUID gives each process its own port name, so clients don't collide.
                clientProps["portName"] = Guid.NewGuid().ToString();

                clientProps["connectionTimeout"] = 500;
                SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);

                // The Administrators name is resolved at runtime to match the system language;
                // only its members may connect.
                clientProps["authorizedGroup"] = sid.Translate(typeof(NTAccount)).ToString();
                BinaryServerFormatterSinkProvider serverProv = new BinaryServerFormatterSinkProvider();
                // Full lets incoming calls carry any serializable type, not only the low-level
                // set.
                serverProv.TypeFilterLevel = TypeFilterLevel.Full;
                BinaryClientFormatterSinkProvider clientProv = new BinaryClientFormatterSinkProvider();

                IpcChannel ipChannel = new IpcChannel(clientProps, clientProv, serverProv);
                try
                {
                    // Any registration error is swallowed.
                    ChannelServices.RegisterChannel(ipChannel, true);

                }
                catch { }
            }
        }

        private static IpcChannel ipCh = null;
        private IeProtectionServ serv = null;



        //
        // Konstruktor
        // 
        public Client()
        {
            try
            {
                // GetObject only builds a proxy without contacting the server, so a missing
                // service shows up at the first member call, not here.
                serv = (IeProtectionServ)Activator.GetObject(typeof(IeProtectionServ), "ipc://eProtectionServ26/eProtection");
            }
            catch
            {
                serv = null;
            }

            

        }




        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();

            if (lease.CurrentState == LeaseState.Initial)
            {
                // A zero initial lease time means the lease never expires.
                lease.InitialLeaseTime = TimeSpan.Zero;
            }
            return lease;
        }     




        public bool IsSuperUserLoggedOn
        {
            get
            {
                // Without a proxy the answer is false, not an exception.
                if(serv != null)
                    return serv.IsSuperUserLoggedOn;
                return false;
            }
        }



        //
        // Logged der eProtection User am System ein
        //
        public bool LogOn()
        {
            if(serv != null)
                return serv.LogOn();
            return false;
        }




        /// <summary>
        /// Unlike the members above, this and strNxBitSetting throw if no proxy was created.
        /// </summary>
        public ArrayList aryGetSetExceptionList
        {
            get
            {
                return serv.aryGetSetExceptionList;
            }
            set
            {
                serv.aryGetSetExceptionList = value;
            }
        }

        public string strNxBitSetting 
        {
            get
            {
                return serv.strNxBitSetting;
            }
            set
            {
                serv.strNxBitSetting = value;
            }
        }


    }
}
