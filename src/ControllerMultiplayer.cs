/*
 * Networked player controller. The owning peer flaps its own Rigidbody2D on Space and asks the
 * server to shoot on W. The server spawns each bullet, records it in spawnedBullet, sets itself as
 * the bullet's parent, and despawns the bullet when it reports a hit through DestroyServerRpc.
 */
using System.Collections.Generic;
using UnityEngine;
using Unity.Netcode;

public class ControllerMultiplayer : NetworkBehaviour
{
    [SerializeField] private float flapStrenght = 10f;

    [SerializeField] private Transform spawnPoint;
    [SerializeField] private GameObject bullet;

    [SerializeField] private List<GameObject> spawnedBullet = new List<GameObject>();
    private Rigidbody2D rb;

    public override void OnNetworkSpawn()
    {
        base.OnNetworkSpawn();

        // The host keeps its placed position, and only a client that is not also host asks the
        // server to move it to (-7, 3).
        if (IsClient && !IsHost)
        {
            UpdatePositionServerRpc();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!IsOwner) { return; }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            rb.velocity = Vector2.up * flapStrenght;
        }

        if (Input.GetKeyDown(KeyCode.W))
        {
            ShootServerRpc();
        }
    }

    [ServerRpc(RequireOwnership = false)]
    private void ShootServerRpc()
    {
        GameObject temp = Instantiate(bullet, spawnPoint.position, transform.rotation);
        spawnedBullet.Add(temp);
        // parent is a plain field set only on the server's copy, which is also the bullet's owner
        // and the copy that calls back through it.
        temp.GetComponent<BulletMultiplayer>().parent = this;
        temp.GetComponent<NetworkObject>().Spawn();
    }

    [ServerRpc(RequireOwnership = false)]
    public void DestroyServerRpc(NetworkObjectReference bullet)
    {
        // Removes the bullet that hit; a bullet already despawned by an earlier hit is skipped.
        if (!bullet.TryGet(out NetworkObject hit)) { return; }
        GameObject temp = hit.gameObject;
        hit.Despawn(true);
        spawnedBullet.Remove(temp);
        Destroy(temp);
    }

    [ServerRpc(RequireOwnership = false)]
    private void UpdatePositionServerRpc()
    {
        transform.position = new Vector3(-7f, 3f, 0f);
    }
}
