/*
 * Wires the scene together in Start. It finds the panels, the thrower and the pour game, then
 * hooks static events. Finishing a pour switches to Throwing, a throw switches to
 * ThrowingFinished, and a hit or miss updates the beer panel, effects and score. SwitchMode shows
 * or hides canvases and enables or disables throwing for each GameMode. Update seats an alien at a
 * free table after each 10-second countdown. In ThrowingFinished, a Throw press starts another
 * pour, or shows game over when no beers remain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour {

    public GameObject HitEffect;
    public GameObject MissEffect;

	private Table[] AllTables;
    private List<Table> FreeTables = new List<Table>();
    private float remainingTimeToNextTable = 10f;

    private BarKeeperThrow thrower;
    private GameObject ZapfingGameObject;
    private GameMode CurrentGameMode = GameMode.Zapfing;
    private bool inputLock;

    private BeerPanel beerpanel;
    private ScoreKeeper scorekeeper;
    private Canvas scorekeeperCanvas;
    private GameOverCanvas gameover;

    // Use this for initialization
    void Start ()
    {
        gameover = FindObjectOfType<GameOverCanvas>();
        scorekeeper = FindObjectOfType<ScoreKeeper>();
        scorekeeperCanvas = scorekeeper.GetComponentInParent<Canvas>();
        beerpanel = FindObjectOfType<BeerPanel>();

        ZapfingGameObject = FindObjectOfType<BeerGame>().gameObject;
        // Added after BeerPanel's assigned handler, so the panel glass is filled before the mode
        // switch reads the score.
        BeerGame.OnZapfingFinished += () => {
            SwitchMode(GameMode.Throwing);
        };

        thrower = FindObjectOfType<BarKeeperThrow>();
        // The events below are assigned, not added to, so that after a reload only this scene's
        // objects handle them.
        BarKeeperThrow.OnThrow = () => {
            SwitchMode(GameMode.ThrowingFinished);
        };

        OrbitalObject.OnOrbitalObjectHitsPlanet = (orb)=> {
            Debug.Log("Orb hits planet!");
            beerpanel.RemoveOneBeer(false);
            Instantiate(MissEffect, orb.transform.position, Quaternion.identity);
        };

        OrbitalObject.OnOrbitalObjectHitsTable = (orb, table)=> {
            Debug.Log("Orb hits table!");
            Instantiate(HitEffect, orb.transform.position, Quaternion.identity);
            table.TableWasHit();
            beerpanel.RemoveOneBeer(true);

            Beer beer = orb.GetComponent<Beer>();
            if (beer != null) {
                // Quality holds the 0..100 pour score. The cast truncates it, so 29.6 adds 29.
                scorekeeper.AddScore((int)beer.Quality);
            }
        };

        AllTables = FindObjectsOfType<Table>();
        FreeTables.AddRange(AllTables);

        // The Contains check keeps a table from being listed twice.
        Table.OnAlienLeftTable = (table) => {
            if (!FreeTables.Contains(table))
            {
                FreeTables.Add(table);
            }
        };

        SwitchMode(GameMode.Title);
    }

    public void SwitchMode(GameMode mode) {

        if (mode == GameMode.Title) {
            scorekeeperCanvas.gameObject.SetActive(false);
            gameover.gameObject.SetActive(false);
            ZapfingGameObject.SetActive(false);
            thrower.ThrowingActive = false;
        }
        else if (mode == GameMode.Zapfing) {
            scorekeeperCanvas.gameObject.SetActive(false);
            gameover.gameObject.SetActive(false);
            ZapfingGameObject.SetActive(true);
            thrower.ThrowingActive = false;

        }
        else if (mode == GameMode.Throwing) {
            scorekeeperCanvas.gameObject.SetActive(true);
            gameover.gameObject.SetActive(false);
            thrower.ThrowingActive = true;
            // The thrown glass carries the score of the pour just finished.
            thrower.BeerQuality = BeerGame.sLastBeerScore;
            ZapfingGameObject.SetActive(false);
        }
        else if (mode == GameMode.ThrowingFinished) {
            gameover.gameObject.SetActive(false);
            thrower.ThrowingActive = false;
            // Skips the Throw-press check for one Update pass, so the press that caused the throw
            // cannot also advance the mode.
            inputLock = true;
        }
        else if (mode == GameMode.GameOver) {
            gameover.gameObject.SetActive(true);
            gameover.SetScore(scorekeeper.Score);
            ZapfingGameObject.SetActive(false);
            scorekeeperCanvas.gameObject.SetActive(false);
        }

        CurrentGameMode = mode;
    }
	
	// Update is called once per frame
	void Update () {

        // Counts down while a table stands free, then seats an alien there and starts the next count.
        Table freeTable = FreeTables.Find(table => !table.IsOccupied);
        // The countdown runs only while some listed table is unoccupied. It resets to 10 seconds
        // after each table is seated.
        if (freeTable != null) {
            remainingTimeToNextTable -= Time.deltaTime;
            if (remainingTimeToNextTable <= 0) {
                freeTable.ActivateTable(20f);
                FreeTables.Remove(freeTable);
                remainingTimeToNextTable = 10f;
            }
        }

        if (CurrentGameMode == GameMode.ThrowingFinished) {
            if (!inputLock && Input.GetButtonDown("Throw")) {
                if (beerpanel.RemainingBeers > 0) {
                    SwitchMode(GameMode.Zapfing);
                }
                else {
                    SwitchMode(GameMode.GameOver);
                }
            }
        }
        // Cleared every frame, so the lock lasts for one pass only.
        inputLock = false;
    }
}
