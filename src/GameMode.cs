/*
 * Names the game's phases; the title screen hands over to Zapfing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public enum GameMode
{
    Title, Zapfing, Throwing, ThrowingFinished, GameOver
}
