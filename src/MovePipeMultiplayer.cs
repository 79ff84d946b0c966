/*
 * Each peer moves its copy of the pipe left at moveSpeed, and once the pipe is past x -35 it asks
 * the server to despawn and destroy it.
 */
using UnityEngine;
using Unity.Netcode;

public class MovePipeMultiplayer : NetworkBehaviour
{
    [SerializeField] private float moveSpeed = 5f;

    private float deadZone = -35f;
    // Update is called once per frame
    void Update()
    {
        transform.position += Vector3.left * moveSpeed * Time.deltaTime;

        if( transform.position.x < deadZone)
        {
            // This request repeats every frame on every peer until the pipe is gone.
            DestroyPipeServerRpc();
        }
    }

    [ServerRpc(RequireOwnership = false)]
    private void DestroyPipeServerRpc()
    {
        gameObject.GetComponent<NetworkObject>().Despawn(true);
        Destroy(gameObject);
    }
}
