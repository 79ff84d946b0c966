/*
 * While the linked Movement is disabled, slides the map left at 3 units per second and sets
 * isSpawnerOn, and deactivates the map once it passes x -50.
 */
using UnityEngine;

public class MoveGrid : MonoBehaviour
{
    [SerializeField] private GameObject map;
    [SerializeField] private Movement move;
    public bool isSpawnerOn;

    // Update is called once per frame
    void Update()
    {
        if(!move.enabled)
        {
            map.transform.position += Vector3.left * 3 * Time.deltaTime;
            isSpawnerOn = true;
        }

        if(map.transform.position.x < -50 )
        {
            map.SetActive(false);
        }
    }
}
