using System.Reflection;
using UnityEngine;
using static SceneKit;

/// <summary>
/// Scene 2, "game": the run. Camera with the HUD in front of it, the Player with its parts, the
/// track's segment prefabs (three lanes, ground, pickups, obstacles, triggers), and the managers.
/// Layers (the project's collision matrix): pickups on PickupLayer, coins on CoinLayer, trigger zones
/// on Ignore Raycast (taps pass through them), obstacles on ObstacleLayer (tag "obstacle"), the
/// player's part colliders on PartLayer, which meet obstacles only; the Player's own capsule is on
/// Default and meets the pickups, coins and zones; the magnet on MagnetLayer meets the coins only.
/// </summary>
public static class GameScene
{
    public const int IgnoreRaycastLayer = 2;
    public const int UiLayer = 5;
    public const int PartLayer = 8;
    public const int PickupLayer = 11;
    public const int ObstacleLayer = 12;
    public const int CoinLayer = 13;
    public const int MagnetLayer = 14;
    public const float LaneWidth = 1.2f;
    public const float SegmentLength = 30f;

    /// <summary>
    /// What each segment holds: (kind, lane 0..2 or -1 for all lanes, z from the segment's start).
    /// Kinds: Low (jump over, else a life), Bar (roll under), Rail (a raised surface), Wall and ManHole (full blocks), Mover
    /// (rushes back along its lane), Tower (shoots "bullets" on the lane), pickups and trigger zones
    /// by the names CharacterCollision compares. The first segment is the start and stays clear.
    /// </summary>
    static readonly (string kind, int lane, float z)[][] Layouts =
    {
        new[] { ("DoublePointsPowerUp", 0, 18f), ("CollectAllPowerUp", 2, 18f) },
        new[] { ("Wall", 1, 12f), ("Life", 2, 20f), ("Low", 0, 22f) },
        new[] { ("BoostTrigger", -1, 3f), ("Bar", 0, 10f), ("Bar", 1, 10f), ("Low", -1, 24f) },
        new[] { ("CollectAllPowerUp", 0, 10f), ("Tower", 2, 15f), ("ManHole", 1, 22f) },
        new[] { ("Wall", 2, 8f), ("Low", 1, 16f), ("Mover", 0, 28f), ("DoublePointsPowerUp", 1, 26f) },
        new[] { ("AnimationTrigger", 2, 4f), ("Rail", 2, 4f), ("Wall", 1, 14f), ("BonusLevel", 2, 25f), ("Life", 0, 25f) },
        new[] { ("GameTrigger", -1, 3f), ("DangerZone1", -1, 9f), ("DangerZone2", -1, 15f), ("SplineBlocker", -1, 22f), ("Wall", 1, 27f) },
        new[] { ("GameTrigger2", -1, 3f), ("DangerZone3", -1, 9f), ("Bar", 2, 14f), ("Wall", 0, 20f), ("Wall", 1, 27f) },
    };

    static GameObject[] segments;
    static GameObject bonusSegment;
    static GameObject coin;
    static GameObject heart;

    public static void Build()
    {
        Physics.IgnoreLayerCollision(PartLayer, PickupLayer);
        Physics.IgnoreLayerCollision(PartLayer, 0);
        Physics.IgnoreLayerCollision(PartLayer, PartLayer);
        Physics.IgnoreLayerCollision(PartLayer, CoinLayer);
        Physics.IgnoreLayerCollision(PartLayer, IgnoreRaycastLayer);
        for (int layer = 0; layer < 32; layer++)
        {
            Physics.IgnoreLayerCollision(MagnetLayer, layer, layer != CoinLayer);
        }
        MakePrefabs();

        // First, so its Awake has read the profile before the Player's and the managers' Awake.
        Make("ScoreScript", null, Vector3.zero).AddComponent<ScoreScript>();
        Make("InputManager", null, Vector3.zero).AddComponent<TalvemexInputManager>();
        Make("GameManager", null, Vector3.zero).AddComponent<GameManager>().PlayerSpeedUp = new SpeedUp();
        Make("Collectables", null, Vector3.zero).AddComponent<CollectableManager>().Item = coin;
        WorldManager world = Make("World", null, Vector3.zero).AddComponent<WorldManager>();
        world.Segments = segments;
        world.BonusSegments = new[] { bonusSegment };
        CurvatureManager curvature = Make("CurvatureManager", null, Vector3.zero).AddComponent<CurvatureManager>();
        curvature.Parameters = new CurvatureManager.CurveParameters();

        GameObject audio = Make("Audio", null, Vector3.zero);
        Audio sounds = audio.AddComponent<Audio>();
        foreach (FieldInfo field in typeof(Audio).GetFields())
        {
            if (field.FieldType == typeof(AudioSource))
            {
                field.SetValue(sounds, Sound(field.Name, audio.transform));
            }
        }

        GameObject player = BuildPlayer();
        BuildCamera(player.transform);
        GameObject sky = Make("Sky", null, Vector3.zero);
        sky.AddComponent<MeshRenderer>().sharedMaterial = Mat("Custom/Bend transparent");
        sky.AddComponent<CameraAligmentController>().Offset = new Vector3(0, 0, 100);
        Clipper clipper = Make("Clipper", null, Vector3.zero).AddComponent<Clipper>();
        clipper.transform.localScale = new Vector3(4, 1, 1);
        clipper.ClipTexture = new Texture2D(4, 4);
    }

