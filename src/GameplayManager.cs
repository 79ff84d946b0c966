/*
 * Spawns pipes on a timer. The owner counts time and, after spawnRate seconds, asks the server to
 * create and network-spawn a pipe at this object's x and at a random height within heightOffset of
 * its y.
 */
using UnityEngine;
using Unity.Netcode;

public class GameplayManager : NetworkBehaviour
{
    [SerializeField] private float spawnRate = 4f;
    private float timer = 0f;
    [SerializeField] private float heightOffset = 10f;
    [SerializeField] private GameObject prefab;

    // Update is called once per frame
    void Update()
    {
        if (!IsOwner) { return; }

        if (timer < spawnRate)
        {
            timer += Time.deltaTime;
        }
        else
        {
            SpawnPipeServerRpc();
            timer = 0f;
        }
    }

    [ServerRpc(RequireOwnership = false)]
    private void SpawnPipeServerRpc()
    {
        // With this object at y 0 and heightOffset 10, pipes appear between y -10 and 10.
        float min = transform.position.y - heightOffset;
        float max = transform.position.y + heightOffset;
        GameObject temp = Instantiate(prefab, new Vector3(transform.position.x, Random.Range(min, max), 0), transform.rotation);
        temp.GetComponent<NetworkObject>().Spawn();
    }
}
