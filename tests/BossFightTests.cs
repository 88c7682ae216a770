// Each boss of the game fighting in its room, with its attack AIs as its prefab holds them.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each fact starts from a fresh BossScene and builds one boss with its attack AIs, stepping it
/// through intro and attacks, with some animation events raised by hand.
/// </summary>
public class BossFightTests : EngineTest
{
    public BossFightTests() => BossScene.Build();

    /// <summary>
    /// Same helper as in Boss2Tests: inactive creation, then the requested active flag.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = BossScene.Inactive(name, parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Unlike Boss2Tests' helper, this adds no Rotationable or team: the attack component goes on
    /// an inactive child named after its type.
    /// </summary>
    private static T Attack<T>(GameObject boss, params (string, object)[] fields) where T : Component => Child(boss, typeof(T).Name, false).Add<T>(fields);

    /// <summary>
    /// The ray indicator is built inactive with a LineRenderer as its beam.
    /// </summary>
    private static RayIndicator Ray(GameObject parent)
    {
        GameObject go = Child(parent, "Ray", false);
        return go.Add<RayIndicator>(("_beam", go.AddComponent<LineRenderer>()));
    }

    [Fact]
    public void SkeletonKingStandsUpSpinsAtTheHeroesAndGetsItsSpeedBackAfterTheSpin()
    {
        // The NavMeshAgent is added before NewBoss, so the king's agent field can be set from the
        // same object.
        GameObject go = BossScene.Inactive("Skeleton King");
        go.AddComponent<UnityEngine.AI.NavMeshAgent>();
        var king = BossScene.NewBoss<SkeletonKingBoss>(go, 100, BossScene.Controller(new[] { "IsDead", "#Stand", "Spinning" }, "Idle"));
        // The speed of 3 is recorded here, so the last check can show that the spin gives it back.
        go.GetComponent<Movable>().Speed = 3f;
        GameObject sword = Child(go, "Sword");
        king.Set("_sword", sword.AddComponent<ContactWeapon>()).Set("_navMeshAgent", go.GetComponent<UnityEngine.AI.NavMeshAgent>());
        // NewBoss puts the animator on a "Model" child; that child is the model the spin turns.
        GameObject model = king.AnimatorWrapper.gameObject;
        model.AddComponent<PositionStaysAt>();
        // The spin damage dealer starts inactive; it must be active during the spin and inactive
        // after it.
        GameObject damage = Child(go, "Spin damage", false);
        var spin = Attack<SkeletonKingSpinAttackAI>(go, ("_modelToSpin", model), ("_spinningWeaponParent", Child(go, "Spin hand").transform),
            ("_damageDealer", damage), ("_spinSounds", new[] { BossScene.Clip("Whoosh") }), ("_rayIndicator", Ray(go)));
        spin.gameObject.SetActive(true);
        king.Set("_attackAIs", new BossAttackAI<SkeletonKingBoss>[] { spin });
        BossScene.Room(king);

        // The stand key time is raised before any step is taken.
        king.AnimationEvents.OnAnimationKeyTime("Stand", "Stood"); // the stand clip's key time
        Engine.StepSeconds(4f + 2.5f); // the intro, then the spin's preparation

        Assert.Equal(spin, king.CurrentAttack);
        Assert.True(damage.activeSelf);
        // During the spin the sword is moved under the "Spin hand" child of the king's root.
        Assert.Equal(spin.transform.parent.Find("Spin hand"), king.Sword.transform.parent);
        Engine.StepSeconds(3f); // the spin
        Assert.False(damage.activeSelf);
        Assert.Equal(3f, king.Movable.Speed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WerewolfFallsScreamsRunsAtTheHeroesAndScreamsADoorOpenWhenItsLifeDrops()
    {
        GameObject go = BossScene.Inactive("Werewolf");
        // The werewolf starts 5 units up, and the first check after the intro needs it on the
        // ground at y 0.
        go.transform.position = Vector3.up * 5;
        // Three triggers and the IsDead bool: falling stops, the scream, and the attack.
        var wolf = BossScene.NewBoss<WerewolfBoss>(go, 100, BossScene.Controller(new[] { "IsDead", "#StopFalling", "#Scream", "#Attack" }, "Idle"));
        GameObject vfx = Child(go, "Scream VFX");
        vfx.AddComponent<ParticleSystem>();
        wolf.Set("_weapon", Child(go, "Claws").AddComponent<ContactWeapon>()).Set("_screamVFX", vfx.AddComponent<ParticleSystemWrapper>());
        // The wall starts active; the door's activer deactivates it.
        GameObject wall = BossScene.Inactive("Wall of the first door");
        wall.SetActive(true);
        var scream = Attack<WerewolfScreamAI>(go);
        // The door type is non-public and nested, so it is made by reflection with nonPublic:
        // true, given a 0.5 life ratio and the wall's activer, then added to the scream's list.
        var door = System.Activator.CreateInstance(typeof(WerewolfScreamAI).GetNestedType("DoorWithLifeRatio", System.Reflection.BindingFlags.NonPublic), true);
        door.Set("LifeRatio", 0.5f).Set("GameObjectsActiver", BossScene.Activer(wall, false));
        ((System.Collections.IList)scream.Get<object>("_doorsToOpen")).Add(door);
        var run = Attack<WerewolfRunAttackAI>(go);
        scream.gameObject.SetActive(true);
        run.gameObject.SetActive(true);
        wolf.Set("_attackAIs", new BossAttackAI<WerewolfBoss>[] { scream, run });
        BossScene.Room(wolf);

        Engine.StepSeconds(2f + 2.75f + 3.5f); // the fall, the scream, the end of the intro in slow motion
        // After the intro the wolf has landed at y 0.
        Assert.Equal(0f, wolf.transform.position.y);
        Assert.Equal(run, wolf.CurrentAttack);
        Vector3 before = wolf.transform.position;
        Engine.StepSeconds(1f);
        // A second of running must move it.
        Assert.NotEqual(before, wolf.transform.position);

        // 60 points of life, more than half of the 100 it was given.
        wolf.Health.RemoveLife(BossScene.Hero, 60);
        Engine.StepSeconds(1.5f);
        Assert.Equal(scream, wolf.CurrentAttack);
        Assert.False(wall.activeSelf);
        wolf.AnimationEvents.OnAnimationEnd(WerewolfBoss.ScreamAnimationTriggerName); // the scream clip's end
        // Two frames after the scream's end, the run attack is current again.
        Engine.Step(2);
        Assert.Equal(run, wolf.CurrentAttack);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GrydanFliesInLandsAndThrowsLavaEachTimeItLosesATenthOfItsLife()
    {
        GameObject go = BossScene.Inactive("Grydan");
        // Grydan starts 3 units up and flies in at intro speed 5 to the landing point at z 4.
        go.transform.position = Vector3.up * 3;
        var grydan = BossScene.NewBoss<GrydanBoss>(go, 100, BossScene.Controller(new[] { "IsDead", "Fly", "#IntroScream", "#ScreamThrowLava", "#Attack" }, "Idle"));
        GameObject landing = BossScene.Inactive("Landing");
        landing.transform.position = new Vector3(0, 0, 4);
        grydan.Set("_startPosition", landing.transform).Set("_introSpeed", 5f).Set("_accelerator", go.AddComponent<MovableAccelerator>());
        var walk = Attack<GrydanWalkAndBite>(go, ("_biteWeapon", Child(go, "Jaws").AddComponent<ContactWeapon>()));
        GameObject puddle = Engine.NewPrefab("Lava puddle");
        GameObject ball = Engine.NewPrefab("Lava ball");
        // The lava ball leaves a puddle prefab when it reaches the ground.
        ball.Add<ParabolicProjectile>(("_toInitializeOnGroundPrefab", puddle));
        GameObject bounds = BossScene.Inactive("Throw bounds");
        // An 8 by 8 flat box around the origin bounds where the lava is thrown.
        bounds.AddComponent<BoxCollider>().size = new Vector3(8, 0, 8);
        bounds.SetActive(true);
        Transform puddles = new GameObject("Puddles").transform;
        var lava = Attack<GrydanThrowLava>(go, ("_throwBounds", bounds.GetComponent<BoxCollider>()), ("_startPosition", go.transform),
            ("_parabolicProjectilePrefab", ball), ("_lavaPuddleParent", puddles));
        walk.gameObject.SetActive(true);
        lava.gameObject.SetActive(true);
        grydan.Set("_attackAIs", new BossAttackAI<GrydanBoss>[] { walk, lava });
        BossScene.Room(grydan);

        Engine.StepSeconds(1f + 1f + 3.5f); // the flight, the scream, the end of the intro in slow motion
        Assert.Equal(0f, grydan.transform.position.y);
        Assert.Equal(walk, grydan.CurrentAttack);
        // From the landing at z 4 towards the hero at the origin, z must sit between 1 and 3.9.
        Assert.InRange(grydan.transform.position.z, 1f, 3.9f); // walking to the hero

        // 15 points off crosses at least one tenth of its life.
        grydan.Health.RemoveLife(BossScene.Hero, 15);
        Engine.StepSeconds(1.5f);
        Assert.Equal(lava, grydan.CurrentAttack);
        grydan.AnimationEvents.OnAnimationKeyTime("ScreamThrowLava", "Throw"); // the clip's key time
        Engine.StepSeconds(3f);
        // Three seconds after the throw key time, five puddles sit under the puddle parent.
        Assert.Equal(5, puddles.childCount);
        grydan.AnimationEvents.OnAnimationEnd("ScreamThrowLava");
        Engine.Step(2);
        // Two frames after the clip's end, walking is current again.
        Assert.Equal(walk, grydan.CurrentAttack);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShamanCallsLightningsThenWalksToAFreeSocleAndPutsATotemThatHealsIt()
    {
        GameObject go = BossScene.Inactive("Shaman");
        // IntroMagicZoneAttack is a bool, InvocationSpeed a float and Invoke a trigger.
        var shaman = BossScene.NewBoss<ShamanBoss>(go, 100, BossScene.Controller(new[] { "IsDead", "IntroMagicZoneAttack", ".InvocationSpeed", "#Invoke" }, "Idle"));
        var agent = go.AddComponent<UnityEngine.AI.NavMeshAgent>();
        agent.speed = 5f;
        // The lightnings start inactive; the Start key time turns them on.
        GameObject lightnings = Child(go, "Lightnings", false);
        GameObject socle = BossScene.Inactive("Socle");
        // The socle at (4, 0, 4) lies about 5.7 units from the origin.
        socle.transform.position = new Vector3(4, 0, 4);
        GameObject totem = Engine.NewPrefab("Heal totem");
        // The totem has 10 health with no automatic death and heals 10 per second through its
        // particle wrapper.
        totem.Add<Health>(("_maxHealth", 10f), ("_automaticDeath", false));
        GameObject particles = Child(totem, "Particles");
        particles.AddComponent<ParticleSystem>();
        particles.AddComponent<SetableParticleSystemColor>();
        Child(totem, "Mesh").AddComponent<MeshRenderer>();
        totem.Add<HealShamanTotem>(("_particles", particles), ("_outlinable", totem.AddComponent<EPOOutline.Outlinable>()),
            ("_healParticleSystem", particles.AddComponent<ParticleSystemWrapper>()), ("_healPerSecond", 10f));
        shaman.Set("_navMeshAgent", agent).Set("_lightningsParent", lightnings).Set("_lightningAudioSource", go.AddComponent<AudioSource>())
            .Set("_positionStayAtAnimation", shaman.AnimatorWrapper.gameObject.AddComponent<PositionStaysAt>())
            .Set("_totemSocles", new[] { socle.AddComponent<TotemSocle>() }).Set("_totemPrefab", new[] { totem });
        // "Invoke" here matches the name passed to the key-time and end events raised below.
        var put = Attack<ShamanPutTotemAI>(go, ("_invokeAnimationName", "Invoke"), ("_invokeEffect", Engine.NewPrefab("Invoke effect")));
        var wait = Attack<DoNothingAI>(go);
        put.gameObject.SetActive(true);
        wait.gameObject.SetActive(true);
        // The socle is activated only after its TotemSocle is added.
        socle.SetActive(true);
        shaman.Set("_attackAIs", new BossAttackAI<ShamanBoss>[] { put, wait });
        BossScene.Room(shaman);

        Engine.StepSeconds(2.5f); // the magic attack starts after 2 s
        Assert.True(shaman.AnimatorWrapper.GetBool("IntroMagicZoneAttack"));
        shaman.AnimationEvents.OnAnimationKeyTime("IntroMagicZoneAttack", "Start"); // the clip's key time
        Assert.True(lightnings.activeSelf);
        Engine.StepSeconds(3.5f);
        // Assert.False on a Unity object relies on its bool conversion: it passes only once the
        // lightnings object has been destroyed.
        Assert.False(lightnings);
        Assert.Equal(put, shaman.CurrentAttack);

        shaman.Health.RemoveLife(BossScene.Hero, 50);
        // Health is read after the hit, so the later check measures only healing.
        float hurt = shaman.Health.CurrentHealth;
        Engine.StepSeconds(3f); // walks to the socle
        // After 3 s of walking the shaman must stand within 2.1 units of the socle.
        Assert.InRange(Vector3.Distance(shaman.transform.position, socle.transform.position), 0f, 2.1f);
        shaman.AnimationEvents.OnAnimationKeyTime("Invoke", "Invoke");
        shaman.AnimationEvents.OnAnimationEnd("Invoke");
        // Right after the invoke events the socle already holds a totem, before any step.
        Assert.True(socle.GetComponent<TotemSocle>().HaveTotem);
        Engine.StepSeconds(2.5f);
        Assert.Equal(wait, shaman.CurrentAttack);
        // More than 10 life must have come back in the 2.5 s.
        Assert.True(shaman.Health.CurrentHealth > hurt + 10);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlagueDoctorThrowsItsTableThenRollsImmuneToATargetDroppingPoison()
    {
        GameObject go = BossScene.Inactive("Plague Doctor");
        var doctor = BossScene.NewBoss<PlagueDoctor>(go, 100, BossScene.Controller(new[] { "IsDead", "AnimationIntro", "Roll" }, "Idle"));
        // The table at z 7 has a collider and gets a Rigidbody, which the doctor holds.
        GameObject table = BossScene.Inactive("Table");
        table.AddComponent<BoxCollider>();
        table.transform.position = new Vector3(0, 0, 7);
        doctor.Set("_navMeshAgent", go.AddComponent<UnityEngine.AI.NavMeshAgent>()).Set("_table", table.AddComponent<Rigidbody>());
        // The two roll targets lie at x −6 and x 6, both at z 8.
        var targets = new[] { new GameObject("Left").transform, new GameObject("Right").transform };
        targets[0].position = new Vector3(-6, 0, 8);
        targets[1].position = new Vector3(6, 0, 8);
        GameObject poison = Engine.NewPrefab("Poison");
        var roll = Attack<PlagueDoctorRollAI>(go, ("_targets", targets), ("_toDropPrefab", poison));
        roll.gameObject.SetActive(true);
        table.SetActive(true);
        doctor.Set("_attackAIs", new BossAttackAI<PlagueDoctor>[] { roll });
        BossScene.Room(doctor);

        Engine.StepSeconds(1.5f);
        Assert.True(doctor.AnimatorWrapper.GetBool("AnimationIntro"));
        // Two frames after the Lifted key time, the table must be moving upwards.
        doctor.AnimationEvents.OnAnimationKeyTime("AnimationIntro", "Lifted"); // the intro clip's key times
        Engine.Step(2);
        Assert.True(table.GetComponent<Rigidbody>().velocity.y > 0);
        doctor.AnimationEvents.OnAnimationKeyTime("AnimationIntro", "End");
        Engine.StepSeconds(3.5f);

        Assert.Equal(roll, doctor.CurrentAttack);
        Assert.True(doctor.Health.IsImune);
        // While rolling the doctor is immune, so RemoveLife takes nothing.
        Assert.Equal(0f, doctor.Health.RemoveLife(BossScene.Hero, 10));
        // Off the centre line towards a target, but no further out than x ±6.
        Assert.InRange(System.Math.Abs(doctor.transform.position.x), 0.5f, 6f);
        // The poison is dropped inside the boss room, which is the doctor's parent.
        Assert.Contains(doctor.transform.parent.GetComponentsInChildren<Transform>(), t => t.name.StartsWith("Poison"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BossHazardsRunInAnObjectiveRoomFromItsStartToItsEnd()
    {
        GameObject roomGo = BossScene.Inactive("Objective room"); // held as data: its own start is another job
        // The room sits at (3, 0, 3), and its floor button at (5, 0.1, 5).
        roomGo.transform.position = new Vector3(3, 0, 3);
        GameObject button = BossScene.Inactive("Floor button", roomGo.transform);
        button.transform.position = new Vector3(5, 0.1f, 5);
        var room = roomGo.Add<ObjectiveRooms.EmptyObjectiveRoom>(("_objectiveRoomCommonData",
            roomGo.Add<ObjectiveRooms.ObjectiveRoomCommonData>(("_floorButton", button.AddComponent<FloorButton>()))));
        GameObject ball = Engine.NewPrefab("Potion");
        ball.Add<ParabolicProjectile>(("_toInitializeOnGroundPrefab", Engine.NewPrefab("Poison")));
        GameObject hazards = BossScene.Inactive("Hazards");
        // Both hazard components share one object, so a single activation wakes them both.
        var potions = hazards.Add<BossAttackObjectiveRoomPlagueDoctor>(("_projectilePrefab", ball));
        hazards.Add<BossAttackObjectiveRoomSkeletonKing>(("_continuousSpawnerPrefab", Engine.NewPrefab("Skeleton spawner")));
        hazards.SetActive(true);
        // Counts the room's descendants, inactive ones included, whose names start with the given
        // prefix, which matches clone names such as "Potion(Clone)".
        int Count(string name) => roomGo.GetComponentsInChildren<Transform>(true).Count(t => t.name.StartsWith(name));

        // Start callbacks go to every objective room listener, passing this room.
        ObjectiveRooms.ObjectiveRoom.AllOnStarted(room);
        Engine.StepSeconds(4.5f);
        Assert.Same(room, potions.RunningObjectiveRoom);
        Assert.Equal(1, Count("Potion")); // one a hero each 4 s
        // The skeleton spawner is placed at the button's x and z, with y dropped to 0.
        Assert.Equal(new Vector3(5, 0, 5), roomGo.transform.Find("Skeleton spawner(Clone)").position);

        ObjectiveRooms.ObjectiveRoom.AllOnFinished(room);
        Engine.StepSeconds(4.5f);
        Assert.Equal(1, Count("Potion"));
        // After the finish no new potion is thrown and the spawner is removed from the room.
        Assert.Equal(0, Count("Skeleton spawner"));
        Assert.Empty(Engine.Errors);
    }
}