    static GameObject BuildPlayer()
    {
        GameObject go = Make("Player", null, new Vector3(0, 6, 5));
        go.tag = "Player";
        Transform t = go.transform;
        Rigidbody body = go.AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.useGravity = false;
        CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
        capsule.radius = 0.3f;
        capsule.height = 1.7f;
        capsule.center = new Vector3(0, 0.85f, 0);
        PlayerMove move = go.AddComponent<PlayerMove>();
        go.AddComponent<CharacterCollision>();
        CharacterManager manager = go.AddComponent<CharacterManager>();
        go.AddComponent<CharacterAnimations>();
        CharacterMgr mgr = go.AddComponent<CharacterMgr>();

        Transform position = Make("CharacterPosition", t, Vector3.zero).transform;
        Make("SurfaceRay", position, new Vector3(0, 0.5f, 0));
        Make("FrontSurfaceRay", position, new Vector3(0, 0.5f, 0.5f));
        Make("BackRay", position, new Vector3(0, 0.5f, -0.5f));

        // Part colliders: x, y, z centre and width, height, depth, in the player's space (feet at 0).
        Transform triggers = Make("Triggers", t, Vector3.zero).transform;
        Part("FrontCollider", triggers, 0, 0.95f, 0.3f, 0.3f, 0.9f, 0.2f);
        Part("BufforCollider", triggers, 0, 0.3f, 0.3f, 0.3f, 0.4f, 0.2f);
        Part("SurfaceCollider", triggers, 0, 0.05f, 0, 0.3f, 0.1f, 0.3f);
        Part("FrontLeftCollider", triggers, -0.25f, 0.8f, 0.3f, 0.15f, 1f, 0.2f);
        Part("FrontRightCollider", triggers, 0.25f, 0.8f, 0.3f, 0.15f, 1f, 0.2f);
        Part("LeftCollider", triggers, -0.3f, 0.8f, -0.05f, 0.1f, 1f, 0.5f);
        Part("RightCollider", triggers, 0.3f, 0.8f, -0.05f, 0.1f, 1f, 0.5f);

        // The default character: clips named after AnimationType, a skinned mesh, the bones the
        // trails and the jetpack look for.
        GameObject model = Make("Model", t, Vector3.zero);
        GameObject robo = Make("Robo", model.transform, Vector3.zero);
        robo.AddComponent<SkinnedMeshRenderer>().sharedMaterial = Mat("Custom/Curved lightmapped");
        Clips(robo, 0.8f, true, "run", "fly", "railride");
        Clips(robo, 0.3f, false, "left", "right", "leftcollision", "startrail", "stoprail");
        Clips(robo, 0.8f, false, "jump", "salto", "roll", "diveonce", "jetpack", "boost");
        Clips(robo, 0.5f, false, "halfcollision");
        Clips(robo, 1f, false, "frontcollision");
        Transform hips = Make("Robo_Hips", robo.transform, new Vector3(0, 0.9f, 0)).transform;
        Make("Robo_Spine2", hips, new Vector3(0, 0.3f, 0));
        Make("Robo_LLegAnkle", hips, new Vector3(-0.15f, -0.8f, 0));
        Make("Robo_RLegAnkle", hips, new Vector3(0.15f, -0.8f, 0));
        Make("MotorTool", model.transform, Vector3.zero).AddComponent<MeshRenderer>();

        GameObject ufo = Make("Ufo", t, new Vector3(0, 1, 0));
        GameObject spaceUfo = Make("SpaceUfo", t, new Vector3(0, 1, 0));
        spaceUfo.SetActive(false);
        Transform jetPackParent = Make("JetPackParent", t, new Vector3(0, 1.2f, -0.2f)).transform;
        Transform jetPack = Make("JetPackTool", jetPackParent, Vector3.zero).transform;
        // The magnet's trigger reaches the other lanes; the Player's scripts get its coins.
        GameObject magnet = Box("Magnet", t, new Vector3(0, 1, 0), new Vector3(LaneWidth * 4 + 0.6f, 4, 6), true);
        magnet.layer = MagnetLayer;
        magnet.SetActive(false);

        manager.Model = model;
        manager.Ufo = ufo;
        manager.SpaceUfo = spaceUfo;
        manager.UfoTrail = Make("UfoTrail", ufo.transform, Vector3.zero).transform;
        manager.SpaceUfoTrail = Make("SpaceUfoTrail", spaceUfo.transform, Vector3.zero).transform;
        manager.Magnet = magnet;
        manager.JetPackParent = jetPackParent;
        manager.JetPackTool = jetPack;
        manager.MotorTool = model.transform.FindChild("MotorTool");
        manager.jetPackParticle = new[] { Particles("JetPackFireLeft", jetPack, Vector3.zero), Particles("JetPackFireRight", jetPack, Vector3.zero) };
        manager.TrailLeft = Make("TrailLeft", t, Vector3.zero);
        manager.TrailRigt = Make("TrailRight", t, Vector3.zero);
        manager.FireLeft = Particles("FireLeft", t, Vector3.zero);
        manager.FireRight = Particles("FireRight", t, Vector3.zero);
        manager.Dust = Particles("Dust", t, Vector3.zero);
        manager.DieParticle = Particles("DieParticle", t, new Vector3(0, 0.8f, 0));
        manager.Energy = Particles("Energy", t, Vector3.zero);
        manager.LifeUp = Particles("LifeUp", t, Vector3.zero);
        manager.CharacterUpgrades = new Upgrades();
        mgr.characters = new[] { robo };

        GameObject shadow = Make("PlaneShadow", t, Vector3.zero);
        shadow.AddComponent<MeshFilter>().mesh = new Mesh();
        shadow.AddComponent<MeshRenderer>().sharedMaterial = Mat("Custom/Bend transparent");
        shadow.AddComponent<Rigidbody>().isKinematic = true;
        shadow.transform.localScale = new Vector3(0.8f, 1, 0.8f);

        move.Timers = new MovementTimers();
        move.CharacterPosition = position;
        move.PlaneShadow = shadow.transform;
        move.ImmportalParticles = Particles("ImmortalParticles", t, new Vector3(0, 0.8f, 0));
        move.currentSpline = 1;
        move.gravityDamping = -20;
        move.jumpForce = 5;
        // Each BoostTrigger adds this much speed for the rest of the run.
        move.boostSpeedUp = 0.5f;
        return go;
    }

