// Stand-in for Photon PUN (classic API): PhotonView, its id and owner, and RPCs. An RPC whose targets
// include the local player runs the [PunRPC] method of that name on this object at once, with the
// PhotonMessageInfo as last argument when the method takes one; other clients get nothing yet.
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
        if (target == PhotonTargets.Others) return;
        var info = new PhotonMessageInfo(PhotonNetwork.player, this);
        foreach (var behaviour in GetComponents<MonoBehaviour>())
            foreach (var method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true)) continue;
                var types = method.GetParameters();
                var args = types.Length == parameters.Length + 1 && types[^1].ParameterType == typeof(PhotonMessageInfo)
                    ? parameters.Append(info).ToArray() : parameters;
                if (types.Length == args.Length) method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
    }
}
