using System.Collections.Generic;
using UnityEngine;

public class BeerPanel : MonoBehaviour {
    
    /// <summary>
    /// Holds the glasses not yet thrown. The last entry is always the current glass.
    /// </summary>
    List<BeerImage> remainingBeerGlasses = new List<BeerImage>();

    void Awake () {
        // Assigning drops the handlers of a reloaded scene's objects. GameManager adds its own in
        // Start, which runs after every Awake.
        BeerGame.OnZapfingFinished = FillOneBeer;
        BeerImage[] imgs = GetComponentsInChildren<BeerImage>();
        remainingBeerGlasses.AddRange(imgs);
    }

    public int RemainingBeers {
        get { return remainingBeerGlasses.Count; }
    }

    public void FillOneBeer() {
        Debug.Log("Fill");
        int lastIndex = remainingBeerGlasses.Count - 1;
        // Scales the 0–100 score to a 0–1 fill.
        remainingBeerGlasses[lastIndex].SetBeerQuantity(BeerGame.sLastBeerScore/100f);
    }
    
    public void RemoveOneBeer(bool hit) {
        // Calls made after the list is empty are ignored.
        if (remainingBeerGlasses.Count > 0) {
            int lastIndex = remainingBeerGlasses.Count - 1;
            remainingBeerGlasses[lastIndex].Remove(hit);
            // Drops the glass from the count, but it stays on screen with its mark.
            remainingBeerGlasses.RemoveAt(lastIndex);
        }
    }
}