    static void Part(string name, Transform parent, float x, float y, float z, float w, float h, float d)
    {
        GameObject part = Make(name, parent, new Vector3(x, y, z));
        BoxCollider box = part.AddComponent<BoxCollider>();
        box.size = new Vector3(w, h, d);
        box.isTrigger = true;
        part.layer = PartLayer;
        // Its own kinematic Rigidbody keeps its contacts to its own PartCollider.
        part.AddComponent<Rigidbody>().isKinematic = true;
        part.AddComponent<PartCollider>();
    }

    /// <summary>
    /// The main camera behind the player, with the HUD, the countdown and the death panel in front
    /// of it (children, so they move with it and taps reach them).
    /// </summary>
    static void BuildCamera(Transform player)
    {
        GameObject go = Make("Main Camera", null, player.position + new Vector3(0, 2.5f, -4));
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        go.AddComponent<SmoothFollow>().target = player;
        Transform camera = go.transform;

        Transform hudRoot = Make("HUD", camera, new Vector3(0, 0, 2)).transform;
        Hud hud = hudRoot.gameObject.AddComponent<Hud>();
        hud.ScoreText = Ui(Text("Score", hudRoot, new Vector3(-1.7f, 1f, 0), "0"));
        hud.CoinsText = Ui(Text("Coins", hudRoot, new Vector3(-1.7f, 0.8f, 0), "0"));
        hud.LivesText = Ui(Text("Lives", hudRoot, new Vector3(-1.7f, 0.6f, 0)));
        hud.Hearts = new GameObject[5];
        for (int i = 0; i < hud.Hearts.Length; i++)
        {
            hud.Hearts[i] = Make("Heart" + i, hudRoot, new Vector3(1.7f - 0.2f * i, 1f, 0));
            hud.Hearts[i].AddComponent<MeshRenderer>().sharedMaterial = Mat();
            hud.Hearts[i].layer = UiLayer;
        }
        // By PowerUpType; the magnet shares the BonusLevel slot, as CharacterManager counts it there.
        TextMesh bonusTimer = Ui(Text("BonusTimer", hudRoot, new Vector3(1.7f, 0.5f, 0)));
        hud.PowerUpTimers = new[]
        {
            Ui(Text("DoublePointsTimer", hudRoot, new Vector3(1.7f, 0.7f, 0))), bonusTimer, bonusTimer,
            Ui(Text("ImmortalityTimer", hudRoot, new Vector3(1.7f, 0.3f, 0))),
        };
        GameObject button = Box("ImmortalButton", hudRoot, new Vector3(1.6f, -0.9f, 0), new Vector3(0.4f, 0.4f, 0.05f));
        button.layer = UiLayer;
        button.AddComponent<ShieldButton>();
        hud.ImmortalButton = button;
        hud.ImmortalCounter = Ui(Text("ImmortalCounter", button.transform, new Vector3(0, 0, -0.05f)));

        TextMesh count = Ui(Text("CountDown", camera, new Vector3(0, 0.3f, 3)));
        count.gameObject.AddComponent<CountDown>();

        DeathCounter death = Make("DeathPanel", camera, new Vector3(0, 0, 2.5f)).AddComponent<DeathCounter>();
        death.counterMesh = Ui(Text("DeathCountdown", death.transform, new Vector3(0, -0.3f, 0)));
        death.immortalCounter = Ui(Text("ReviveDiamonds", death.transform, new Vector3(0.5f, -0.3f, 0)));
        death.InfoText1 = Ui(Text("DeathInfo1", death.transform, new Vector3(0, 0.3f, 0)));
        death.InfoText2 = Ui(Text("DeathInfo2", death.transform, new Vector3(0, 0, 0)));
        death.hideOffset = 5;
        death.showOffset = 0;
    }

