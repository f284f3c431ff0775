using UnityEngine;

// A fighter's companion; the fighter keeps a reference, and InitPet does not create one yet.
public class Pet : MonoBehaviour
{
}
