namespace eProtection.Serv.Main
{
    using System;
    using System.IO;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Runtime.Serialization.Formatters;
    using System.Threading;

    /// <summary>
    /// Starts the service: Main behind ipc://eProtectionServ26/eProtection until it is ended.
    /// </summary>
    public class ServStart
    {
        static void Main()
        {
            // strNxBitSetting runs bcdDumpData.bat and reads bcdData.txt by relative path.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            System.Collections.IDictionary props = new System.Collections.Hashtable();
            props["portName"] = "eProtectionServ26";
            BinaryServerFormatterSinkProvider serverProv = new BinaryServerFormatterSinkProvider();
            serverProv.TypeFilterLevel = TypeFilterLevel.Full;
            IpcChannel ipChannel = new IpcChannel(props, new BinaryClientFormatterSinkProvider(), serverProv);
            ChannelServices.RegisterChannel(ipChannel, false);
            // With Singleton, one Main instance, created on the first call, answers every client,
            // so its fields are shared across all calls.
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(Main), "eProtection", WellKnownObjectMode.Singleton);

            // The main thread never returns and calls are served on other threads, so ending the
            // process is the only way to stop serving.
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
