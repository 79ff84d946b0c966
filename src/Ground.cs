/*
 * Once score.hitGoal is set, slides the map left at 3 units per second until its x is no longer
 * above -30.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
    [SerializeField] private Score score;
    [SerializeField] private GameObject map;

    // Update is called once per frame
    void Update()
    {
        if(score.hitGoal && map.transform.position.x > -30)
        {
            map.transform.position += Vector3.left * 3 *Time.deltaTime;
        }
    }
}
