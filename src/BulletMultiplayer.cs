/*
 * A networked bullet that moves right at a fixed speed, with only the owning copy reacting to
 * triggers. That copy asks the server to play a pipe's open animation and to despawn the bullet
 * through the controller that fired it.
 */
using UnityEngine;
using Unity.Netcode;

public class BulletMultiplayer : NetworkBehaviour
{
    [SerializeField] private float speed = 20f;
    public ControllerMultiplayer parent;
    [SerializeField] private Rigidbody2D rb;

    // Start is called before the first frame update
    void Start()
    {
        rb.velocity = transform.right * speed;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only the owner reports hits, so copies of the bullet on other peers do not send
        // duplicate RPCs.
        if (!IsOwner)
        {
            return;
        }

        if(collision.name == "Spring")
        {
            Transform pipe = collision.gameObject.transform.parent;
            StartAnimationServerRpc(pipe.GetComponent<NetworkObject>());
        }

        if (collision.name != "Middle")
        {
            // The despawn goes through parent so the bullet is also removed from that controller's
            // spawnedBullet list.
            parent.DestroyServerRpc(GetComponent<NetworkObject>());
        }
    }

    [ServerRpc(RequireOwnership = false)]
    private void StartAnimationServerRpc(NetworkObjectReference networkObject)
    {
        if(networkObject.TryGet(out NetworkObject target))
        {
            target.GetComponent<Animator>().SetTrigger("OpenPipe");
        }
    }
}
