using UnityEngine;

/// <summary>
/// Holds a player reference but does nothing per frame.
/// </summary>
public class CameraController : MonoBehaviour
{
    [SerializeField] private GameObject player;

    // Update is called once per frame
    void Update()
    {
    }
}
