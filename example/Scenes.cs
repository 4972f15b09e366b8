// The scenes and prefabs, laid out as a designer would in the editor: what the scene files hold. Art is blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using Prototype.NetworkLobby;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Builds every prefab once into static fields, then registers three scene builders that assemble
/// each scene's objects from those prefabs and from the small helpers at the bottom. Register has
/// to run before any scene is built, because the builders read the prefab fields. The menu scene
/// carries the persistent UI with statistics, achievements and the main menu. The lobby and game
/// scenes share one builder, which differs only in the network manager it creates and the scene
/// index it hands to the music. Components are attached through the Add extension, which configures
/// each one right after it is attached.
/// </summary>
public static class Scenes
{
    public const string Menu = "MainMenu", Lobby = "NetworkLobbyTest", Game = "Game";
    /// <summary>
    /// These build indices must agree with the order in the Register summary, since the music
    /// manager and the achievement manager compare scene indices, not names.
    /// </summary>
    public const int LobbyIndex = 1, GameIndex = 2;

    static AudioClip menuMusic, nightMusic;
    static GameObject pistolBullet, rocket, towerBullet, muzzleFlash, explosion, coin, playerPrefab;
    static GameObject ghoul, skeleton, necromancer;
    /// <summary>
    /// drops is one list shared by all three enemy kinds; spawnPrefabs is copied into each network
    /// manager, so changes to a manager's list leave this one alone.
    /// </summary>
    static List<GameObject> drops, spawnPrefabs;

    /// <summary>The build settings: MainMenu 0, NetworkLobbyTest 1, Game 2.</summary>
    public static void Register()
    {
        // Prefabs come first because the scene builders read these fields, and a builder run
        // before them would find null prefabs.
        MakePrefabs();
        Engine.AddScene(Menu, BuildMenu);
        // Lobby and Game differ only in withLobby, so both scenes get the same world and HUD.
        Engine.AddScene(Lobby, () => BuildGame(true));
        Engine.AddScene(Game, () => BuildGame(false));
    }

    static void MakePrefabs()
    {
        menuMusic = Asset<AudioClip>("MenuTheme");
        nightMusic = Asset<AudioClip>("NightTheme");
        // Bullets and the muzzle flash are made before any weapon or building, because Weapon and
        // Building copy these fields when they are called.
        pistolBullet = Bullet("Pistol Bullet");
        rocket = Bullet("Rocket Launcher Bullet");
        towerBullet = Bullet("Machine Gun Tower Bullet");
        muzzleFlash = Effect("MuzzleFlash", 0.02f);
        explosion = Effect("Explosion", 1f);

        // The coin is built before Player, which hands it to PHelp as the money prefab; reordering
        // would pass null.
        coin = Engine.Prefab("Coin");
        coin.Add<SphereCollider>(c => { c.isTrigger = true; c.radius = 0.6f; });
        coin.Add<MoneyPickup>();
        coin.Add<CoinDelay>(d => d.dropRange = 1f);
        coin.Add<RandomRotate>();
        coin.Add<RandomSound>(s => s.clips.Add(Asset<AudioClip>("CoinDrop")));
        Model("Model", coin, "Gold");

        // Built before the enemies, whose EnemyHealth keeps a reference to this same list.
        drops = new List<GameObject>
        {
            Pickup<PickupSpeed>("SpeedPickup"), Pickup<PickupFirerate>("FireratePickup"), Pickup<PickupInstakill>("InstakillPickup"),
            Pickup<PickupDistract>("DistractPickup"), Pickup<PickupAmmo>("AmmoPickup"), Pickup<PickupHealth>("HealthPickup"),
            Pickup<PickupTowerHealth>("TowerHealthPickup")
        };
        // Arguments are health, damage and navigation speed, e.g. a ghoul starts at 50 of 50
        // health, hits for 10 and moves at 3.5, the fastest of the three.
        ghoul = Enemy("Ghoul", 50, 10, 3.5f);
        skeleton = Enemy("Skeleton", 100, 15, 3f);
        necromancer = Enemy("Necromancer", 200, 25, 2.5f);

        // CharacterToggle later finds its prefab here by GameObject name, so the names Winston,
        // Izzy and Max must stay in step with the selection toggles in BuildGame.
        spawnPrefabs = new List<GameObject>
        {
            Pistol(null), RocketLauncher(), Building("Tower", "Machine Gun Tower", false, 200, 6), Building("Barricade", "Tiny Barricade", true, 300, 1),
            Character("Winston"), Character("Izzy"), Character("Max")
        };
        playerPrefab = Player();
    }

