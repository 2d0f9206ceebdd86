// Stand-in for Photon PUN (classic API): PhotonView, its id and owner, and RPCs. Online, an RPC goes
// through the relay to the others (and back to the sender for AllViaServer; kept for later joiners
// for AllBuffered); an RPC whose targets include the local player and that does not go via the server
// runs the [PunRPC] method of that name on this object at once, with the PhotonMessageInfo as last
// argument when the method takes one.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
    int id;
    public int ownerId;

    public int viewID
    {
        get => id;
        set { id = value; ownerId = value / 1000; }
    }

    public bool isMine => ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient);

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        var client = PhotonNetwork.client;
        bool online = client.InRoom;
        if (online) client.SendRpc(viewID, methodName, target, parameters);
        if (target == PhotonTargets.Others || online && target == PhotonTargets.AllViaServer) return;
        Invoke(methodName, parameters, PhotonNetwork.player);
    }

    public static bool Exists(int viewId) => FindObjectsOfType<PhotonView>().Any(view => view.viewID == viewId);

    // Runs an RPC that came from the server on the live views of that id.
    public static void Deliver(int viewId, string methodName, object[] parameters, PhotonPlayer sender)
    {
        foreach (var view in FindObjectsOfType<PhotonView>())
            if (view.viewID == viewId) view.Invoke(methodName, parameters, sender);
    }

    void Invoke(string methodName, object[] parameters, PhotonPlayer sender)
    {
        var info = new PhotonMessageInfo(sender);
        foreach (var behaviour in GetComponents<MonoBehaviour>())
            foreach (var method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true)) continue;
                var types = method.GetParameters();
                var args = types.Length == parameters.Length + 1 && types[^1].ParameterType == typeof(PhotonMessageInfo)
                    ? parameters.Append(info).ToArray() : parameters.ToArray();
                if (types.Length != args.Length) continue;
                for (int i = 0; i < args.Length; i++)
                    if (args[i] != null && types[i].ParameterType.IsEnum) args[i] = Enum.ToObject(types[i].ParameterType, args[i]);
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
    }
}
