// Stand-in for the networking library's Photon.MonoBehaviour: the engine's MonoBehaviour as base of the network scripts.
namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}
