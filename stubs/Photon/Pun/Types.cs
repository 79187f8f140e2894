// Stand-in for PUN 2's small types: RPC targets, ownership and sync options, the [PunRPC] mark, callback interfaces, server settings.
using System;
using Photon.Realtime;

namespace Photon.Pun
{
    /// <summary>
    /// This enum lacks PUN's OthersBuffered and AllBufferedViaServer targets.
    /// </summary>
    public enum RpcTarget
    {
        All,
        Others,
        MasterClient,
        AllBuffered,
        AllViaServer
    }

    public enum OwnershipOption
    {
        Fixed,
        Takeover
    }

    public enum ViewSynchronization
    {
        Off,
        UnreliableOnChange
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    public interface IPunInstantiateMagicCallback
    {
        void OnPhotonInstantiate(PhotonMessageInfo info);
    }

    public interface IPunOwnershipCallbacks
    {
        void OnOwnershipRequest(PhotonView targetView, Player requestingPlayer);
        void OnOwnershipTransfered(PhotonView targetView, Player previousOwner);
    }

    public interface IPhotonViewCallback
    {
    }

    public interface IOnPhotonViewOwnerChange : IPhotonViewCallback
    {
        void OnOwnerChange(Player newOwner, Player previousOwner);
    }

    public class ServerSettings
    {
        public AppSettings AppSettings = new AppSettings();
    }

    /// <summary>
    /// This struct holds only the view, while PUN's PhotonMessageInfo also carries the sender and
    /// the send time.
    /// </summary>
    public struct PhotonMessageInfo
    {
        public readonly PhotonView photonView;

        internal PhotonMessageInfo(PhotonView view)
        {
            photonView = view;
        }
    }
}
