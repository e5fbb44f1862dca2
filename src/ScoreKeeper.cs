/*
 * Keeps a running integer score and writes it into the Text on the same object; Awake shows the
 * initial 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreKeeper : MonoBehaviour
{
    private Text scoreText;
    private int score;

    public int Score => score;
    private void Awake()
    {
        scoreText = GetComponent<Text>();
        AddScore(0);
    }

    public void AddScore(int addScore)
    {
        score += addScore;
        scoreText.text = score.ToString("0");
    }
}
