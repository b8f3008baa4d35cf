// The game's two scenes, built in code as their scene files would hold them: the objects, their
// wiring and the values set on them. Art and sound are blank placeholders with names.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Scenes builds the menu (index 0) and the world (index 1) in code, through builders that Register
/// hands to SceneManager, so Register must run before the first LoadScene. Each builder first calls
/// Built, which sets current and adds one to builds. It then creates objects through Make, wires
/// their fields and stores in static fields the scripts that Program drives. Fields of the scene
/// not built now keep pointing at that scene's old objects, while loadScene is overwritten by both
/// builds. Art, clips and achievement assets are made here as named placeholders, and each
/// achievement asset is tied to an inactive entry keyed by its title.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Seconds that each LoadScene is given; at Program's 0.1 s frames this is ten frames.
    /// </summary>
    public const float LoadDelay = 1;
    /// <summary>
    /// Order matters: Achievement&lt;T&gt;(int) takes its title by index, and each title is the key
    /// and the base of the art names for its entry.
    /// </summary>
    public static readonly string[] AchievementTitles = { "Home Gardener", "Home Steader", "Home Wrecker", "Goodbye World" };

    // What the host delivers actions to and reads from, in the scene now built.
    public static int current = -1;
    /// <summary>
    /// Counts every build ever run, so Program.Do can tell that a load has finished.
    /// </summary>
    public static int builds;
    /// <summary>
    /// Set in both scenes: the Play button's LoadScene in the menu, and "Back To Menu" in the
    /// world.
    /// </summary>
    public static LoadScene loadScene;
    public static Help help;
    public static HoverOverButton playButton;
    public static Exit exit;
    public static List<AchievementEntry> entries;
    public static World world;
    public static Tilemap tilemap;
    public static TranslateInputOnSphere sphereInput;
    public static Orbit orbit;
    public static TilePopout popout;
    public static Slider temperatureSlider;
    public static Slider humiditySlider;
    public static Slider desireSlider;
    public static GameObject indicator;

    public static void Register()
    {
        SceneManager.Register(0, BuildMenu);
        SceneManager.Register(1, BuildWorld);
    }

    private static void BuildMenu()
    {
        // Called before any object is made, so current and builds already name the scene being
        // built.
        Built(0);
        help = Make<Help>("Help");
        help.helpScreens = new List<GameObject>();
        // Three help screens, of which only the first starts active.
        for (int i = 1; i <= 3; i++)
        {
            GameObject screen = Make<RectTransform>("Help Screen " + i, help.transform).gameObject;
            screen.SetActive(i == 1);
            help.helpScreens.Add(screen);
        }

        // One object carries the hover script and the LoadScene, so hover and load act on the same
        // Play button.
        GameObject play = new GameObject("Play", typeof(Image), typeof(Button), typeof(HoverOverButton), typeof(LoadScene));
        playButton = play.GetComponent<HoverOverButton>();
        playButton.button = play.GetComponent<Button>();
        playButton.button.image = play.GetComponent<Image>();
        // The chained assignment gives the image and original the same "Play" sprite, while down
        // holds the pressed art.
        playButton.original = playButton.button.image.sprite = Art("Play");
        playButton.down = Art("Play Pressed");
        loadScene = play.GetComponent<LoadScene>();
        loadScene.delay = LoadDelay;
        loadScene.animators = new[] { Make<Animator>("Menu Panel") };
        exit = Make<Exit>("Quit");

        entries = new List<AchievementEntry>();
        foreach (string title in AchievementTitles)
        {
            // Each title gives one menu entry, whose Image is what Program.Screen reads.
            AchievementEntry entry = new GameObject(title, typeof(Image), typeof(AchievementEntry)).GetComponent<AchievementEntry>();
            entry.image = entry.GetComponent<Image>();
            entry.achievedSprite = Art(title + " Unlocked");
            entry.notAchievedSprite = Art(title + " Locked");
            entry.achievementKey = title;
            entries.Add(entry);
        }
        // The Reset button calls each entry's ResetAchievement; this component stands on it unused.
        Make<ResetAchievements>("Reset");
    }

    private static void BuildWorld()
    {
        Built(1);
        Camera camera = Make<Camera>("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);

        // 32 by 16 cells centred on the origin and squashed to half height, painted with water:
        // the generator repaints only the land.
        tilemap = new GameObject("Tilemap", typeof(Tilemap), typeof(TilemapInput)).GetComponent<Tilemap>();
        // The tilemap is squashed to half height along y.
        tilemap.transform.localScale = new Vector3(1, 0.5f, 1);
        WorldTile water = Biome("Water", 0, "Waves");
        // y from -8 to 7 and x from -16 to 15 give 16 rows of 32 cells, all water at first.
        for (int y = -8; y < 8; y++)
        {
            for (int x = -16; x < 16; x++)
            {
                tilemap.SetTile(new Vector3Int(x, y, 0), water);
            }
        }
        TilemapInput tilemapInput = tilemap.GetComponent<TilemapInput>();
        tilemapInput.tilemap = tilemap;

        WorldGenerator generator = Make<WorldGenerator>("World Generator");
        generator.tilemap = tilemap;
        generator.waterTile = water;
        // Land biomes listed in ascending humidity threshold. Index 0, the desert, is reused for
        // the gardener achievement below.
        generator.worldTiles = new List<WorldTile> { Biome("Desert", 25, "Wind"), Biome("Grassland", 50, "Crickets"), Biome("Forest", 75, "Birds"), Biome("Jungle", 101, "Rain") };
        generator.plantIcon = Make<SpriteRenderer>("PlantWorldIcon").gameObject;
        generator.herbIcon = Make<SpriteRenderer>("HerbivoreWorldIcon").gameObject;
        generator.omniIcon = Make<SpriteRenderer>("OmnivoreWorldIcon").gameObject;
        generator.carniIcon = Make<SpriteRenderer>("CarnivoreWorldIcon").gameObject;

        Canvas canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
        // The canvas takes the camera's pixel size as its rect.
        canvas.GetComponent<RectTransform>().rect = new Rect { width = camera.pixelWidth, height = camera.pixelHeight };

        popout = Make<TilePopout>("Tile Popout Controller", canvas.transform);
        popout.canvas = canvas;
        // The popout's child names (TileImage, the sliders, RainingText, each kind and its Count
        // text) are the ones Program.Screen looks up.
        popout.tilePopoutGameObj = Make<RectTransform>("Tile Popout", canvas.transform).gameObject;
        Transform panel = popout.tilePopoutGameObj.transform;
        Make<Image>("TileImage", panel);
        temperatureSlider = Make<Slider>("TemperatureSlider", panel);
        humiditySlider = Make<Slider>("HumiditySlider", panel);
        Make<TextMeshProUGUI>("RainingText", panel).text = "Raining";
        foreach (string kind in new[] { "Plants", "Herbivores", "Omnivores", "Carnivores" })
        {
            Image icon = Make<Image>(kind, panel);
            icon.sprite = Art(kind);
            Make<TextMeshProUGUI>(kind + " Count", icon.transform);
        }
        popout.animalDesireGameObject = Make<RectTransform>("Animal Desire", canvas.transform).gameObject;
        // The desire panel starts hidden.
        popout.animalDesireGameObject.SetActive(false);
        // These names repeat the popout's own, but Find searches only under the parent given, so
        // the two panels don't clash.
        Make<Image>("TileImage", popout.animalDesireGameObject.transform);
        desireSlider = Make<Slider>("TemperatureSlider", popout.animalDesireGameObject.transform);
        popout.biomeAudio = Make<AudioSource>("Biome Audio");

        indicator = Make<SpriteRenderer>("Square Clicked Indicator").gameObject;
        // The indicator stays hidden until a tile is clicked.
        indicator.SetActive(false);

        GameObject globe = new GameObject("Globe", typeof(MeshCollider), typeof(Orbit), typeof(TranslateInputOnSphere));
        // The raycast in Physics takes the radius as half the x scale, so this globe is a sphere
        // of radius 4.
        globe.transform.localScale = new Vector3(8, 8, 8);
        orbit = globe.GetComponent<Orbit>();
        // The orbit turns the globe itself, at half speed on both axes.
        orbit.targets = new[] { globe.transform };
        orbit.vertOrbitSpeed = 0.5f;
        orbit.horizOrbitSpeed = 0.5f;
        sphereInput = globe.GetComponent<TranslateInputOnSphere>();
        sphereInput.inputCamera = camera;
        sphereInput.tilemapInput = tilemapInput;
        sphereInput.popout = popout;
        sphereInput.squareClickedIndicator = indicator;

        EnergyBar energyBar = new GameObject("Energy Bar", typeof(RectTransform), typeof(EnergyBar), typeof(Animator)).GetComponent<EnergyBar>();
        energyBar.rect = energyBar.GetComponent<RectTransform>();
        energyBar.animator = energyBar.GetComponent<Animator>();
        energyBar.speed = 0.5f;
        energyBar.maxEnergy = 50;
        energyBar.temperatureEnergyUsePerUnit = 0.25f;
        energyBar.moistureEnergyUsePerUnit = 0.25f;

        PopulationCounter populationCounter = Make<PopulationCounter>("Population");
        // The label sits on the counter's own object.
        populationCounter.populationLabel = populationCounter.gameObject.AddComponent<TextMeshProUGUI>();

        AchievementsChecker achievementsChecker = Make<AchievementsChecker>("Achievements Checker");
        AchievementHomeGardener gardener = Achievement<AchievementHomeGardener>(0);
        gardener.desertTile = generator.worldTiles[0];
        AchievementHomeSteader steader = Achievement<AchievementHomeSteader>(1);
        // The steader goal is a population of 3000, the wrecker limit 1500, and the goodbye time
        // 30.
        steader.populationGoal = 3000;
        AchievementHomeWrecker wrecker = Achievement<AchievementHomeWrecker>(2);
        wrecker.lessThanPopGoal = 1500;
        AchievementGoodbyeWorld goodbye = Achievement<AchievementGoodbyeWorld>(3);
        goodbye.goodbyeTime = 30;
        // The list follows AchievementTitles, from index 0 to 3.
        achievementsChecker.achievements = new List<Achievement> { gardener, steader, wrecker, goodbye };

        world = Make<World>("World");
        world.sliderMultiplier = 4;
        world.popout = popout;
        world.energyBar = energyBar;
        world.populationCounter = populationCounter;
        world.achievementsChecker = achievementsChecker;
        world.speedSlider = Make<Slider>("Speed Slider", canvas.transform);

        // This replaces the menu's Play LoadScene in the static field, so "load" in the world goes
        // through "Back To Menu".
        loadScene = Make<LoadScene>("Back To Menu");
        loadScene.delay = LoadDelay;
        loadScene.animators = new[] { Make<Animator>("Fade") };
    }

    private static void Built(int index)
    {
        current = index;
        builds++;
    }

    /// <summary>
    /// Creates a GameObject with one component of type T; a null parent leaves it at the root.
    /// </summary>
    private static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject obj = new GameObject(name, typeof(T));
        obj.transform.SetParent(parent);
        return obj.GetComponent<T>();
    }

    private static Sprite Art(string name)
    {
        // A placeholder sprite that carries only a name.
        return new Sprite { name = name };
    }

    /// <summary>
    /// A WorldTile asset whose sprite takes the biome's name and whose clip takes the given sound
    /// name.
    /// </summary>
    private static WorldTile Biome(string name, float humidityThreshold, string clip)
    {
        WorldTile tile = ScriptableObject.CreateInstance<WorldTile>();
        tile.name = name;
        tile.humidityThreshold = humidityThreshold;
        tile.sprite = Art(name);
        tile.biomeClip = new AudioClip { name = clip };
        return tile;
    }

    /// <summary>
    /// The asset, with its entry as an inactive prefab object holding the key.
    /// </summary>
    private static T Achievement<T>(int title) where T : Achievement, new()
    {
        // The asset takes the title as its name. Its entry is made inactive, as a prefab would be,
        // and holds the same title as its key.
        T achievement = ScriptableObject.CreateInstance<T>();
        achievement.name = AchievementTitles[title];
        achievement.entry = Make<AchievementEntry>(AchievementTitles[title] + " Entry");
        achievement.entry.gameObject.SetActive(false);
        achievement.entry.achievementKey = AchievementTitles[title];
        return achievement;
    }
}
