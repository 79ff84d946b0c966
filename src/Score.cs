/*
 * Adds points to a running total shown in scoreText and sets hitGoal once the total reaches goal;
 * hitGoal then stays true.
 */
using UnityEngine;
using TMPro;

public class Score : MonoBehaviour
{
    [SerializeField] private int goal = 10;
    [SerializeField] private TextMeshProUGUI scoreText;
    private int score;
    public bool hitGoal;

    public void AddScore(int points)
    {
        score += points;
        scoreText.text = score.ToString();

        // Reaching the goal starts the ground scrolling in.
        if (score >= goal)
        {
            hitGoal = true;
        }
    }
}
