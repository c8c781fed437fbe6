using UnityEngine;

/// <summary>
/// Component slot for saving game state; BaaSManager keeps a reference but nothing uses it yet.
/// </summary>
public class PersistenceBehaviour : MonoBehaviour
{
}
