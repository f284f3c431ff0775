using UnityEngine;

namespace JetFightSpace
{
    /// <summary>
    /// Derives from MonoBehaviour, not ShootPattern, and fires nothing.
    /// </summary>
    public class Boss8ShotPattern2 : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
