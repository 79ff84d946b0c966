/*
 * Ground controls for the campaign character, which parent the main camera to it at start.
 * Horizontal input sets velocity in FixedUpdate and flips the sprite toward the movement, and
 * Space jumps when a circle cast finds jumpable ground. If canFly is set, S starts a three-second
 * countdown, after which Controller is enabled, this component disables itself and the help text
 * changes to flight controls.
 */
using TMPro;
using UnityEngine;

public class Movement : MonoBehaviour
{
    private Rigidbody2D rb;
    private float dirX;
    private CircleCollider2D coll;
    [SerializeField] private LayerMask jumpableGround;
    /// <summary>
    /// Flip runs for rightward input while this is true and for leftward input while it is false,
    /// so false goes with facing right.
    /// </summary>
    private bool facingRight;
    private Animator anim;
    [SerializeField] private Die isDead;
    private float strenghtJump = 25f;
    private float speed = 10f;
    [SerializeField] private bool canFly;
    [SerializeField] private TextMeshProUGUI movementText;
    private float timer = 3f;
    public bool isLanding;

    [SerializeField] private AudioSource jumpSoundEffect;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        coll = GetComponent<CircleCollider2D>();
        anim = GetComponent<Animator>();
        GameObject.FindGameObjectWithTag("MainCamera").transform.SetParent(this.gameObject.transform);
    }

    // Update is called once per frame
    void Update()
    {
        dirX = Input.GetAxisRaw("Horizontal");

        if(Input.GetKeyDown(KeyCode.Space) && IsGrounded() && isDead.isAlive)
        {
            jumpSoundEffect.Play();
            rb.velocity = Vector2.up * strenghtJump;
        }

        if(Input.GetKeyDown(KeyCode.S) && isDead.isAlive && canFly)
        {
            anim.SetTrigger("HideFoots");
            isLanding = true;
        }

        // Unlike Controller, the handoff below has no extra flag, because canFly gates only the S
        // press.
        if (isLanding)
            timer -= Time.deltaTime;

        if (timer < 0)
        {
            GetComponent<Controller>().enabled = true;
            movementText.text = "Spacebar - fly \n\nW - shoot";
            GetComponent<Movement>().enabled = false;
        }
    }

    private void FixedUpdate()
    {
        //Movement
        if(isDead.isAlive)
        {
            if (dirX > 0 && facingRight)
            {
                Flip();
            }
            else if (dirX < 0 && !facingRight)
            {
                Flip();
            }

            rb.velocity = new Vector2(dirX * speed, rb.velocity.y);
        }
    }

    private bool IsGrounded()
    {
        // The radius of 2 is fixed and does not follow the collider's size, so resizing the
        // character does not change ground detection.
        return Physics2D.CircleCast(coll.bounds.center, 2f, Vector2.down, .3f, jumpableGround);
    }

    private void Flip()
    {
        facingRight = !facingRight;
        Vector3 scaler = transform.localScale;
        scaler.x *= -1f;
        transform.localScale = scaler;
    }
}
