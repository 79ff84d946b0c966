/*
 * Once x reaches -27 or less, each frame asks the server to move the object to (25, 0). The server
 * applies the move only if it owns the object.
 */
using UnityEngine;
using Unity.Netcode;

public class DieMultiplayer : NetworkBehaviour
{
    private float deadZone = -27f;

    // Update is called once per frame
    void Update()
    {
        if(transform.position.x <= deadZone)
        {
            DeadServerRpc();
        }
    }

    [ServerRpc(RequireOwnership = false)]
    private void DeadServerRpc()
    {
        if (IsOwner)
        {
            gameObject.GetComponent<NetworkObject>().transform.position = new Vector3(25f, 0f, 0f);
        }
    }
}
