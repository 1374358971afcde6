/*
 * Builds each scene when Host.Load calls the builder that Register stored under the scene's name,
 * after the host has emptied its object list. The menu scenes each hold one Canvas with a
 * UIManager. Level 01 assembles the sub (body, two controller scripts, sonar, laser, audio), a
 * camera tied to it, the in-game UI, two rocks, three mines and a spike. Every object created here
 * joins Host.objects as soon as it is constructed.
 */
using UnityEngine;

/// <summary>
/// The host's part of the scenes: each is made of the real scripts, with their public fields set
/// as the scene sets them. Missing art (meshes, materials, clips) is a blank placeholder with a
/// name. Top-down: x is east, z is north, and the sub starts at the origin facing north.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Layers are bit indexes and masks are built as 1 &lt;&lt; layer, so the sub's target mask 1
    /// &lt;&lt; 13 | 1 &lt;&lt; 14 is 8192 + 16384 = 24576. The sub and the missiles stay on layer
    /// 0 and match none of these masks.
    /// </summary>
    public const int RockLayer = 12, MineLayer = 13, SpikeLayer = 14;

    public static void Register()
    {
        foreach (string menu in new[] { "MainMenu", "Controls", "Credits" })
            Host.scenes[menu] = () => new GameObject("Canvas").AddComponent<UIManager>();
        Host.scenes["Level 01"] = Level01;
    }

    static void Level01()
    {
        GameObject sub = Make("Sub", 0, 0, 0, 1);
        Rigidbody body = sub.AddComponent<Rigidbody>();
        body.mass = 50;
        // With dt 0.02, Physics.Step keeps 1 - 2 × 0.02 = 0.96 of the velocity each frame, and the
        // angular drag below keeps 1 - 4 × 0.02 = 0.92 of the spin.
        body.drag = 2;
        body.angularDrag = 4;
        PlayerController controller = sub.AddComponent<PlayerController>();
        controller.firstGearSpeed = 1;
        controller.secondGearSpeed = 2;
        controller.firstGearTurningRate = 4;
        controller.secondGearTurningRate = 6;
        controller.longitudinalSpeed = 5;
        controller.triggerDirectionModifier = 0.5f;
        controller.bumperSpeedModifier = 5;
        controller.brakeModifier = -5; // opposes the motion
        controller.gearShift = new AudioClip { name = "Gear Shift" };
        controller.weaponSwap = new AudioClip { name = "Weapon Swap" };
        controller.engine = new AudioClip { name = "Engine" };
        PlayerControllerTemporary player = sub.AddComponent<PlayerControllerTemporary>();
        player.sonarPrefab = Missile("Sonar", false);
        player.empPrefab = Missile("EMP", true);
        player.spikeDamage = new AudioClip { name = "Spike Damage" };
        player.mineDamage = new AudioClip { name = "Mine Damage" };
        player.death = new AudioClip { name = "Death" };
        player.shootRadar = new AudioClip { name = "Shoot Radar" };
        player.shootEMP = new AudioClip { name = "Shoot EMP" };
        // The sub's sonar reaches up to 20 units over an 80 degree view and looks for mines and
        // spikes, with rocks as obstacles.
        Sonar(sub, 20, 80, 1 << MineLayer | 1 << SpikeLayer);
        sub.AddComponent<LineRenderer>();
        sub.AddComponent<AudioSource>();

        GameObject camera = new GameObject("Main Camera");
        camera.transform.position = new Vector3(0, 40, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraManager>().sub = sub;

        new GameObject("In Game UI").AddComponent<InGameUI>();

        // Rock 1 stands 5 units west of the start and Rock 2 at (2, 2.5); both have radius 1.
        Rock(1, -5, 0);
        Rock(2, 2, 2.5f);
        Mine(1, 0, 20);
        Mine(2, 3, 20);
        Mine(3, 12, 20);
        // The arguments run x, z, layer, radius: the spike is 5 units south on layer 14, so the
        // sub touches it once their centres are within 1 + 1 = 2.
        Make("Spike", 0, -5, SpikeLayer, 1).AddComponent<Spike>();
    }

    static GameObject Make(string name, float x, float z, int layer, float radius)
    {
        GameObject o = new GameObject(name) { layer = layer };
        o.transform.position = new Vector3(x, 0, z);
        // The sphere collider is the only shape that Physics queries, rays and contacts look at.
        o.AddComponent<SphereCollider>().radius = radius;
        return o;
    }

    static FieldOfView Sonar(GameObject o, float maxViewRadius, float viewAngle, int targetMask)
    {
        FieldOfView fov = o.AddComponent<FieldOfView>();
        fov.maxViewRadius = maxViewRadius;
        fov.viewAngle = viewAngle;
        fov.targetMask = targetMask;
        fov.obstacleMask = 1 << RockLayer;
        fov.meshResolution = 0.5f;
        fov.edgeResolveIterations = 4;
        fov.edgeDistanceThreshold = 0.5f;
        fov.viewMeshFilter = o.AddComponent<MeshFilter>();
        return fov;
    }

    // A prefab: kept out of the scene until the sub clones it.
    static GameObject Missile(string name, bool isEmp)
    {
        GameObject o = Make(name, 0, 0, 0, 0.5f);
        o.tag = "Missile";
        MoveMissile move = o.AddComponent<MoveMissile>();
        move.speed = 10;
        move.missileRadius = 0.5f;
        move.collisionRadius = 4;
        move.isEmp = isEmp;
        // The EMP carries the mine layer's mask, 1 << 13 = 8192, while the sonar missile carries
        // 0.
        move.layerId = isEmp ? 1 << MineLayer : 0;
        o.AddComponent<Rigidbody>();
        // The missile's pulse starts with a maximum radius of 0 and a 361 degree angle.
        Sonar(o, 0, 361, 1 << MineLayer | 1 << SpikeLayer).radarSpeed = 4;
        // Taking the prefab out of Host.objects keeps it from updating, colliding or being found.
        // Instantiate still copies its tag, layer and components into each clone.
        Host.objects.Remove(o);
        return o;
    }

    static void Mine(int number, float x, float z)
    {
        GameObject o = Make("Mine " + number, x, z, MineLayer, 1);
        o.AddComponent<Renderer>().material = new Material { name = "Mine", color = Color.red };
        // A target mask of 0 gives the mine's own pulse nothing to see, while rocks still block
        // it.
        Sonar(o, 0, 361, 0);
        o.AddComponent<Mine>().isActive = true;
    }

    static void Rock(int number, float x, float z)
    {
        GameObject o = Make("Rock " + number, x, z, RockLayer, 1);
        o.AddComponent<MeshFilter>();
        o.AddComponent<MeshRandomizer>().m_Meshes = new[] { new Mesh { name = "Rock A" }, new Mesh { name = "Rock B" }, new Mesh { name = "Rock C" } };
    }
}
