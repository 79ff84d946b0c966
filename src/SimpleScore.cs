using UnityEngine;
using TMPro;

/// <summary>
/// Score without a goal, for the endless level.
/// </summary>
public class SimpleScore : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI scoreText;
    private int score;

    public void AddScore(int points)
    {
        score += points;
        scoreText.text = score.ToString();
    }
}