    static TextMesh Ui(TextMesh text)
    {
        text.gameObject.layer = UiLayer;
        return text;
    }

    // ---- prefabs (assets, kept while alive) ----

    static void MakePrefabs()
    {
        if (coin != null && heart != null && bonusSegment != null)
        {
            return;
        }
        coin = Asset(Pickup("Item", null, Vector3.zero, 0.5f));
        coin.layer = CoinLayer;
        heart = Asset(Box("Heart", null, Vector3.zero, new Vector3(0.4f, 0.4f, 0.4f), true));
        segments = new GameObject[Layouts.Length];
        for (int i = 0; i < Layouts.Length; i++)
        {
            segments[i] = Asset(Segment("Segment" + i, true, Layouts[i]));
        }
        bonusSegment = Asset(Segment("BonusSegment", false));
    }

    static GameObject Asset(GameObject root)
    {
        Engine.MakeAsset(root);
        return root;
    }

    /// <summary>
    /// A straight track piece along +z: the spline mesh (three lanes, each one Bezier piece
    /// [handle, start, handle, end] from the segment's origin to SegmentLength), the ground (top at
    /// y = 0, on Default for the ground ray) and what the layout places.
    /// </summary>
    static GameObject Segment(string name, bool ground, params (string kind, int lane, float z)[] layout)
    {
        GameObject root = Make(name, null, Vector3.zero);
        Transform t = root.transform;
        GameObject spline = Make("Spline", t, Vector3.zero);
        spline.tag = "SplineMesh";
        Vector3[] vertices = new Vector3[12];
        for (int lane = 0; lane < 3; lane++)
        {
            float x = LaneX(lane);
            vertices[lane * 4] = new Vector3(x, 0, -0.01f);
            vertices[lane * 4 + 1] = new Vector3(x, 0, 0);
            vertices[lane * 4 + 2] = new Vector3(x, 0, SegmentLength * 2 / 3);
            vertices[lane * 4 + 3] = new Vector3(x, 0, SegmentLength);
        }
        spline.AddComponent<MeshFilter>().mesh = new Mesh { vertices = vertices };
        if (ground)
        {
            Curved(Box("Ground", t, new Vector3(0, -0.5f, SegmentLength / 2), new Vector3(LaneWidth * 3 + 1, 1, SegmentLength)));
        }
        foreach (var item in layout)
        {
            Place(t, item.kind, item.lane, item.z);
        }
        return root;
    }

    static float LaneX(int lane)
    {
        return (lane - 1) * LaneWidth;
    }