    // ---- prefabs

    static GameObject Bullet(string tag)
    {
        // The prefab name drops the spaces ("Pistol Bullet" becomes "PistolBullet"), while the tag
        // and the model material keep the spaced form.
        var b = Engine.Prefab(tag.Replace(" ", ""));
        b.tag = tag;
        b.Add<SphereCollider>(c => { c.isTrigger = true; c.radius = 0.2f; });
        b.Add<BulletScript>();
        Model("Model", b, tag);
        return b;
    }

    static GameObject Effect(string name, float lifeTime)
    {
        var e = Engine.Prefab(name);
        // Play is called as the particle system is attached, so every spawned copy starts emitting
        // at once.
        e.Add<ParticleSystem>(p => p.Play());
        // The life time goes to MuzzleTime, e.g. 0.02 for the muzzle flash and 1 for the
        // explosion.
        e.Add<MuzzleTime>(m => m.Timer = lifeTime);
        return e;
    }

    /// <summary>
    /// T is the pickup's own behaviour; the trigger collider and rotation are the same for every
    /// drop type.
    /// </summary>
    static GameObject Pickup<T>(string name) where T : Component
    {
        var p = Engine.Prefab(name);
        p.Add<SphereCollider>(c => { c.isTrigger = true; c.radius = 0.6f; });
        p.Add<T>();
        p.Add<RandomRotate>();
        Model("Model", p, name);
        return p;
    }

