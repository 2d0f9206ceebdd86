// Stand-in for Photon PUN (classic API): the behaviour base that reaches its object's PhotonView.
namespace Photon
{
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}
