/*
 * Shows one glass icon, filled from a 0..1 quantity, with a check or cross mark when it is
 * removed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeerImage : MonoBehaviour {
    public GameObject Check;
    public GameObject Cross;
    public Image Beer;

    public void SetBeerQuantity(float quantity) {
        this.Beer.fillAmount = quantity;
    }

    public void Remove(bool hit) {
        if (hit) {
            Check.SetActive(true);
        }
        else {
            Cross.SetActive(true);
        }
    }
}
