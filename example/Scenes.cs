// The scenes that the Unity editor would hold, built in code from the game's own classes with their
// public fields wired as a scene would. There is no art: objects are placed, not drawn.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder runs inside Engine's scene load, after every earlier object is destroyed and while
/// Engine.Loading is set; Program registers Game and Wheel under those names in Engine.Scenes.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The planet of radius 51 round the origin, the barkeeper and tables on its surface, the title,
    /// pour, glass panel, score and game-over canvases.
    /// </summary>
    public static void Game()
    {
        var pivot = new GameObject("CameraPivot", typeof(OrbitCamera));
        var camera = Child(pivot, "Main Camera", typeof(Camera));
        var titlePivot = new GameObject("TitlePivot");
        titlePivot.transform.position = new Vector3(0, 40, -130);
        titlePivot.transform.rotation = Quaternion.Euler(15, 0, 0);
        var titleCanvas = new GameObject("TitleCanvas", typeof(RectTransform), typeof(Canvas));
        var title = new GameObject("Title").AddComponent<Title>();
        title.CameraPivot = pivot.transform;
        title.TitlePivot = titlePivot.transform;
        title.CameraTransform = camera.transform;
        title.TitlePanel = Label(titleCanvas, "TitlePanel", "A bar in orbit").rectTransform;
        title.AnyKeyText = Label(titleCanvas, "AnyKeyText", "Press any key").rectTransform;

        var barkeeper = new GameObject("Barkeeper", typeof(AudioSource), typeof(LineRenderer));
        // That is 52 units from the origin, one beyond the radius-51 planet's surface.
        barkeeper.transform.position = new Vector3(0, 0, -52);
        var thrower = barkeeper.AddComponent<BarKeeperThrow>();
        thrower.BarkeeperModer = Child(barkeeper, "BarkeeperModel").transform;
        thrower.AimDirSensitivity = 30;
        thrower.AimStrengthSensitivity = 0.5f;
        var glass = new GameObject("BeerGlass", typeof(Beer), typeof(SphereCollider));
        Child(glass, "Mesh", typeof(MeshRenderer));
        // MakePrefab takes the glass tree out of Engine.Objects, so this template gets no frame
        // messages or trigger checks; only its copies do.
        thrower.BeerGlassPrefab = Engine.MakePrefab(glass).AddComponent<OrbitalObject>();

        // Where throws held for 1 s and for 1.5 s come down.
        Table(new Vector3(-33.7f, 0, -38.3f));
        // Both points sit about 51 units from the origin (51.0 and 50.8), that is, on the surface
        // in the y = 0 plane.
        Table(new Vector3(-47.2f, 0, -18.9f));

        var pour = new GameObject("PourCanvas", typeof(RectTransform), typeof(Canvas), typeof(AudioSource));
        var game = pour.AddComponent<BeerGame>();
        game.Hahn = Child(pour, "Hahn").transform as RectTransform;
        var stream = Child(pour, "Stream").AddComponent<CopyRectTransform>();
        stream.Target = game.Hahn;
        game.Stream = stream.transform as RectTransform;
        game.GlassRt = Child(pour, "GlassRt").transform as RectTransform;
        game.Glass = Child(game.GlassRt.gameObject, "Glass").AddComponent<BeerGlass>();
        game.Glass.MinAngle = 0;
        game.Glass.MaxAngle = 60;
        game.Glass.RotationSpeed = 40;
        var level = Child(game.Glass.gameObject, "Level").AddComponent<BeerLevel>();
        level.BeerGlass = game.Glass.transform as RectTransform;
        game.BeerLevel = Child(level.gameObject, "Beer").AddComponent<Image>();
        game.FoamLevel = Child(level.gameObject, "Foam").AddComponent<Image>();
        game.Ruler = Child(pour, "Ruler").transform as RectTransform;
        // Starts empty, and Program prints only non-empty texts, so it adds nothing to the output
        // until the game sets it.
        game.ScoreText = Label(pour, "ScoreText", "");

        var panel = new GameObject("BeerPanel", typeof(RectTransform), typeof(Canvas), typeof(BeerPanel));
        for (int i = 0; i < 3; i++) {
            var icon = Child(panel, "Glass " + i).AddComponent<BeerImage>();
            icon.Beer = Child(icon.gameObject, "Beer").AddComponent<Image>();
            // Image defaults to a fillAmount of 1, so each icon is set to empty here.
            icon.Beer.fillAmount = 0;
            icon.Check = Label(icon.gameObject, "Check", "v").gameObject;
            icon.Cross = Label(icon.gameObject, "Cross", "x").gameObject;
            icon.Check.SetActive(false);
            icon.Cross.SetActive(false);
        }

        var scoreCanvas = new GameObject("ScoreCanvas", typeof(RectTransform), typeof(Canvas));
        Child(scoreCanvas, "Score", typeof(Text), typeof(ScoreKeeper));
        var gameOver = new GameObject("GameOverCanvas", typeof(RectTransform), typeof(Canvas), typeof(GameOverCanvas));
        Label(gameOver, "Text", "Game over! Score: |P|");

        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        // Bare objects with no components, taken out of the frame loop so that only their copies
        // take part.
        manager.HitEffect = Engine.MakePrefab(new GameObject("HitEffect"));
        manager.MissEffect = Engine.MakePrefab(new GameObject("MissEffect"));
    }

    /// <summary>
    /// The post-processing example: a wheel spun by the arrow keys and the renderer that shows its motion.
    /// </summary>
    public static void Wheel()
    {
        var debug = new GameObject("MotionVectorDebug", typeof(MeshRenderer));
        var renderer = debug.GetComponent<MeshRenderer>();
        // The stub Shader.Find returns a shader for any non-empty name, so this material has one;
        // Program later reads _MotionAmount from renderer.material, a copy of this shared material
        // made on first use, and an unset float reads as 0.
        renderer.sharedMaterial = new Material(Shader.Find("Hidden/Post FX/Motion Vectors"));
        // The Rigidbody is stepped by Engine.Physics each frame, turning by its angular velocity
        // in radians per second, capped at the default of 7.
        var wheel = new GameObject("Wheel", typeof(Rigidbody), typeof(MeshRenderer)).AddComponent<ExampleWheelController>();
        wheel.acceleration = 50;
        wheel.motionVectorRenderer = renderer;
    }

    /// <summary>
    /// A table on the surface with a trigger round it; its alien and its beer are labels, shown while active.
    /// </summary>
    static void Table(Vector3 position)
    {
        var go = new GameObject("Table", typeof(SphereCollider));
        go.transform.position = position;
        // Engine.Physics counts spheres as overlapping when their centres are closer than the sum
        // of their radii, so a sphere of the default radius 0.5 triggers OnTriggerEnter within 3.5
        // units of the table, once per entry.
        go.GetComponent<SphereCollider>().radius = 3;
        var table = go.AddComponent<Table>();
        table.Alien = Label(go, "Alien", "alien").gameObject;
        table.Alien.AddComponent<CameraFacingBillboard>();
        table.Beer = Label(go, "Beer", "beer").gameObject;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        // A parent with a RectTransform makes the child get one as well, which
        // Graphic.rectTransform and the "as RectTransform" casts in Game depend on; without it
        // those casts would fail or give null.
        if (parent.transform is RectTransform) components = components.Append(typeof(RectTransform)).ToArray();
        var go = new GameObject(name, components);
        // With worldPositionStays false the child keeps its local values, so it starts at the
        // parent's position.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static Text Label(GameObject parent, string name, string text)
    {
        var label = Child(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }
}
