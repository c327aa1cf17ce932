/*
 * Builds the playable scene in code. Make creates each top-level object inactive and records it,
 * and components and fields are set while everything is still inactive. The last loop then
 * activates the roots in the order they were made, so no component becomes active before the
 * objects it refers to exist and are filled in. Child creates parented objects at a local
 * position, and these follow their root's activation. The level piece and the best-score edge are
 * made inactive but left out of the roots, so they stay inactive as templates that LevelManager
 * instantiates.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene from its scripts, as the engine would load it: every object is made
/// inactive, filled in, then activated.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Layer number named Colliders in Build; the obstacle in each piece is the only object put on
    /// it.
    /// </summary>
    public const int CollidersLayer = 8;

    /// <summary>
    /// autoPassing only sets LevelManager.AutoPassing; the console host passes true for --autopass.
    /// </summary>
    public static void Build(bool autoPassing = false)
    {
        LayerMask.LayerNames[CollidersLayer] = "Colliders";
        var roots = new List<GameObject>();

        var startPoint = Make("StartPoint", roots);

        var hero = Make("Hero", roots);
        // A 0.6 by 1.6 box raised by half its height spans from the hero's origin up to 1.6, so
        // the origin sits at the feet.
        hero.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 1.6f);
        hero.GetComponent<BoxCollider2D>().offset = new Vector2(0, 0.8f);
        hero.AddComponent<Animator>();
        hero.AddComponent<AudioSource>();
        var character = hero.AddComponent<Character>();
        character.Animator = hero.GetComponent<Animator>();
        character.SpeedGrades = new List<float> { 6 };
        character.JumpGrades = new List<float> { 8 };
        character.FootSteps = new List<AudioClip> { new AudioClip { name = "Step" } };
        character.JumpTime = 1;

        var ragdoll = Make("Ragdoll", roots);
        ragdoll.AddComponent<AudioSource>();
        var deadCharacter = ragdoll.AddComponent<DeadCharacter>();
        deadCharacter.Impacts = new List<AudioClip> { new AudioClip { name = "Impact" } };
        // The same Material object later becomes ColorStyle.NinjaMaterial, so both refer to one
        // instance.
        deadCharacter.Material = new Material { name = "Ninja" };
        // The particles are a separate root, not a child of the ragdoll, so they do not follow it
        // through its transform.
        deadCharacter.ImpactParticles = Make("ImpactParticles", roots);
        deadCharacter.ImpactParticles.AddComponent<ParticleSystem>();

        // Name-sorted parts alike on the hero (colliders) and the ragdoll (bodies).
        foreach (var part in new[] { new { Name = "Body", Y = 0.9f, Size = new Vector2(0.5f, 0.8f) },
                     new { Name = "Head", Y = 1.5f, Size = new Vector2(0.4f, 0.4f) },
                     new { Name = "Legs", Y = 0.3f, Size = new Vector2(0.4f, 0.6f) } })
        {
            Child(part.Name, hero, new Vector3(0, part.Y)).AddComponent<BoxCollider2D>().size = part.Size;
            var body = Child(part.Name, ragdoll, new Vector3(0, part.Y));
            body.AddComponent<Rigidbody2D>().isKinematic = true;
            body.AddComponent<Renderer>();
            if (part.Name == "Body")
            {
                deadCharacter.Root = body;
            }
        }

        var screenshotCamera = Make("ScreenshotCamera", roots).AddComponent<Camera>();
        var mainCamera = Make("MainCamera", roots);
        // z = -10 places the camera in front of the z = 0 plane where pieces are laid.
        mainCamera.transform.position = new Vector3(0, 0, -10);
        mainCamera.AddComponent<Camera>();
        var gameCamera = mainCamera.AddComponent<GameCamera>();
        gameCamera.Offset = new Vector3(3, 0, 0);
        gameCamera.OrthoSize = 4;
        gameCamera.OrthoSizeZoomed = 2.5f;
        gameCamera.ScreenshootCamera = screenshotCamera;

        var colorStyle = Make("ColorStyle", roots).AddComponent<ColorStyle>();
        colorStyle.FgMaterial = new Material { name = "Foreground" };
        colorStyle.NinjaMaterial = deadCharacter.Material;

        var gameManager = Make("GameManager", roots).AddComponent<GameManager>();
        gameManager.StartPoint = startPoint.transform;
        gameManager.DeadCharacter = deadCharacter;
        gameManager.GameCamera = gameCamera;
        // 64 by 36 pixels with a 24-bit depth buffer.
        gameManager.Screenshoot = new RenderTexture(64, 36, 24);

        // A piece 15 wide: a jump trigger, a 1x1 obstacle 5 after it and the prize behind it.
        var piece = new GameObject("Piece");
        piece.SetActive(false);
        Child("JumpTrigger", piece, new Vector3(1, 0)).AddComponent<JumpTrigger>();
        var obstacle = Child("Obstacle", piece, new Vector3(6, 0.5f));
        obstacle.layer = CollidersLayer;
        // A BoxCollider2D left at its default 1 by 1 size and centred 0.5 up, so the obstacle
        // stands on the piece's baseline from x 5.5 to 6.5.
        obstacle.AddComponent<BoxCollider2D>();
        Child("Prize", piece, new Vector3(7, 1)).AddComponent<Prize>();
        var edge = new GameObject("EdgeOfBestScore");
        edge.SetActive(false);
        edge.AddComponent<EdgeOfBestScore>();

        var levelManager = Make("LevelManager", roots).AddComponent<LevelManager>();
        levelManager.Pieces = new List<GameObject> { piece };
        // Must match the piece's real width, since LevelManager spaces the copies by this value.
        levelManager.PieceLength = 15;
        levelManager.EdgeOfBestScore = edge;
        levelManager.AutoPassing = autoPassing;

        var panelObject = Make("Panel", roots);
        panelObject.AddComponent<Animator>();
        var panel = panelObject.AddComponent<Panel>();
        panel.Score = Child("Score", panelObject, Vector3.zero).AddComponent<Text>();
        panel.BestScore = Child("BestScore", panelObject, Vector3.zero).AddComponent<Text>();
        panel.NewBestLabel = Child("NewBestLabel", panelObject, Vector3.zero);
        panel.BestLabel = Child("BestLabel", panelObject, Vector3.zero);
        panel.ScreenShootBlock = Child("ScreenShootBlock", panelObject, Vector3.zero);
        panel.Screenshoot = Child("Screenshoot", panel.ScreenShootBlock, Vector3.zero).AddComponent<RawImage>();
        panel.SharingStringKey = "ShareMessage";

        var scoreIndicator = Make("ScoreIndicator", roots);
        scoreIndicator.AddComponent<Animator>();
        scoreIndicator.AddComponent<Text>();
        scoreIndicator.AddComponent<ScoreIndicator>();

        Make("StartButton", roots).AddComponent<StartButton>();
        Make("Rate", roots).AddComponent<Rate>();
        Make("Leaderboard", roots).AddComponent<RatingButtonController>();
        Make("Purchase", roots).AddComponent<Purchase>();

        var services = Make("Services", roots);
        services.AddComponent<GameOptions>();
        services.AddComponent<GlobalVolumeController>();
        services.AddComponent<FPSLimiter>();
        services.AddComponent<SoomlaInitializator>();
        services.AddComponent<StoreManager>();
        var socialManager = services.AddComponent<SocialManager>();
        // _leaderBoardId is private, so it is set by reflection; if the field is renamed, GetField
        // returns null and the SetValue call throws.
        typeof(SocialManager).GetField("_leaderBoardId", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(socialManager, "best_scores");
        services.AddComponent<ExceptionThrower>();

        var carousel = Make("Carousel", roots);
        carousel.AddComponent<Carousel>();
        // Three page children at local x 0, 10 and 20.
        for (var i = 0; i < 3; i++)
        {
            Child("Page" + i, carousel, new Vector3(10 * i, 0));
        }

        var dragger = Make("Dragger", roots);
        dragger.AddComponent<SpringJoint>();
        dragger.AddComponent<Dragger>();
        var draggable = Make("Crate", roots);
        // Five units above the origin; its Rigidbody is the only one in the scene, so it is what
        // Program's drag grabs first.
        draggable.transform.position = new Vector3(0, 5);
        draggable.AddComponent<Rigidbody>();

        var tap = Make("TapEvents", roots);
        var sendEventByTap = tap.AddComponent<SendEventByTap>();
        // The FSM sits on the same object as the script that sends it the Tap event.
        sendEventByTap.Fsm = tap.AddComponent<PlayMakerFSM>();
        sendEventByTap.Event = "Tap";

        Make("Passing", roots).AddComponent<Passing>();

        // Activation order follows creation order, from StartPoint through Passing.
        foreach (var root in roots)
        {
            root.SetActive(true);
        }
    }

    /// <summary>
    /// Inactive and listed in roots, so Build activates it once everything is set up.
    /// </summary>
    private static GameObject Make(string name, List<GameObject> roots)
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        roots.Add(gameObject);
        return gameObject;
    }

    /// <summary>
    /// Not listed in roots; SetParent comes first so the position is taken relative to the parent.
    /// </summary>
    private static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }
}