    static GameObject Enemy(string kind, float health, float damage, float speed)
    {
        // Each call makes its own dust, damage text and blood prefabs, so the three enemy kinds
        // share none of them.
        var dust = Effect("Dust", 1f);
        var ragdoll = Engine.Prefab(kind + "Ragdoll");
        ragdoll.Add<Rigidbody>();
        ragdoll.Add<RandomSound>(s => s.clips.AddRange(new[] { Asset<AudioClip>("Groan"), Asset<AudioClip>("Thud") }));
        ragdoll.Add<OnDestroySpawn>(o => o.prefabs = new List<GameObject> { dust });
        // Asset returns a new object on every call, so the ragdoll's material is a separate
        // instance from the skin below, even though both carry the kind's name.
        Obj("Model", ragdoll).Add<SkinnedMeshRenderer>(r => r.material = Asset<Material>(kind));

        var damageText = Engine.Prefab("DamageText");
        damageText.Add<TextMesh>(t => t.color = new Color(1, 0.2f, 0.2f));
        damageText.Add<DrawValue>(d => d.seconds = 1f);

        var e = Engine.Prefab(kind);
        e.tag = kind;
        e.layer = 10;
        e.Add<SphereCollider>();
        e.Add<NavMeshAgent>(a => { a.speed = speed; a.stoppingDistance = 1f; });
        e.Add<NetworkTransform>();
        e.Add<EnemyMover>(m => m.attackDamage = damage);
        e.Add<ForceToNavMesh>();
        // One skin instance is shared by the model renderer and EnemyHealth.baseMat, so both refer
        // to the same material object.
        var skin = Asset<Material>(kind);
        e.Add<EnemyHealth>(h =>
        {
            // Health starts full: maxHealth and health get the same value.
            h.maxHealth = h.health = health;
            h.dmgText = damageText;
            h.onDamageEffect = Effect("Blood", 0.5f);
            h.outLineMat = Asset<Material>("Outline");
            h.baseMat = skin;
            h.drops = drops;
            h.dropRate = 0.3f;
            // The curve runs from 1 at time 0 to 3 at time 1.
            h.moneyDropChance = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 3));
            h.RagdollPrefab = ragdoll;
            h.forceMultipler = 0.02f;
        });
        Obj("Model", e).Add<SkinnedMeshRenderer>(r => r.material = skin);
        // The bar sits 2 units above the enemy and the number 2.5 units above it, so the text
        // clears the bar.
        var hpBar = Obj("HpBar", e, 0, 2, 0);
        var bar = Obj("Bar", hpBar);
        var fill = Obj("Fill", bar).Add<Image>();
        hpBar.Add<HpBar>(h => { h.hpBarGo = bar; h.hpBar = fill; });
        var hpText = Obj("HpText", e, 0, 2.5f, 0);
        var text = Obj("Text", hpText).Add<Text>();
        hpText.Add<EnemyHpText>(t => t.text = text);
        return e;
    }

    static GameObject Weapon(GameObject parent, string name, GameObject bullet, Action<FiringMechanism_InGame> set)
    {
        // With a parent the weapon is a child object inside that parent; without one it becomes a
        // standalone prefab. Pistol is built both ways.
        var w = parent ? Obj(name, parent) : Engine.Prefab(name);
        Model("Model", w, name);
        // set runs after the bullet and muzzle flash are assigned, so a weapon's own settings
        // could still replace them.
        w.Add<FiringMechanism_InGame>(f => { f.Bullet = bullet; f.muzzleFlash = muzzleFlash; set(f); });
        w.Add<SkillBarItem>(s => { s.itemName = name; s.icon = Asset<Sprite>(name); s.isWeapon = true; });
        return w;
    }

    static GameObject Pistol(GameObject parent)
    {
        return Weapon(parent, "Pistol", pistolBullet, f =>
        {
            f.damage = 25;
            f.fireRate = 4;
            // The magazine starts full; the reserve starts at 96 of a possible 200.
            f.magazineSize = f.currentMagazine = 8;
            f.maxAmmo = 200;
            f.currentAmmo = 96;
            f.reloadTime = 1;
        });
    }

    static GameObject RocketLauncher()
    {
        var w = Weapon(null, "Rocket Launcher", rocket, f =>
        {
            f.damage = 100;
            f.fireRate = 1;
            f.magazineSize = f.currentMagazine = 1;
            f.maxAmmo = 10;
            f.currentAmmo = 4;
            f.reloadTime = 2;
        });
        // Model attaches a MeshRenderer, so GetComponent on the returned child finds it for
        // RocketLauncherHead.
        var head = Model("Rocket", w, "Rocket");
        w.Add<RocketLauncherHead>(r => r.rocketMesh = head.GetComponent<MeshRenderer>());
        return w;
    }

    static GameObject Building(string name, string tag, bool passive, float health, float reach)
    {
        var b = Engine.Prefab(name);
        b.tag = tag;
        var baseObject = Obj("Base", b);
        Model("Model", baseObject, name);
        var canvas = Obj("TowerUI", b, 0, 2, 0);
        var fill = Obj("Fill", canvas).Add<Image>();
        canvas.Add<TowerHealthUI>(h => h.content = fill);
        // The range trigger's radius is the reach (6 for the tower, 1 for the barricade) and it
        // starts disabled.
        var range = b.Add<SphereCollider>(c => { c.isTrigger = true; c.radius = reach; c.enabled = false; });
        b.Add<NavMeshObstacle>();
        b.Add<FiringMechanism_InGame>(f =>
        {
            f.Bullet = towerBullet;
            f.damage = 20;
            f.fireRate = 2;
            f.magazineSize = f.currentMagazine = 10;
            // Buildings never run out of ammunition, so no maxAmmo or currentAmmo is set here.
            f.isInfiniteAmmo = true;
            f.reloadTime = 2;
            f.isBuilding = true;
            // The barricade passes true and the tower false.
            f.isPassive = passive;
        });
        b.Add<TowerScript>(t =>
        {
            t.maxHealth = t.health = health;
            // The whole building root is the part turned, not a separate turret child.
            t.turretToRotate = b.transform;
            t._collider = range;
            t.baseObject = baseObject;
            t.UICanvas = canvas;
            t.deathEffect = explosion;
            // The death damage curve falls from 100 at time 0 to 20 at time 1, applied within a
            // radius of 3.
            t.deathDmgFallOff = new AnimationCurve(new Keyframe(0, 100), new Keyframe(1, 20));
            t.deathDmgRadius = 3;
        });
        b.Add<BuildingPlacementScript>();
        b.Add<SkillBarItem>(s => { s.itemName = name; s.icon = Asset<Sprite>(name); s.isWeapon = false; });
        return b;
    }

    static GameObject Character(string name)
    {
        var c = Engine.Prefab(name);
        c.tag = name;
        c.Add<CharacterModel>();
        c.Add<Animator>(a => a.layers = new[] { "Base Layer", "UpperBody" });
        Obj("Body", c).Add<SkinnedMeshRenderer>(r => r.material = Asset<Material>(name));
        return c;
    }

    static GameObject Player()
    {
        var p = Engine.Prefab("Player");
        p.tag = "Player";
        p.Add<Rigidbody>();
        p.Add<SphereCollider>();
        // Needs the coin field, which MakePrefabs fills before calling Player.
        p.Add<PHelp>(h => h.moneyPref = coin);
        var particles = Obj("SpawnParticles", p).Add<ParticleSystem>();
        p.Add<PlayerHealth>(h => { h.maxHealth = h.health = 100; h.particlePrefab = particles; });
        p.Add<PlayerMovement>(m => m.speed = 6);
        p.Add<PlayerInventory>();
        p.Add<AddCharacterModel>();
        // The spawn point sits 0.6 units ahead of the player, and the player's own pistol is built
        // as its child.
        var wsp = Obj("WeaponSpawPosition", p, 0, 0, 0.6f);
        wsp.Add<WeaponSpawPosition>();
        Pistol(wsp);

        var hud = Obj("PlayerHUD", p, 0, 2, 0);
        // The HUD floats 2 units above the player with its X rotation held at 90.
        hud.Add<LockRotation>(l => l.lockValueX = 90);
        var health = UI("HealthBar", hud);
        var fill = UI("Fill", health).Add<Image>();
        health.Add<CanvasGroup>();
        health.Add<HealthUI>(h => h.content = fill);
        // Label returns the Text component, so .gameObject is needed to attach further behaviours.
        var name = Label("Name", hud, "", 0, 30).gameObject;
        name.Add<PlayerNameUI>();
        name.Add<LookAtCamera>();
        var shop = UI("InShop", hud, 0, 60);
        var shopText = Label("InShopText", shop, "In the shop").gameObject;
        // The shop text starts hidden; InShopMarker receives the object to show it.
        shopText.SetActive(false);
        shop.Add<InShopMarker>(m => m.inShopUIGO = shopText);
        Label("PowerUp", hud, "POWER UP!", 0, -30).gameObject.Add<PowerUpUI>();
        return p;
    }

    // ---- scenes

    static void BuildMenu()
    {
        var campfire = Obj("Campfire");
        var fire = Obj("Fire", campfire);
        fire.Add<ParticleSystem>(p => p.Play());
        var fireLight = Obj("CampfireLight", campfire, 0, 1, 0).Add<Light>(l => l.color = new Color(1, 0.6f, 0.2f));
        // The camera starts 4 up and 10 back; MainMenuCameraRotation turns it around the campfire
        // at speed 10.
        var camera = Obj("Main Camera", null, 0, 4, -10);
        camera.tag = "MainCamera";
        camera.Add<Camera>();
        // The same GlobalFog instance is later handed to MenuFog, so the menu fog drives this
        // camera's effect.
        var fog = camera.Add<GlobalFog>();
        camera.Add<MainMenuCameraRotation>(r => { r.target = campfire.transform; r.speed = 10; });
        var lighting = Obj("MenuLighting");
        lighting.Add<Animator>();
        var day = Obj("DayLight", lighting).Add<Light>();
        var night = Obj("NightLight", lighting).Add<Light>(l => l.color = new Color(0.4f, 0.5f, 1f));
        lighting.Add<MenuFog>(f =>
        {
            f.globalFog = fog;
            f.dayDirectionalLight = day;
            f.nightDirectionalLight = night;
            f.fogColor = new Color(0.1f, 0.1f, 0.2f);
            f.campfireEffect = fire.transform;
            f.campfireLight = fireLight;
            f.campfireRange = 6;
        });
        var intro = UI("Intro", null);
        intro.Add<SkipIntro>();
        Label("Story", intro, "Night falls on the camp...");
        Obj("IntroSkipper").Add<IntroSkipper>();
        // The menu passes the lobby's index as the in-game scene index.
        Music(LobbyIndex);
        Obj("EventSystem").Add<EventSystem>();
        PersistentUI();
    }

    /// <summary>Kept across loads: statistics, achievements and the main menu.</summary>
    static void PersistentUI()
    {
        var ui = UI("UI", null);
        ui.Add<PlayerStatistics>();
        var panel = UI("AchievementPanel", ui);
        // The panel starts invisible, non-interactive and transparent to raycasts.
        panel.Add<CanvasGroup>(g => { g.alpha = 0; g.interactable = false; g.blocksRaycasts = false; });
        var window = UI("window", panel, 0, 200);
        window.Add<Image>();
        window.Add<MoveWindow>(m => m.windowPanel = (RectTransform)panel.transform);
        Label("Title", window, "Achievements");
        var mask = UI("AchievementMask", panel);
        var survival = UI("SurvivalAchievementArea", mask);
        var combat = UI("CombatAchievementArea", mask);
        // The scroll view starts on the survival area; the tabs switch the shown area.
        mask.Add<ScrollRect>(s => s.content = (RectTransform)survival.transform);
        // Each entry takes the area, an id, a title that also names its icon sprite, the statistic
        // and the limit, e.g. Restless at 0.05 of DistanceMoved.
        Entry(survival, 1, "Survivor", StatType.TotalNightsSurvived, 1);
        Entry(survival, 2, "Restless", StatType.DistanceMoved, 0.05f);
        Entry(survival, 3, "Powered Up", StatType.TotalNumberOfPowerups, 1);
        Entry(combat, 4, "First Blood", StatType.EnemiesKilled, 1);
        Entry(combat, 5, "Ghoul Hunter", StatType.GhoulsKilled, 5);
        Entry(combat, 6, "Gunslinger", StatType.KillsWithPistol, 10);
        Tab("Survival", panel, survival, -100);
        Tab("Combat", panel, combat, 100);
        var tooltip = Label("tooltip", panel, "Tab or I opens this panel; in a game, by day only", 0, -200).gameObject;
        tooltip.SetActive(false);
        UI("help", panel, 200, 200).Add<TooltipManagerButton>();
        panel.Add<ToolTipManager>(t => t.tooltip = tooltip);
        var popups = UI("Popups", ui, 300, -200);

        var mainMenu = UI("MainMenu", ui);
        mainMenu.Add<CanvasGroup>();
        Label("Title", mainMenu, "Defend the camp", 0, 100);
        var play = Button("play", mainMenu, "Play");
        // lobbyManagerName matches the object BuildGame creates for the lobby scene, so the two
        // strings must change together.
        var load = play.gameObject.Add<LoadSceneClick>(l => { l.levelName = Lobby; l.mainMenuName = Menu; l.lobbyManagerName = "LobbyManager_Dev"; });
        // The handler is added at run time because components built in code have no serialized
        // click events.
        play.onClick.AddListener(load.OnClicked);
        var website = Button("website", mainMenu, "Website", -50);
        var url = website.gameObject.Add<OpenURL>(o => o.url = "https://example.com/");
        website.onClick.AddListener(url.OpenTheURL);

        ui.Add<AudioSource>(a => a.clip = Asset<AudioClip>("Unlock"));
        ui.Add<AchievementManager>(m =>
        {
            m.openKey = KeyCode.Tab;
            m.openKey2 = KeyCode.I;
            m.inGameSceneIndex = LobbyIndex;
            m.popUpManager = popups;
            // Both achievement areas are listed, in the same order as their tabs.
            m.subAchievementAreas = new[] { survival, combat };
        });
        ui.Add<ActivateMainMenu>(a => a.mainMenu = mainMenu);
    }

    static void Entry(GameObject area, int id, string title, StatType stat, float limit)
    {
        // childCount is read before the new entry is attached, so entries fall at 0, -60 and -120
        // within each area.
        var entry = UI(title, area, 0, -60 * area.transform.childCount);
        entry.Add<CanvasGroup>();
        var icon = UI("Icon", entry).Add<Image>(i => { i.sprite = Asset<Sprite>(title); i.color = Color.gray; });
        // The progress label starts as a format string with two placeholders.
        var progress = Label("Progress", entry, "{0}/{1}", 100);
        var bar = UI("Bar", entry, 200).Add<Image>();
        var achievement = entry.Add<Achievement>(a =>
        {
            a.conditionStat = stat;
            a.conditionLimit = limit;
            a.unlockedColor = new Color(1, 0.8f, 0.2f);
            a.achievementImage = icon;
            a.progressTracker = progress;
            a.content = bar;
        });
        // The id is written by reflection into a non-public instance field named "id"; if the
        // field is renamed, GetField returns null and SetValue throws.
        typeof(Achievement).GetField("id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(achievement, id);
    }

    static void Tab(string name, GameObject panel, GameObject area, float x)
    {
        var tab = Button(name, panel, name, x, 150);
        var leads = tab.gameObject.Add<AchievementButton>(a => a.leadingToArea = area);
        tab.onClick.AddListener(leads.OnClick);
    }

    /// <summary>The game; with the lobby it waits for the host button, without it hosts itself.</summary>
    static void BuildGame(bool withLobby)
    {
        // Twenty units up and turned 90 degrees about X, the camera looks straight down on the
        // play area.
        var camera = Obj("Main Camera", null, 0, 20, 0);
        camera.tag = "MainCamera";
        camera.transform.localRotation = Quaternion.Euler(90, 0, 0);
        camera.Add<Camera>();
        var fog = camera.Add<GlobalFog>();
        Obj("EventSystem").Add<EventSystem>();
        // Each scene passes its own build index: 1 for the lobby, 2 for the game.
        Music(withLobby ? LobbyIndex : GameIndex);

        NetworkManager manager;
        GameObject regions = null;
        if (withLobby)
        {
            var lobby = Obj("LobbyManager_Dev");
            // LobbyManager is stored in a NetworkManager variable, so both branches share the
            // configuration below.
            manager = lobby.Add<LobbyManager>();
            Obj("LobbyPlayer", lobby).Add<LobbyPlayer>(p => p.playerName = "Player 1");
            regions = UI("RegionPanel", lobby);
            var chooser = regions.Add<MasterServerChooser>();
            // Every region toggle calls the chooser's Changed, whatever its new value.
            chooser.usat = Toggle("USA", regions, chooser.Changed);
            chooser.eut = Toggle("EU", regions, chooser.Changed);
            chooser.ast = Toggle("Asia", regions, chooser.Changed);
        }
        else
        {
            // Without the lobby, the manager is not kept when another scene loads.
            manager = Obj("NetworkManager").Add<NetworkManager>(m => m.dontDestroyOnLoad = false);
        }
        manager.playerPrefab = playerPrefab;
        // A copy, so changes to one manager's list do not reach the shared spawnPrefabs.
        manager.spawnPrefabs = new List<GameObject>(spawnPrefabs);
        manager.gameObject.Add<NetworkManagerHUD>();

        var net = UI("NetworkUI", null);
        var lobbyPanel = UI("LobbyPanel", net);
        // The same panel is both hidden on joining and shown again on leaving.
        var multi = net.Add<MultiTestUI>(m => { m.manager = manager; m.turnOffOnJoined = lobbyPanel; m.turnOnOnLeft = lobbyPanel; });
        // regions is only set in the lobby branch; Unity's null test skips this in the plain game
        // scene.
        if (regions)
        {
            multi.turnoffs.Add(regions);
            multi.turnons.Add(regions);
        }
        var host = Button("host", lobbyPanel, "Host");
        host.onClick.AddListener(multi.StartHost);
        Button("join", lobbyPanel, "Join", 0, -40).onClick.AddListener(multi.JoinMatch);
        Button("leave", net, "Leave", 100).onClick.AddListener(multi.LeaveMatch);
        Button("stop", net, "Stop", 100, -40).onClick.AddListener(multi.StopHost);
        net.Add<MultiUITestHide>(h => h.hostButton = host);

        var dayNight = Obj("DayNight");
        dayNight.Add<Animator>(a =>
        {
            a.stateParameter = "Day";
            // The day clip sets fog density 0.5, day light 1.2, night light 0.2, campfire scale
            // 0.5 and range 3; the night clip raises fog to 1.57, night light to 1.77, scale to 1
            // and range to 6.
            a.trueClip = DayNightClip("Day", 0.5f, 1.2f, 0.2f, new Color(0.6f, 0.65f, 0.7f), 0.5f, 3);
            a.falseClip = DayNightClip("Night", 1.57f, 0.2f, 1.77f, new Color(0.1f, 0.1f, 0.2f), 1, 6);
        }).SetBool("Day", true);
        var dayLight = Obj("DayLight", dayNight).Add<Light>(l => l.color = new Color(1, 0.95f, 0.8f));
        var nightLight = Obj("NightLight", dayNight).Add<Light>(l => l.color = new Color(0.4f, 0.5f, 1f));
        var fire = Obj("Campfire", dayNight);
        fire.Add<ParticleSystem>(p => p.Play());
        var fireLight = Obj("CampfireLight", fire, 0, 1, 0).Add<Light>(l => l.color = new Color(1, 0.6f, 0.2f));
        dayNight.Add<DayNightEffects>(d =>
        {
            d.globalFog = fog;
            d.dayDirectionalLight = dayLight;
            d.nightDirectionalLight = nightLight;
            d.fogColor = new Color(0.1f, 0.1f, 0.2f);
            d.campfireEffect = fire.transform;
            d.campfireLight = fireLight;
            d.campfireRange = 6;
        });
        var roundHud = UI("RoundHUD", dayNight);
        var nextRound = Label("NextRound", roundHud, "Night falls in {0}", 0, 250).gameObject;
        nextRound.Add<Animator>();
        nextRound.Add<NextRoundText>();
        Label("NightsSurvived", roundHud, "Nights survived: {0}", 0, 220).gameObject.Add<NightsSurvivedUI>();

        var spawner = Obj("MasterSpawner");
        spawner.Add<MasterSpawner>(s =>
        {
            // One prefab per tier, from ghoul up to necromancer.
            s.weakEnemyprefs = new List<GameObject> { ghoul };
            s.mediumEnemyprefs = new List<GameObject> { skeleton };
            s.hardEnemyprefs = new List<GameObject> { necromancer };
            s.enemyList = new List<EnemyHealth>();
            s.roundNumber = 0;
            s.spawnTime = 2;
            s.waitBetweenRounds = 10;
        });
        spawner.Add<RoundCalculator>(r =>
        {
            // Every tier starts at one enemy and grows by one for each player.
            r.baseNrOfWeakEnemies = r.baseNrOfMediumEnemies = r.baseNrOfHardEnemies = 1;
            r.GrowPerPlayerWeak = r.GrowPerPlayerMedium = r.GrowPerPlayerHard = 1;
        });
        // Three enemy spawns sit 14 units out to the north, east and west, and the two player
        // spawns sit near the centre.
        Obj("EnemySpawn North", spawner, 0, 0, 14);
        Obj("EnemySpawn East", spawner, 14, 0, 0);
        Obj("EnemySpawn West", spawner, -14, 0, 0);
        Obj("PlayerSpawn A", null, 0, 0, -2).Add<PlayerSpawnPoint>();
        Obj("PlayerSpawn B", null, 2, 0, -2).Add<PlayerSpawnPoint>();
        Obj("MHelp").Add<MHelp>();
        Obj("TowerCounter").Add<TowerCounter>(t => t.maxTowers = 2);

        var hud = UI("HUD", null);
        Label("Money", hud, "Gold: {0}", -300, 250).gameObject.Add<MoneyUI>();
        Label("SpeedBuff", hud, "Speed boost {0}s", -300, 220).gameObject.Add<SpeedBuffUI>(s => s.showSeconds = true);
        Label("DistractBuff", hud, "Distraction {0}s", -300, 190).gameObject.Add<DistractBuffUI>(s => s.showSeconds = true);
        var buffList = UI("BuffList", hud, -300, 160);
        var buffTitle = Label("PowerUpsTitle", buffList, "Power-ups");
        buffList.Add<BuffListUI>(b => b.titleText = buffTitle);
        Label("PlayTime", hud, "Time: 0", 300, 250).gameObject.Add<PlayTimeCounter>();
        var hotbar = UI("Hotbar", hud, 0, -250);
        // Slots 1 to 4 are placed at x 60, 120, 180 and 240.
        for (int i = 1; i <= 4; i++) Slot(hotbar, i);
        hotbar.Add<ItemBar>();
        var armory = UI("Armory", hud, 300, 0);
        // Each iteration captures its own item, so each button requests its own building or
        // weapon; the names match those given to Building and RocketLauncher.
        foreach (var item in new[] { "Tower", "Barricade", "Rocket Launcher" })
            Button("get " + item, armory, item, 0, -40 * armory.transform.childCount).onClick.AddListener(() =>
            {
                // Before a local player exists, PHelp.instance is null and the click does nothing.
                if (PHelp.instance) PHelp.instance.GetWeapon(item, PHelp.instance.netId);
            });

        var selection = UI("CharacterSelection", null);
        foreach (var name in new[] { "Winston", "Izzy", "Max" })
        {
            // Toggles land at x -100, 0 and 100, since each label is added under its toggle and
            // not under the selection object, so only the toggles raise the selection's child
            // count.
            var toggle = UI(name, selection, -100 + 100 * selection.transform.childCount).Add<CharacterToggle>(t => t.characterPrefab = spawnPrefabs.Find(p => p.name == name));
            Label("Label", toggle.gameObject, name);
        }
        var start = Button("start", selection, "Start game", 0, -60);
        start.onClick.AddListener(start.gameObject.Add<IsCharaterSelected>().StartGame);

        var gameOver = UI("GameOver", null);
        var gameOverPanel = UI("GameOverPanel", gameOver);
        // The game over panel starts hidden and is passed to GameOverCanvas.
        gameOverPanel.SetActive(false);
        Label("Text", gameOverPanel, "Game over");
        var back = Button("menu", gameOverPanel, "Back to the menu", 0, -40);
        var backLoad = back.gameObject.Add<LoadSceneClick>(l => { l.levelName = Menu; l.mainMenuName = Menu; });
        // Stopping the host is added ahead of the scene load on the same button.
        back.onClick.AddListener(multi.StopHost);
        back.onClick.AddListener(backLoad.OnClicked);
        gameOver.Add<GameOverCanvas>(g => g.gameOverPanel = gameOverPanel);
    }

    static void Music(int inGameSceneIndex)
    {
        var music = Obj("Music");
        music.Add<AudioSource>();
        // Both clips go to the manager along with the scene index it compares against.
        music.Add<BackgroundMusicManager>(b => { b.menuBackgroundAudio = menuMusic; b.inGameBackgroundAudio = nightMusic; b.inGameSceneIndex = inGameSceneIndex; });
    }

    static void Slot(GameObject hotbar, int number)
    {
        var slot = UI("Slot" + number, hotbar, 60 * number);
        slot.Add<Image>();
        slot.Add<CanvasGroup>();
        var icon = UI("Icon", slot).Add<Image>();
        var key = Label("Key", slot, "");
        var ammo = Label("Ammo", slot, "", 0, -20);
        slot.Add<ItemBarButton>(b =>
        {
            b.activeColor = new Color(1, 0.8f, 0.2f);
            b.inactiveColor = Color.gray;
            b.itemImage = icon;
            // KeyCode digits are consecutive, so slot 1 gets Alpha1 and slot 4 gets Alpha4.
            b.hotkey = KeyCode.Alpha0 + number;
            b.hotkeyText = key;
            b.ammoCountText = ammo;
        });
    }

    // ---- building blocks

    static T Add<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        // set runs on the attached component before it is returned, so the settings are in place
        // for any later reads during the build.
        var part = go.AddComponent<T>();
        set?.Invoke(part);
        return part;
    }

    static T Asset<T>(string name) where T : UnityEngine.Object, new()
    {
        // Every call builds a new, unshared object that holds only its name, so two calls with one
        // name give two distinct assets.
        return new T { name = name };
    }

    /// <summary>The day or night animation of DayNightEffects' fields.</summary>
    static AnimationClip DayNightClip(string name, float fogDensity, float dayLight, float nightLight, Color fogColor, float campfireScale, float campfireRange)
    {
        // Each value set on the clip is named after a DayNightEffects field, so a renamed field
        // must be renamed here too.
        var clip = Asset<AnimationClip>(name);
        clip.SetValue("globalFogDensity", fogDensity);
        clip.SetValue("dayLightIntensity", dayLight);
        clip.SetValue("nightLightIntensity", nightLight);
        clip.SetValue("fogColor", fogColor);
        clip.SetValue("campfireYScale", campfireScale);
        clip.SetValue("campfireRange", campfireRange);
        return clip;
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        // The transform is parented with worldPositionStays false and its local position is set
        // afterwards, so the coordinates are relative to the parent; with no parent the object
        // stays at the root.
        if (parent) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Model(string name, GameObject parent, string look)
    {
        var model = Obj(name, parent);
        model.Add<MeshRenderer>(r => r.material = Asset<Material>(look));
        return model;
    }

    static GameObject UI(string name, GameObject parent, float x = 0, float y = 0)
    {
        var go = Obj(name, parent);
        // The anchored position places UI items relative to their parent's anchors, not in world
        // units.
        go.AddComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        return go;
    }

    static Text Label(string name, GameObject parent, string text, float x = 0, float y = 0)
    {
        return UI(name, parent, x, y).Add<Text>(t => t.text = text);
    }

    static Button Button(string name, GameObject parent, string caption, float x = 0, float y = 0)
    {
        var button = UI(name, parent, x, y);
        // The caption is a child label, while the Button itself sits on the outer object that is
        // returned.
        Label("Caption", button, caption);
        return button.Add<Button>();
    }

    static Toggle Toggle(string name, GameObject parent, UnityAction changed)
    {
        // Toggles stack down by 30 per existing child, e.g. USA at 0, EU at -30 and Asia at -60.
        var toggle = UI(name, parent, 0, -30 * parent.transform.childCount).Add<Toggle>();
        Label("Label", toggle.gameObject, name);
        // The new on or off value is dropped; changed takes no arguments.
        toggle.onValueChanged.AddListener(on => changed());
        return toggle;
    }
}