    static void Place(Transform segment, string kind, int lane, float z)
    {
        float x = lane < 0 ? 0 : LaneX(lane);
        float width = lane < 0 ? LaneWidth * 3 : 0.9f;
        switch (kind)
        {
            case "Low":
                Obstacle("Barrier", segment, new Vector3(x, 0.2f, z), new Vector3(width, 0.4f, 0.3f));
                break;
            case "Bar":
                Obstacle("Bar", segment, new Vector3(x, 1.3f, z), new Vector3(width, 0.6f, 0.3f));
                break;
            case "Wall":
                Obstacle("Wall", segment, new Vector3(x, 1f, z), new Vector3(width, 2f, 0.5f));
                break;
            case "Rail":
                // A raised surface to ride on, under the rail's AnimationTrigger; on the ground layer.
                Curved(Box("Rail", segment, new Vector3(x, 0.25f, z + 6), new Vector3(width, 0.5f, 12)));
                break;
            case "ManHole":
                Obstacle("ManHole", segment, new Vector3(x, 0.5f, z), new Vector3(width, 1f, 0.4f));
                break;
            case "Life":
                Pickup("Life", segment, new Vector3(x, 0.5f, z), 0.5f).AddComponent<Collectable>().prefab = heart;
                break;
            case "DoublePointsPowerUp":
            case "CollectAllPowerUp":
            case "BonusLevel":
                Pickup(kind, segment, new Vector3(x, 0.5f, z), 0.5f);
                break;
            case "Tower":
                Tower(segment, x, z);
                break;
            case "Mover":
                Mover(segment, x, z);
                break;
            default:
                // Trigger zones: SplineBlocker and AnimationTrigger are long, the others thin.
                float length = kind == "SplineBlocker" ? 4 : kind == "AnimationTrigger" ? 12 : 0.5f;
                GameObject zone = Make(kind, segment, new Vector3(x, 1, z + length / 2));
                zone.layer = IgnoreRaycastLayer;
                BoxCollider box = zone.AddComponent<BoxCollider>();
                box.size = new Vector3(width, 2, length);
                box.isTrigger = true;
                break;
        }
    }

    static GameObject Obstacle(string name, Transform parent, Vector3 position, Vector3 size)
    {
        GameObject go = Curved(Box(name, parent, position, size));
        go.tag = "obstacle";
        go.layer = ObstacleLayer;
        return go;
    }

    static GameObject Pickup(string name, Transform parent, Vector3 position, float size)
    {
        GameObject go = Box(name, parent, position, new Vector3(size, size, size), true);
        go.layer = PickupLayer;
        return go;
    }

    static GameObject Curved(GameObject go)
    {
        go.renderer.sharedMaterial = Mat("Custom/Curved lightmapped");
        return go;
    }

    /// <summary>
    /// A tower beside the track whose bullet (the clip would fly it) waits on the lane.
    /// </summary>
    static void Tower(Transform segment, float laneX, float z)
    {
        float side = LaneWidth * 2;
        GameObject tower = Obstacle("Tower", segment, new Vector3(side, 1.5f, z), new Vector3(0.8f, 3, 0.8f));
        Clips(tower, 2f, false, "Take 001");
        TowerController controller = tower.AddComponent<TowerController>();
        GameObject bullet = Pickup("bullets", tower.transform, new Vector3(laneX - side, -0.7f, 0), 0.4f);
        controller.bullet = bullet;
        BulletController shot = bullet.AddComponent<BulletController>();
        shot.parent = controller;
        shot.explosion = Particles("Explosion", tower.transform, new Vector3(laneX - side, -0.7f, 0));
    }

    /// <summary>
    /// A cart that rushes back along its lane from z to z - 15 (the root is turned round, so its
    /// local +z, the way MovingObstacle measures, points at the player).
    /// </summary>
    static void Mover(Transform segment, float x, float z)
    {
        GameObject root = Make("MovingObstacle", segment, new Vector3(x, 0, z));
        root.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);
        MovingObstacle mover = root.AddComponent<MovingObstacle>();
        Transform cart = Obstacle("Cart", root.transform, new Vector3(0, 0.75f, 0), new Vector3(0.9f, 1.5f, 0.9f)).transform;
        Set(mover, "_object", cart);
        Set(mover, "EndPoint", Make("EndPoint", root.transform, new Vector3(0, 0.75f, 15)).transform);
        mover.speed = 6;
        mover.spawnProbability = 0.7;
    }

    /// <summary>
    /// An inspector value on a private [SerializeField] field.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
