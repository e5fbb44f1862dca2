/*
 * Steps a thrown object around a planet centred at the world origin, one fixed-timestep gravity
 * update at a time. It tumbles the object at a random fixed rate. When the object falls inside
 * PlanetRadius or enters a Table trigger, it raises the matching static event. It then destroys
 * its mesh renderers and schedules its own destruction in 5 seconds. It is also marked inactive,
 * so physics and hits stop and each event fires at most once per object.
 */
using UnityEngine;
using UnityEngine.Events;

public class OrbitalObject : MonoBehaviour
{
    public const float PlanetRadius = 51f;
    public const float PlanetWeight = 1000000f;
    public const float GravitationalConstant = 1f / 20f;

    private Vector3 currentPos;
    private Vector3 currentVel;
    private bool inActive;
    private Vector3 tumbleRot;

    public float ObjectWeight = 0.5f;

    /// <summary>
    /// Starting with empty handlers lets these be invoked when nothing has subscribed.
    /// </summary>
    public static UnityAction<OrbitalObject> OnOrbitalObjectHitsPlanet = (a) => { };
    public static UnityAction<OrbitalObject, Table> OnOrbitalObjectHitsTable = (a, b) => { };

    public void Init(Vector3 pos, Vector3 startVel)
    {
        currentPos = pos;
        currentVel = startVel;
        // A random axis at 70 degrees per second; the next line uses the same vector to give a
        // random starting orientation.
        tumbleRot = Random.insideUnitSphere.normalized * 70f;
        transform.Rotate(tumbleRot * 200f);
    }

    private void FixedUpdate()
    {
        if (inActive)
            return;
        CalculateOrbitalStep(ref currentPos, ref currentVel, ObjectWeight, Time.fixedDeltaTime);
        transform.position = currentPos;
        if (currentPos.magnitude < PlanetRadius)
        {
            OnOrbitalObjectHitsPlanet(this);
            hitsSomething();
        }
        transform.Rotate(tumbleRot * Time.fixedDeltaTime);
    }

    public static void CalculateOrbitalStep(ref Vector3 objectPos, ref Vector3 objectVel, float objectWeight, float stepTime)
    {
        // The formula gives force G·m·M/r², and dividing by objectWeight on the next line makes
        // the acceleration independent of weight. At r = 100: 0.05·1000000/10000 = 5 units/s²
        // toward the origin.
        var g = GravitationalConstant * (objectWeight * PlanetWeight) / objectPos.sqrMagnitude;
        // Velocity is updated before position, so the position step already uses the new velocity.
        objectVel += -objectPos.normalized * (g / objectWeight) * stepTime;
        objectPos += objectVel * stepTime;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (inActive)
            return;
        var table = other.GetComponent<Table>();
        if (table != null)
        {
            OnOrbitalObjectHitsTable(this, table);
            hitsSomething();
        }
    }

    private void hitsSomething()
    {
        var meshRenderers = GetComponentsInChildren<MeshRenderer>();
        foreach (var meshRenderer in meshRenderers)
        {
            Destroy(meshRenderer);
        }
        Destroy(gameObject, 5f);
        inActive = true;
    }
}
