using System.Collections;

namespace eProtection.Serv.Interface
{
    /// <summary>
    /// The service's side of the IPC contract; eProtection.Serv.Main.Main implements it and
    /// eProtection.Client.Client calls it.
    /// </summary>
    public interface IeProtectionServ
    {
        bool IsSuperUserLoggedOn { get; }
        bool LogOn();
        ArrayList aryGetSetExceptionList { get; set; }
        string strNxBitSetting { get; set; }
    }

    /// <summary>
    /// Marks the client side of the IPC contract.
    /// </summary>
    public interface IeProtectionClient
    {
    }
}
