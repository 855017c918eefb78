/*
 * Tests world objects: item drops, map items and the battle map. The helpers build each object
 * inactive with a network view, a collider and the component under test, set private fields by
 * reflection and then activate it. LoadMap builds a Map_Battle with four child groups: three
 * spawns with the middle one inactive, bot waypoints at (0,0,0), (90,0,0) and (0,500,95), two
 * lobby waypoints and one car. It then calls BaseMap.Load so the map can collect them.
 */
using System;
using System.Linq;
using System.Reflection;
using Battle_Royale;
using UnityEngine;
using Xunit;

public class WorldTests : Game
{
    private MapBattle map;
    private Transform[] spawns, wps, lobby;
    private Car car;

    public WorldTests() => Start();

    /// <summary>
    /// Searches only the runtime type, so a private field declared on a base class would not be
    /// found.
    /// </summary>
    private static void Set(object o, string field, object value) =>
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

    private static Collider NewCharacter()
    {
        var go = new GameObject("character");
        go.SetActive(false);
        go.AddComponent<PhotonView>();
        var collider = go.AddComponent<Collider>();
        go.AddComponent<Character>();
        go.SetActive(true);
        return collider;
    }

    private static MapItem NewMapItem(ItemType type)
    {
        var go = new GameObject("item");
        go.SetActive(false);
        go.AddComponent<PhotonView>();
        go.AddComponent<Collider>();
        var item = go.AddComponent<MapItem>();
        Set(item, "item", new ItemData { type = type, a1 = 2 });
        go.SetActive(true);
        return item;
    }

    private static Transform Child(Transform parent, float x = 0, float y = 0, float z = 0)
    {
        var t = new GameObject("child").transform;
        t.SetParent(parent);
        t.localPosition = new Vector3(x, y, z);
        return t;
    }

    private void LoadMap()
    {
        var go = new GameObject("Map_Battle");
        go.SetActive(false);
        map = go.AddComponent<MapBattle>();
        Transform s = Child(go.transform), w = Child(go.transform), l = Child(go.transform), c = Child(go.transform);
        spawns = new[] { Child(s), Child(s), Child(s) };
        foreach (var t in spawns)
            t.gameObject.AddComponent<PlayerSpawn>();
        spawns[1].gameObject.SetActive(false);
        wps = new[] { Child(w), Child(w, 90), Child(w, 0, 500, 95) };
        lobby = new[] { Child(l), Child(l, 5) };
        car = Child(c).gameObject.AddComponent<Car>();
        Set(map, "playerSpawnsObj", s);
        Set(map, "botWaypointsParent", w);
        Set(map, "lobbyBotWaypointsParent", l);
        Set(map, "carsParent", c);
        go.SetActive(true);
        ((BaseMap)map).Load();
    }

    [Fact]
    public void DropTakesItemsAndIsPickedUpOnStep()
    {
        // The trigger is switched off on the prefab before spawning and restored afterwards. The
        // spawned drop must therefore activate its own trigger, and the prefab asset is left as it
        // was for later tests.
        var prefabTrigger = Resources.Load<BaseDrop>("BaseDrop").transform.Find("_trigger").gameObject;
        prefabTrigger.SetActive(false);
        var drop = Boot.Spawn<BaseDrop>(null);
        prefabTrigger.SetActive(true);
        var trigger = drop.transform.Find("_trigger").gameObject;
        Assert.True(trigger.activeSelf);

        // The data is read in triples of type, a1 and a2, where type 0 is Weapon and 1 is Medkit.
        drop.NetWorldItemData(new[] { 0, 4, 30, 1, 2, 0 });
        Assert.Equal(new[] { (ItemType.Weapon, 4, 30), (ItemType.Medkit, 2, 0) }, drop.Data.Select(d => (d.type, d.a1, d.a2)));

        var character = NewCharacter();
        var pickup = character.GetComponent<Character>().Pickup;
        Player.Send(trigger, "OnTriggerEnter", character);
        // Entering the trigger offers the drop's items to the character's pickup, and leaving it
        // empties the pickup.
        Assert.Equal(drop.Data, pickup.Items);
        Player.Send(trigger, "OnTriggerExit", character);
        Assert.Empty(pickup.Items);
    }

    [Fact]
    public void DropWithoutItemsIsDestroyedAndUnknownTypeThrows()
    {
        var none = Boot.Spawn<BaseDrop>(null);
        var empty = Boot.Spawn<BaseDrop>(null);
        var odd = Boot.Spawn<BaseDrop>(null);
        none.NetWorldItemData(new int[0]);
        // None of these triples yields an item, so this drop is destroyed just like the one given
        // no data at all.
        empty.NetWorldItemData(new[] { 0, 4, -1, 1, 0, 0, 2, 0, 0 });
        // Type 9 throws, and that drop survives the next frame.
        Assert.Throws<Exception>(() => odd.NetWorldItemData(new[] { 1, 1, 0, 9, 1, 1 }));
        Player.Frame(0.1f);
        Assert.False(none);
        Assert.False(empty);
        Assert.True(odd);
    }

