/*
 * Flying controls for the campaign character. Space flaps, W plays a sound and fires a bullet from
 * the spawn point, and S starts landing, all only while the linked Die reports the character
 * alive. Three seconds after landing starts, if canLand is set, control passes to Movement and the
 * help text changes to ground controls.
 */
using UnityEngine;
using TMPro;

public class Controller : MonoBehaviour
{
    [SerializeField] private float flapStrenght = 10f;

    [SerializeField] private Transform spawnPoint;
    [SerializeField] private GameObject bullet;
    [SerializeField] private TextMeshProUGUI movementText;

    [SerializeField] private AudioSource flySoundEffect;
    [SerializeField] private AudioSource shootSoundEffect;

    private Rigidbody2D rb;
    private Animator anim;
    [SerializeField] private Die isDead;
    /// <summary>
    /// Seconds left after S is pressed, counting down only while isFly is false.
    /// </summary>
    private float timer = 3f;
    [SerializeField] private bool canLand;
    private bool isFly = true;
    
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space) && isDead.isAlive)
        {
            flySoundEffect.Play();
            rb.velocity = Vector2.up * flapStrenght;
        }

        if (Input.GetKeyDown(KeyCode.W) && isDead.isAlive)
        {
            shootSoundEffect.Play();
            Shoot();
        }

        if(Input.GetKeyDown(KeyCode.S) && isDead.isAlive)
        {
            anim.SetTrigger("ShowFoots");
            isFly = false;
        }
        
        if(!isFly)
            timer -= Time.deltaTime;

        // Without canLand the timer keeps falling below zero and the handoff never happens.
        if (timer < 0 && canLand)
        {
            GetComponent<Movement>().enabled = true;
            movementText.text = "A/D - move \n\nSpacebar - jump";
            GetComponent<Controller>().enabled = false;
        }
    }

    private void Shoot()
    {
        Instantiate(bullet, spawnPoint.position, transform.rotation);
    }
}
