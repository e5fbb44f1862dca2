/*
 * Holds the quality value carried by a thrown glass; the table-hit handler reads it.
 */
using UnityEngine;

public class Beer : MonoBehaviour {
    public float Quality = 1;
}