    [Fact]
    public void DropWithLifeTimeIsDestroyedAfterIt()
    {
        var prefab = Resources.Load<BaseDrop>("BaseDrop");
        // LiveTime is changed on the prefab between spawns, and each spawned drop keeps the value
        // it was made with. The drop with 3 s is gone between 2.9 and 3.1 s, and the one with -1
        // remains.
        Set(prefab, "LiveTime", 3f);
        var drop = Boot.Spawn<BaseDrop>(null);
        Set(prefab, "LiveTime", -1f);
        var lasting = Boot.Spawn<BaseDrop>(null);
        Player.Run(2.9f);
        Assert.True(drop);
        Player.Run(0.2f);
        Assert.False(drop);
        Assert.True(lasting);
    }

    [Fact]
    public void DespawnedDropDropsTriggerHandlersAndData()
    {
        var drop = Boot.Spawn<BaseDrop>(null);
        drop.NetWorldItemData(new[] { 1, 2, 0 });
        var data = drop.Data;
        var trigger = drop.transform.Find("_trigger").GetComponent<ColliderTrigger>();
        drop.Despawn();
        Player.Frame(0.1f);
        Assert.Empty(data);
        Assert.False(trigger.gameObject.activeSelf);
        foreach (var e in new[] { "TriggerEnter", "TriggerExit" })
            Assert.Null(typeof(ColliderTrigger).GetField(e, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(trigger));
    }

    [Fact]
    public void MapItemHoldsItsItemAndIsPickedUpOnStep()
    {
        var item = NewMapItem(ItemType.Jacket);
        // The map item turns its own collider into a trigger.
        Assert.True(item.GetComponent<Collider>().isTrigger);
        Assert.Equal((ItemType.Jacket, 2), (item.Data.Single().type, item.Data[0].a1));

        var character = NewCharacter();
        var pickup = character.GetComponent<Character>().Pickup;
        Player.Send(item.gameObject, "OnTriggerEnter", character);
        Assert.Equal(item.Data, pickup.Items);
        Player.Send(item.gameObject, "OnTriggerExit", character);
        Assert.Empty(pickup.Items);
    }

    [Fact]
    public void MapItemTakesSentItemsHidesWhenEmptyAndRejectsUnknownType()
    {
        var item = NewMapItem(ItemType.Weapon);
        // New data replaces the item's contents, with type 2 read as Jacket. Data yielding no item
        // hides the object.
        item.NetWorldItemData(new[] { 1, 3, 0, 2, 1, 0 });
        Assert.Equal(new[] { ItemType.Medkit, ItemType.Jacket }, item.Data.Select(d => d.type));
        item.NetWorldItemData(new[] { 0, 4, -1 });
        Assert.False(item.gameObject.activeSelf);
        // An unknown type in the item field throws as soon as the object is activated.
        Assert.Throws<Exception>(() => NewMapItem((ItemType)9));
    }

    [Fact]
    public void BattleMapLoadCollectsActiveSpawnsWaypointsAndCars()
    {
        LoadMap();
        // The inactive middle spawn is skipped.
        Assert.Equal(new[] { spawns[0], spawns[2] }, map.PlayerSpawns.Select(p => p.transform));
        Assert.Same(car, Assert.Single(map.Cars));
        Assert.Contains(map.RandomLobbyWaypoint(), lobby);
    }

    [Fact]
    public void PointsInZoneKeepThoseWellInsideOrOneRandom()
    {
        LoadMap();
        Boot.Stager = new Stager { ZCenter = new Vector2(0, 0), ZRadius = 100 };
        // With radius 100 and margin 5, the waypoints at 0 and 90 are kept and wps[2] is left out.
        // A margin of 150 leaves none, so one random waypoint is returned.
        Assert.Equal(new[] { wps[0], wps[1] }, map.PointsInZone(5));
        Assert.Contains(Assert.Single(map.PointsInZone(150)), wps);
    }

    [Fact]
    public void BotLandingPointsGoNearestFreeFirst()
    {
        LoadMap();
        var at = new Vector3(0, 0, 60);
        // Measured in x and z only, wps[2] is 35 from (0, 0, 60), closer than wps[0] at 60 and
        // wps[1] at about 108, despite its height of 500.
        Assert.Same(wps[2], map.XZClosestPoint(at));
        // Landing points are handed out by nearest free: 35, then 60, then 108. Once all three are
        // taken, a fourth call returns wps[0]. Clearing the occupation makes wps[2] available
        // again.
        Assert.Equal(new[] { wps[2], wps[0], wps[1], wps[0] }, Enumerable.Range(0, 4).Select(_ => map.GetBotLandingPoint(at)));
        map.ClearPointsOccupation();
        Assert.Same(wps[2], map.GetBotLandingPoint(at));
    }
}
