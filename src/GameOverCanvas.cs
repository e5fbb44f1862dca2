/*
 * Shows the final score in its text, then reloads the active scene on any key once it has been
 * enabled for more than 2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOverCanvas : MonoBehaviour {

    private float _lockTime;

    public void SetScore(int score) {
        Text text = GetComponentInChildren<Text>();
        // Replaces the |P| placeholder, so a second call finds nothing left to replace.
        text.text = text.text.Replace("|P|", score.ToString("0"));
    }

    private void OnEnable()
    {
        _lockTime = 0;
    }

    void Update () {
        _lockTime += Time.deltaTime;
        if (Input.anyKeyDown && _lockTime > 2) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
        
    }
}
