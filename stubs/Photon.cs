// Stand-in for the Photon PUN classic networking API: an offline room with the local player alone,
// who is master. RPCs run at once on the view's object; nothing crosses a network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public struct PhotonMessageInfo { }

public class PhotonPlayer
{
    public PhotonPlayer(int id) { ID = id; }
    public int ID { get; }
}

public class PhotonStream
{
    private readonly Queue<object> data;

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        data = new Queue<object>(incomingData ?? new object[0]);
    }

    public bool isWriting { get; }
    public void SendNext(object obj) => data.Enqueue(obj);
    public object ReceiveNext() => data.Dequeue();
    public object[] ToArray() => data.ToArray();
}

public static class PhotonNetwork
{
    public static PhotonPlayer player { get; } = new PhotonPlayer(1);
    public static bool isMasterClient => true;
    /// <summary>
    /// Real PUN gives the server's shared clock here, but this stub returns the local Time.time.
    /// </summary>
    public static double time => Time.time;

    public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);
    public static void Destroy(PhotonView targetView) => UnityEngine.Object.Destroy(targetView.gameObject);
}

public class PhotonView : Photon.MonoBehaviour
{
    private static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    private static int lastId;
    private int id, owner;

    /// <summary>Allocated on first use when none was set.</summary>
    public int viewID
    {
        get => id != 0 ? id : viewID = ++lastId;
        set => views[id = value] = this;
    }

    public int ownerId { get => owner != 0 ? owner : PhotonNetwork.player.ID; set => owner = value; }
    public bool isMine => ownerId == PhotonNetwork.player.ID;

    private void Awake() => views[viewID] = this;

    public static PhotonView Find(int viewID) => views.TryGetValue(viewID, out var view) && view ? view : null;

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        foreach (var behaviour in GetComponents<UnityEngine.MonoBehaviour>())
            foreach (var method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(m => m.Name == methodName && m.IsDefined(typeof(PunRPC))))
                try
                {
                    // A method name with no [PunRPC] match is silently skipped here, where real
                    // PUN logs an error. AllBufferedViaServer also runs at once and is buffered
                    // nowhere.
                    method.Invoke(behaviour, parameters);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
    }

    public void RequestOwnership()
    {
        var oldOwner = new PhotonPlayer(ownerId);
        // Ownership changes at once here, while real PUN sends a request whose outcome depends on
        // the view's ownership-transfer option.
        ownerId = PhotonNetwork.player.ID;
        var viewAndPlayers = new object[] { this, PhotonNetwork.player, oldOwner };
        foreach (var behaviour in GetComponents<Photon.PunBehaviour>())
            behaviour.OnOwnershipTransfered(viewAndPlayers);
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnOwnershipTransfered(object[] viewAndPlayers) { }
    }
}
