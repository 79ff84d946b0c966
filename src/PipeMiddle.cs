/*
 * Awards one point when an object on layer 8 enters this trigger. The point goes to the Score on
 * the Logic-tagged object if there is one, otherwise to its SimpleScore.
 */
using UnityEngine;

public class PipeMiddle : MonoBehaviour
{
    private Score score;
    private SimpleScore simpleScore;

    private void Start()
    {
        score = GameObject.FindGameObjectWithTag("Logic").GetComponent<Score>();
        simpleScore = GameObject.FindGameObjectWithTag("Logic").GetComponent<SimpleScore>();
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Score takes priority, so if both components exist only Score is updated.
        if (score != null)
        {
            if (collision.gameObject.layer == 8)
            {
                score.AddScore(1);
            }
        }
        else if(simpleScore != null)
        {
            if (collision.gameObject.layer == 8)
            {
                simpleScore.AddScore(1);
            }
        }
    }
}
