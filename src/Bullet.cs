/*
 * Moves along its right axis at a fixed speed from Start, and any trigger it enters destroys it
 * unless that trigger is named Middle.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] private float speed = 20f;
    [SerializeField] private Rigidbody2D rb;

    // Start is called before the first frame update
    void Start()
    {
        rb.velocity = transform.right * speed;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.name == "Spring")
        {
            Transform pipe = collision.gameObject.transform.parent;
            pipe.GetComponent<Animator>().SetTrigger("OpenPipe");
        }

        // A Spring hit opens the parent pipe and still destroys the bullet, while Middle lets it
        // pass through.
        if(collision.name != "Middle")
        {
            Destroy(gameObject);
        }
    }
}
