/*
 * Reads aim and throw input each frame, turns it into a launch velocity from the bar keeper's
 * position, and draws the predicted arc with a LineRenderer. The arc is found by stepping
 * OrbitalObject's integration with the glass prefab's weight. Holding Throw charges
 * currentAimStrength from 0 to 1, and the charge sets Strength and AimHeight. Releasing Throw, or
 * reaching full charge, spawns a glass with the last computed velocity and raises OnThrow. The
 * ThrowingActive setter turns aiming on or off; turning it on clears the charge and redraws the
 * arc, and turning it off hides the line.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BarKeeperThrow : MonoBehaviour {

    /// <summary>
    /// Starts as an empty lambda so Invoke needs no null check; GameManager replaces it with its
    /// own handler.
    /// </summary>
    public static UnityAction OnThrow = () => { };
    private bool _throwingActive = true;

	public float AimDir;
    public float AimHeight;
    public float AimHeightSensitivity = 1;
    public float AimDirSensitivity = 0.05f;
    public float AimStrengthSensitivity = 0.5f;
    public float Strength;

    private float minStrength = 15;
    private float maxStrength = 30;

    private float minHeight = 1.4f;
    /// <summary>
    /// Lower than minHeight, so more charge gives a flatter, faster throw: at charge 0.5, AimHeight
    /// is 0.9 and Strength is 22.5.
    /// </summary>
    private float maxHeight = 0.4f;

    public Transform BarkeeperModer;
    private float currentAimStrength;
    
    public OrbitalObject BeerGlassPrefab;
    private LineRenderer _linerend;
    private Vector3 _startVel;
    private AudioSource _audio;
    public float BeerQuality = 1;


    private void Awake() {
        _audio = GetComponent<AudioSource>();
        _linerend = GetComponent<LineRenderer>();
        calculateStartVel();
        calculateTrajectory();
    }



    public bool ThrowingActive
    {  get { return _throwingActive; }
        set { _throwingActive = value;
            if (!_throwingActive)
            {
                _linerend.positionCount = 0;
            }
            else
            {
                currentAimStrength = 0;
                calculateStartVel();
                calculateTrajectory();
            }
        }
    }

    // Update is called once per frame
    void Update () {

        if (ThrowingActive)
        {
            float input_dir = Input.GetAxis("Horizontal");
            bool input_throw = Input.GetButton("Throw");
            // AimDir is an angle in degrees around the surface normal, because it is fed to
            // Quaternion.AngleAxis.
            AimDir += input_dir * AimDirSensitivity * Time.deltaTime;

            if(Input.GetButton("Throw")) {
                currentAimStrength += AimStrengthSensitivity * Time.deltaTime;
                // Clamp01 returns exactly 1 at the top, so the equality test below can succeed.
                currentAimStrength = Mathf.Clamp01(currentAimStrength);

                if (currentAimStrength == 1)
                {
                    launchBeer();
                }
            }
            else if (currentAimStrength != 0)
            {
                launchBeer();
            }

            // The velocity and arc are rebuilt only while there is input. A launch earlier in this
            // frame used the velocity from the previous rebuild.
            if (Mathf.Abs(input_dir) > 0.1f || input_throw )
            {
                AimHeight = Mathf.Lerp(minHeight, maxHeight, currentAimStrength);
                Strength = Mathf.Lerp(minStrength, maxStrength, currentAimStrength);

                calculateStartVel();
                calculateTrajectory();
            }

        }
        updateBarkeeperDirection();
    }

    private void updateBarkeeperDirection() {
        // The world origin is treated as the planet centre, matching the PlanetRadius test in
        // calculateTrajectory, so this is the local up direction.
        Vector3 normal = transform.position.normalized;

        // The horizontal aim direction is perpendicular to world up and the local normal, turned
        // by AimDir about the normal.
        Vector3 right = Quaternion.AngleAxis(AimDir, normal) * Vector3.Cross(Vector3.up, normal);

        // The normal is passed as the up vector, so the model stands on the surface while facing
        // along the aim.
        BarkeeperModer.LookAt(BarkeeperModer.position + right, normal);
    }

    void launchBeer()
    {
        OrbitalObject obj = Instantiate(BeerGlassPrefab, transform.position, Quaternion.identity);
        obj.Init(transform.position, _startVel);

        Beer b = obj.GetComponent<Beer>();
        b.Quality = BeerQuality;

        OnThrow.Invoke();
        _audio.Play();
    }

    private void calculateStartVel() {
        Vector3 normal = transform.position.normalized;

        Vector3 right = Quaternion.AngleAxis(AimDir, normal) * Vector3.Cross(Vector3.up, normal);
        // AimHeight adds an outward component to the horizontal direction. Normalizing makes
        // Strength alone set the speed.
        Vector3 dir = (right + normal * AimHeight).normalized;
        _startVel = dir * Strength;
    }

    private void calculateTrajectory() {

        Vector3 pos = transform.position;
        Vector3 vel = _startVel;
        // At 60 steps per time unit over 200 units, this is at most 12000 steps with dt = 1/60.
        // Every 6th step is kept, so the line has at most about 2000 points plus the start and
        // impact points.
        float linear_resolution_of_numerical_integration = 60;
        float maximum_trajectory_length = 200;
        float delta_of_trajectory = 1 / linear_resolution_of_numerical_integration;
        int display_every_n_trajectory_frame = 6;

        List<Vector3> trajectory = new List<Vector3>();
        trajectory.Add(pos);

        for (int i = 0; i < maximum_trajectory_length * linear_resolution_of_numerical_integration; i++) {

            OrbitalObject.CalculateOrbitalStep(ref pos, ref vel, BeerGlassPrefab.ObjectWeight, delta_of_trajectory);

            // Stops once the arc comes within PlanetRadius of the origin, and always adds that
            // final point.
            if (pos.sqrMagnitude < OrbitalObject.PlanetRadius * OrbitalObject.PlanetRadius)
            {
                trajectory.Add(pos);
                break;
            }
            if (i % display_every_n_trajectory_frame == 0) {
                trajectory.Add(pos);
            }
        }

        // The count must be set before SetPositions, or the line keeps its old length.
        _linerend.positionCount = trajectory.Count;
        _linerend.SetPositions(trajectory.ToArray());
    }
}
