/*
 * Runs one alien's visit at a table. ActivateTable shows the alien, hides the beer and sets when
 * the stay ends, and Update calls LeaveTable once that time passes. TableWasHit shows the beer and
 * delays departure by three seconds through Invoke. LeaveTable hides both objects, clears
 * occupancy so Update stops checking, and raises OnAlienLeftTable.
 */
using UnityEngine;
using UnityEngine.Events;

public class Table : MonoBehaviour
{
    public GameObject Alien;
    public GameObject Beer;
    private float StartTime;
    private float leaveTime;
    private bool isOccupied = true;

    public bool IsOccupied => isOccupied;

    /// <summary>
    /// Raised when an alien leaves, served or at the end of its stay.
    /// </summary>
    public static UnityAction<Table> OnAlienLeftTable = (a) => { };

    private void Awake()
    {
        ActivateTable(20f);
    }

    public void ActivateTable(float stayDuration)
    {
        StartTime = Time.time;
        leaveTime = StartTime + stayDuration;
        isOccupied = true;
        Beer.SetActive(false);
        Alien.SetActive(true);
    }

    public void TableWasHit()
    {
        Beer.SetActive(true);
        // Pushing the deadline far out keeps Update from leaving early, so the delayed LeaveTable
        // call ends the visit.
        leaveTime = 99999f;
        // Invoke finds the private LeaveTable by its string name, so renaming that method breaks
        // this call.
        this.Invoke("LeaveTable", 3f);
    }

    private void LeaveTable()
    {
        OnAlienLeftTable(this);
        isOccupied = false;
        Beer.SetActive(false);
        Alien.SetActive(false);
    }

    private void Update()
    {
        if (isOccupied && Time.time > leaveTime)
        {
            LeaveTable();
        }
    }
}
