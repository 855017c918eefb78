/*
 * Tests driving and car damage on a car assembled in code. The constructor boots, activates the
 * on-screen stick, creates the local character (owner 0, group 0) and the car, then runs one
 * frame. Build adds the network view, car, controller, body, audio, four wheel colliders with
 * meshes and a get-out point, setting private fields by reflection while the object is inactive.
 * Drag sets the body velocity, sends a stick drag and runs 0.1 s. Tests cover entering and
 * leaving, steering and torque, the speed cap, collision and zone damage, death, state sync and
 * aim-bar colours.
 */
using System.Linq;
using System.Reflection;
using Battle_Royale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class VehicleTests : Game
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets a fresh character, car and
    /// wheels.
    /// </summary>
    Character me;
    Car car;
    BaseVehicleController ctl;
    Rigidbody rb;
    WheelCollider[] w;
    GameObject[] m;

    public VehicleTests()
    {
        Start();
        Boot.UIRoot.Stick.Activate();
        me = Char(0, 0);
        car = Build();
        ctl = car.GetComponent<BaseVehicleController>();
        rb = car.GetComponent<Rigidbody>();
        // One frame lets the car's wake-up create its get-in indicator and health bar before any
        // test looks at them.
        Player.Frame(1f / 30);
    }

    /// <summary>
    /// GetField with NonPublic does not return private fields declared on base types, so the loop
    /// walks up BaseType until the field appears. If no type has it, t ends up null and the call
    /// throws.
    /// </summary>
    static void Set(object o, string name, object value)
    {
        var t = o.GetType();
        while (t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) == null)
            t = t.BaseType;
        t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    Car Build()
    {
        var go = new GameObject("car");
        go.SetActive(false);
        go.AddComponent<PhotonView>();
        var v = go.AddComponent<Car>();
        var c = go.AddComponent<BaseVehicleController>();
        go.AddComponent<Rigidbody>();
        go.AddComponent<CarAudio>();
        // Indices 0 and 1 are the steered front wheels and 2 and 3 the rear ones, as the steering
        // and drive-type asserts show.
        w = Enumerable.Range(0, 4).Select(i => Child(go, "wheel").AddComponent<WheelCollider>()).ToArray();
        m = Enumerable.Range(0, 4).Select(i => Child(go, "mesh")).ToArray();
        var outPos = Child(go, "out");
        // The get-out point sits 3 units along x, so a car at x = 10 puts the driver at (13, 0,
        // 0).
        outPos.transform.localPosition = new Vector3(3, 0, 0);
        Set(c, "m_WheelColliders", w);
        Set(c, "m_WheelMeshes", m);
        Set(c, "m_MaximumSteerAngle", 30f);
        Set(c, "m_FullTorqueOverAllWheels", 400f);
        Set(c, "m_Topspeed", 100f);
        Set(c, "m_Downforce", 0f); // no ground under the stand-in body to take it
        Set(v, "getOutPos", outPos.transform);
        Set(v, "_carInfoParent", Child(go, "info").transform);
        go.SetActive(true);
        return v;
    }

    static Character Char(int owner, int group)
    {
        var go = new GameObject("char");
        // Owner 0 is the character the tests treat as local; characters made with owner 2 belong
        // to someone else.
        go.AddComponent<PhotonView>().ownerId = owner;
        go.AddComponent<Collider>();
        var c = go.AddComponent<Character>();
        Set(c, "groupID", group);
        return c;
    }

    void Drag(float x, float y, Vector3 velocity)
    {
        rb.velocity = velocity;
        ExecuteEvents.Execute(Boot.UIRoot.Stick.gameObject, new PointerEventData { position = new Vector2(x, y) }, ExecuteEvents.dragHandler);
        // The asserts imply each stick axis reads as position / 100. For example (30, 40) gives
        // steer 0.3 and throttle 0.4.
        Player.Run(0.1f);
    }

    void Release()
    {
        ExecuteEvents.Execute(Boot.UIRoot.Stick.gameObject, new PointerEventData(), ExecuteEvents.endDragHandler);
    }

    /// <summary>
    /// Delivers a collision with the target's collider straight to the car, with no physics contact
    /// needed.
    /// </summary>
    void Hit(Component target) =>
        Player.Send(car.gameObject, "OnCollisionEnter", new Collision(target.GetComponent<Collider>()));

    /// <summary>
    /// true includes inactive children, so the bar image is found even while it is hidden.
    /// </summary>
    static Image Bar(Component ui) => ui.GetComponentInChildren<Image>(true);

    bool BarShown => car.UIEnemyEx.gameObject.activeSelf;

    [Fact]
    public void WakeSpawnsGetInIndicatorAndFullEnemyBar()
    {
        Assert.Same(Boot.UIRoot.Indicators, car.UIGetIn.transform.parent);
        Assert.Same(car.CarInfoParent, car.UIEnemyEx.transform.parent);
        Assert.True(BarShown);
        Assert.Equal(1, Bar(car.UIEnemyEx).fillAmount);
    }

    [Fact]
    public void IndicatorPutsLocalCharacterInCar()
    {
        // 250 damage leaves 750 of 1000, read back as 0.75 on the player's bar once the character
        // is in the car. Getting in also zeroes the velocity.
        car.TakeDamage(null, 250);
        rb.velocity = Vector3.forward;
        Click("btnGetIn");
        Assert.Same(car, me.Vehicle);
        Assert.Same(me, car.Character);
        Assert.Equal(0.75f, Bar(Boot.UIRoot.Player).fillAmount);
        Assert.True(rb.velocity == Vector3.zero);
    }

    [Fact]
    public void GetInToOthersCarMovesOwnershipFirst()
    {
        // The car belongs to owner 2 here. Getting in takes ownership before seating the local
        // character.
        car.photonView.ownerId = 2;
        Click("btnGetIn");
        Assert.True(car.IsMine);
        Assert.Same(me, car.Character);
    }

    [Fact]
    public void StickDrivesCar()
    {
        Click("btnGetIn");
        Drag(30, 40, new Vector3(0, 0, 50));
        // Steer 0.3 of the 30 degree maximum gives 9 on the front wheels. Throttle 0.4 of 400
        // spread over four wheels gives 40 each.
        Assert.Equal("9 9 0 0", string.Join(" ", w.Select(x => x.steerAngle)));
        Assert.All(w, x => Assert.Equal(40, x.motorTorque, 3));
        // The 50 m/s start is cut to the 100 km/h top speed, which is 100 / 3.6 m/s.
        Assert.Equal(100 / 3.6f, rb.velocity.z, 3);
    }

    [Fact]
    public void HeldStickKeepsTopSpeedAndRevsFollowSpeed()
    {
        Click("btnGetIn");
        Drag(0, 100, new Vector3(0, 0, 50));
        Player.Run(1);
        // Full throttle holds the speed at the 100 km/h cap with revs near 1. Once stopped, both
        // speed and revs fall to about 0.
        Assert.Equal(100, ctl.SpeedKPH, 3);
        Assert.InRange(ctl.Revs, 0.95f, 1);
        rb.velocity = Vector3.zero;
        Player.Run(1);
        Assert.Equal(0, ctl.SpeedKPH);
        Assert.InRange(ctl.Revs, 0, 0.05f);
    }

    [Fact]
    public void StoppedCarHitsNobodyWithOrWithoutDriver()
    {
        var other = Char(2, 0);
        Click("btnGetIn");
        Drag(0, 100, Vector3.forward * 10);
        Release();
        // After the stick is released and the car stopped, the hit does no damage. The second hit
        // comes after the driver left a moving car, and also does none.
        rb.velocity = Vector3.zero;
        Player.Run(0.1f);
        Hit(other);
        Drag(0, 100, Vector3.forward * 10);
        Click("btnGetIn");
        Hit(other);
        Assert.Equal(100, other.Health);
    }

    [Fact]
    public void DriveTypeChoosesDrivenWheels()
    {
        Click("btnGetIn");
        // Rear drive puts the full 400 on wheels 2 and 3 at 200 each; front drive puts it on 0 and
        // 1.
        foreach (var (type, torque) in new[] { (CarDriveType.RearWheelDrive, "0 0 200 200"), (CarDriveType.FrontWheelDrive, "200 200 0 0") })
        {
            // Zeroing first matters because undriven wheels would otherwise keep torque from the
            // previous drive type.
            foreach (var x in w)
                x.motorTorque = 0;
            Set(ctl, "m_CarDriveType", type);
            Drag(0, 100, Vector3.zero);
            Assert.Equal(torque, string.Join(" ", w.Select(x => x.motorTorque)));
        }
    }

    [Fact]
    public void StickIgnoredForOthersDriverAndDeadCarTiltCutsDrive()
    {
        // With someone else driving, local stick input leaves the steering at 0.
        car.photonView.RPC("RpcCarSetChar", PhotonTargets.All, Char(2, 0).ViewId);
        Drag(100, 0, Vector3.zero);
        Assert.Equal(0, w[0].steerAngle);
        car.RpcCarLeaveChar();
        Click("btnGetIn");
        // On a 20 degree tilt the stick still steers (0.6 of 30 gives 18) but the torque stays 0
        // and the velocity is left unchanged. After RpcDeath the stick no longer steers.
        car.transform.rotation = Quaternion.Euler(20, 0, 0);
        Drag(60, 80, Vector3.forward);
        Assert.Equal(18, w[0].steerAngle, 3);
        Assert.Equal(0, w[0].motorTorque);
        Assert.True(rb.velocity == Vector3.forward);
        car.photonView.RPC("RpcDeath", PhotonTargets.All, -1);
        Drag(-100, 0, Vector3.zero);
        Assert.Equal(18, w[0].steerAngle, 3);
    }

    [Fact]
    public void IndicatorGetsCharacterOutAtGetOutPoint()
    {
        // Getting out puts the character at 10 + 3 on x, clears the throttle and revs, and hides
        // the bar.
        car.transform.position = new Vector3(10, 0, 0);
        Click("btnGetIn");
        Drag(0, 100, Vector3.forward * 20);
        Click("btnGetIn");
        Assert.Null(me.Vehicle);
        Assert.True(car.LackChar);
        Assert.True(me.transform.position == new Vector3(13, 0, 0));
        Assert.Equal(0, ctl.AccelInput);
        Assert.Equal(0, ctl.Revs);
        Assert.False(BarShown);
    }

    [Fact]
    public void FastCarHitsOtherCharacterOncePerTimeout()
    {
        var other = Char(2, 0);
        Click("btnGetIn");
        Drag(0, 100, Vector3.forward * 10);
        // At 10 m/s a hit deals 50 and records the driver as attacker. A second hit right after
        // does nothing, and once 1.1 s have passed the next one deals another 50.
        Hit(other);
        Assert.Equal(50, other.Health);
        Assert.Same(me, other.LastAttacker);
        Hit(other);
        Assert.Equal(50, other.Health);
        Player.Run(1.1f);
        Hit(other);
        Assert.Equal(0, other.Health);
    }

    [Fact]
    public void SlowHitsNonCharactersAndDriverAreIgnored()
    {
        var other = Char(2, 0);
        Click("btnGetIn");
        // 4 m/s is too slow to hurt. At 10 m/s, hits on the driver, on another car or on a plain
        // collider deal no damage either.
        Drag(0, 100, Vector3.forward * 4);
        Hit(other);
        Assert.Equal(100, other.Health);
        var car2 = Build();
        car2.gameObject.AddComponent<Collider>();
        Drag(0, 100, Vector3.forward * 10);
        Hit(me);
        Hit(car2);
        Hit(new GameObject("wall").AddComponent<Collider>());
        Assert.Equal(100, me.Health);
        Assert.Equal(1000, car2.Health);
    }

    [Fact]
    public void OutsideZoneCarLosesZoneDamageEachSecond()
    {
        // ZCenter's two values match the car's x and z, so the car at the origin is outside the 10
        // radius. The first 100 lands within 0.5 s and the next after another second, giving 800
        // and a 0.8 bar. At (100, 0, 5) it is inside and takes nothing.
        Boot.Stager = new Stager { ZCenter = new Vector2(100, 0), ZRadius = 10, ZHealth = 100 };
        Player.Run(0.5f);
        Assert.Equal(900, car.Health);
        Player.Run(1);
        Assert.Equal(800, car.Health);
        Assert.Equal(0.8f, Bar(car.UIEnemyEx).fillAmount);
        car.transform.position = new Vector3(100, 0, 5);
        Player.Run(3);
        Assert.Equal(800, car.Health);
    }

    [Fact]
    public void DamageToZeroPutsDriverOutAndBlowsCarUp()
    {
        car.transform.position = new Vector3(5, 0, 0);
        Click("btnGetIn");
        // Full damage seats nobody, deactivates the car, explodes at its position and hides the
        // get-in indicator. Further damage spawns no second explosion.
        car.TakeDamage(null, 1000);
        Assert.Null(me.Vehicle);
        Assert.True(car.IsDead);
        Assert.False(car.gameObject.activeSelf);
        Assert.True(Find("Explosion(Clone)").transform.position == car.transform.position);
        Assert.False(car.UIGetIn.gameObject.activeSelf);
        car.TakeDamage(null, 10);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Explosion(Clone)");
    }

    [Fact]
    public void SerializedStateReachesOtherCar()
    {
        w[0].transform.localRotation = Quaternion.Euler(0, 20, 0);
        w[2].transform.localRotation = Quaternion.Euler(45, 0, 0);
        Click("btnGetIn");
        Drag(0, 0, Vector3.zero);
        car.TakeDamage(null, 300);
        // A writing stream collects the car's state, and its bytes are replayed through a reading
        // stream into the copy, giving 1000 - 300 = 700 health.
        var writer = new PhotonStream(true, null);
        car.OnPhotonSerializeView(writer, default);
        var copy = Build();
        copy.OnPhotonSerializeView(new PhotonStream(false, writer.ToArray()), default);
        Assert.Equal(700, copy.Health);
        Assert.Equal(20, m[1].transform.localRotation.eulerAngles.y, 3);
        Assert.Equal(45, m[3].transform.localRotation.eulerAngles.x, 3);
    }

    [Fact]
    public void AimedEmptyCarShowsGreenBarForBarTime()
    {
        // The bar is hidden first, so Point must show it again. An empty car shows green and hides
        // once enemyBarTime has passed: shown at T - 0.2, hidden by T + 0.1.
        car.UIEnemyEx.Deactivate();
        car.Point(me);
        Assert.Equal(Color.green, Bar(car.UIEnemyEx).color);
        Player.Run(Boot.Data.Game.enemyBarTime - 0.2f);
        Assert.True(BarShown);
        Player.Run(0.3f);
        Assert.False(BarShown);
    }

    [Fact]
    public void AimBarRedForEnemyBlueForTeammateNoneForDriverOrDriving()
    {
        // A driver from group 1 is an enemy to the local group 0, so the bar is red. Moving him to
        // group 0 makes it blue. Neither the driver pointing at his own car nor the local
        // character pointing while inside it shows the bar.
        var other = Char(2, 1);
        car.photonView.RPC("RpcCarSetChar", PhotonTargets.All, other.ViewId);
        car.Point(me);
        Assert.Equal(Color.red, Bar(car.UIEnemyEx).color);
        Set(other, "groupID", 0);
        car.Point(me);
        Assert.Equal(Color.blue, Bar(car.UIEnemyEx).color);
        car.UIEnemyEx.Deactivate();
        car.Point(other);
        me.OnGetInVehicle(car);
        car.Point(me);
        Assert.False(BarShown);
    }
}
