/*
 * Tracks whether the character is alive, killing it once if the Character-tagged object leaves the
 * y range -25 to 35 or if this object touches a Pipe or Trap. Death plays a sound, turns the
 * sprite upside down and shows game over through the RestartLevel on the Logic object, and
 * Controller and Movement read isAlive to ignore input.
 */
using UnityEngine;
using UnityEngine.UI;

public class Die : MonoBehaviour
{
    private Transform character;
    public bool isAlive = true;
    private RestartLevel restartLevel;
    [SerializeField] private AudioSource deathSoundEffect;

    private void Start()
    {
        character = GameObject.FindGameObjectWithTag("Character").transform;
        restartLevel = GameObject.FindGameObjectWithTag("Logic").GetComponent<RestartLevel>();
    }

    private void Update()
    {
        if(character.transform.position.y > 35 || character.transform.position.y < -25)
        {
            if (isAlive)
                Dead();
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Pipe") && isAlive)
        {
            Dead();
        }

        if (collision.gameObject.CompareTag("Trap") && isAlive)
        {
            Dead();
        }
    }

    private void Dead()
    {
        isAlive = false;
        deathSoundEffect.Play();
        Flip();
        restartLevel.ShowGameOver();        
    }

    private void Flip()
    {
        Vector3 scaler = transform.localScale;
        // Assigning -1 instead of negating keeps the sprite upside down whatever its y scale was.
        scaler.y = -1;
        transform.localScale = scaler;
    }
}
