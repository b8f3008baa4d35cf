// The start: registers the two scenes, loads the menu, then takes one user action a line from
// standard input, runs frames, and prints what the screen shows.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Program turns each line of standard input into one user action in the game and prints the screen
/// as text. Main builds the menu and runs it for two frames. Do then splits each line into words
/// and sends it to InMenu or InWorld, chosen by Scenes.current. Each of those returns null when it
/// has delivered the action, or a refusal message. Do then runs frames through Run, which steps
/// PlayerLoop in fixed steps of FrameSeconds, and reads the result back through Screen or Map.
/// Every script reference comes from the static fields of Scenes, which each scene build
/// overwrites.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every frame advances the game by this step, so "wait 1" runs ten frames.
    /// </summary>
    public const float FrameSeconds = 0.1f;

    public const string Usage = "commands: wait SECONDS, map, click X Y, drag DX DY, speed V, temp V, humid V, "
        + "desire plants|herbivores|omnivores|carnivores, close, close desire, load N, help N, reset, "
        + "hover enter|exit|down|up, quit";

    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        // Run(0.2) steps twice: at run 0 and at run 0.1, both below 0.15, and then stops at 0.2.
        Run(2 * FrameSeconds);
        Console.WriteLine(Screen());
        string line;
        // The loop ends at the end of input, or once PlayerLoop.quit is set, checked before each
        // read.
        while (!PlayerLoop.quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // Only bad numbers and missing words are answered with Usage. For example, "load"
            // alone makes int.Parse("") throw FormatException, and "click 3" makes words[2] throw
            // IndexOutOfRangeException. Any other exception ends the program.
            try
            {
                Console.WriteLine(Do(line));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(Usage);
            }
        }
    }

    /// <summary>
    /// Delivers one user action to the script the scene wires it to, runs frames, and returns what
    /// the screen then shows.
    /// </summary>
    public static string Do(string line)
    {
        // Repeated spaces give no empty words. An empty line gives command "", which no case
        // takes, so it ends as a refusal.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length > 0 ? words[0] : "";
        string argument = words.Length > 1 ? words[1] : "";
        switch (command)
        {
            case "wait":
                Run(Number(argument));
                return Screen();
            case "load":
                // Each scene build adds one to Scenes.builds, so a change in it shows that the new
                // scene has been built. The wait is capped at 6000 frames, which is 600 s of game
                // time, so a load that never builds cannot hang the loop.
                int builds = Scenes.builds;
                Scenes.loadScene.Load(int.Parse(argument));
                for (int frame = 0; frame < 6000 && Scenes.builds == builds; frame++)
                {
                    Run(FrameSeconds);
                }
                break;
            case "quit":
                // Only the menu has an Exit script, so in the world the quit goes straight to
                // Application.Quit.
                if (Scenes.current == 0)
                {
                    Scenes.exit.Quit();
                }
                else
                {
                    // The window closed, as the host would close it.
                    Application.Quit();
                }
                Run(FrameSeconds);
                return "the player has closed";
            default:
                // A refusal is returned before any frame runs, so a refused action does not
                // advance game time.
                string refused = Scenes.current == 0 ? InMenu(command, argument) : InWorld(command, words);
                if (refused != null)
                {
                    return refused;
                }
                break;
        }
        Run(FrameSeconds);
        return command == "map" ? Map() : Screen();
    }

    private static string InMenu(string command, string argument)
    {
        // A blank pointer event: the hover handlers get no position or button.
        PointerEventData pointer = new PointerEventData();
        // Command and argument are joined with a space, so "reset" must come alone as "reset ",
        // and "hover" needs one of the four words.
        switch (command + " " + argument)
        {
            case "reset ":
                Scenes.entries.ForEach(entry => entry.ResetAchievement());
                return null;
            case "hover enter":
                Scenes.playButton.OnPointerEnter(pointer);
                return null;
            case "hover exit":
                Scenes.playButton.OnPointerExit(pointer);
                return null;
            case "hover down":
                Scenes.playButton.OnPointerDown(pointer);
                return null;
            case "hover up":
                Scenes.playButton.OnPointerUp(pointer);
                return null;
        }
        if (command == "help")
        {
            // A non-integer argument throws FormatException, which Main answers with Usage.
            Scenes.help.Advance(int.Parse(argument));
            return null;
        }
        return "not in the menu; " + Usage;
    }

    private static string InWorld(string command, string[] words)
    {
        TilePopout popout = Scenes.popout;
        string argument = words.Length > 1 ? words[1] : "";
        switch (command)
        {
            case "map":
                return null;
            case "click":
                PointerEventData click = new PointerEventData();
                // Only the screen position is set, in pixels; X and Y are parsed in invariant
                // culture.
                click.pointerCurrentRaycast.screenPosition = new Vector2(Number(words[1]), Number(words[2]));
                Scenes.sphereInput.OnPointerClick(click);
                return null;
            case "drag":
                Scenes.orbit.OnDrag(new PointerEventData { delta = new Vector2(Number(words[1]), Number(words[2])), dragging = true });
                return null;
            case "speed":
                Scenes.world.speedSlider.value = Number(argument);
                // The handler gets the value the slider stored, not the parsed number, so it sees
                // whatever the slider kept.
                Scenes.world.TimeSliderValueChanged(Scenes.world.speedSlider.value);
                return null;
        }
        if (!popout.tilePopoutGameObj.activeSelf)
        {
            return "the popout is closed: click a tile first; " + Usage;
        }
        // As in the menu, "close" alone is keyed "close ", apart from "close desire".
        switch (command + " " + argument)
        {
            case "close ":
                popout.OnTilePopoutClose();
                return null;
            case "close desire":
                popout.OnDesireClose();
                return null;
            case "desire plants":
                popout.PopoutPlantDesire();
                return null;
            case "desire herbivores":
                popout.PopoutHerbDesire();
                return null;
            case "desire omnivores":
                popout.PopoutOmniDesire();
                return null;
            case "desire carnivores":
                popout.PopoutCarniDesire();
                return null;
        }
        // A slider drag: begin-drag toggle, the new value, the value-changed call, end-drag toggle.
        if (command == "temp")
        {
            // The sliding toggle is called before and after the change, so the value is set
            // between a begin-drag and an end-drag.
            popout.TempSliding();
            Scenes.temperatureSlider.value = Number(argument);
            popout.UpdateTemperature();
            popout.TempSliding();
            return null;
        }
        if (command == "humid")
        {
            popout.HumidSliding();
            Scenes.humiditySlider.value = Number(argument);
            popout.UpdateMoisture();
            popout.HumidSliding();
            return null;
        }
        return "not in the world; " + Usage;
    }

    public static void Run(float seconds)
    {
        // The half-step margin rounds to the nearest frame count despite float drift, and run == 0
        // makes even Run(0) step once. For example, Run(0.3) steps at 0, 0.1 and 0.2 (about 0.2000
        // < 0.25) and stops near 0.3, giving three frames; Run(0.25) gives two.
        for (float run = 0; run < seconds - FrameSeconds / 2 || run == 0; run += FrameSeconds)
        {
            PlayerLoop.Frame(FrameSeconds);
        }
    }

    private static float Number(string text)
    {
        // Invariant culture makes "0.5" parse the same in every locale; "0,5" throws
        // FormatException.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        if (Scenes.current == 0)
        {
            // The help index counts from zero and is shown counting from one.
            int shown = Scenes.help.currentHelpScreenIndex + 1;
            screen.AppendLine($"menu  help screen {shown} of {Scenes.help.helpScreens.Count}");
            // Each entry shows its current sprite's name, which is "<title> Locked" or "<title>
            // Unlocked" as Scenes names the art.
            screen.AppendLine("achievements: " + string.Join(", ", Scenes.entries.ConvertAll(entry => entry.image.sprite.name)));
            screen.Append("play button: " + Scenes.playButton.button.image.sprite.name);
            return screen.ToString();
        }
        World world = Scenes.world;
        // F formats the interpolated numbers in invariant culture, so decimals always use a point.
        screen.AppendLine(F($"world  time {Time.timeSinceLevelLoad:0.0} s  speed {world.speedSlider.value:0.00}  population {world.populationCounter.populationLabel.text}"));
        screen.Append(F($"energy {world.energy:0.0} of {world.energyBar.maxEnergy:0}  bar {world.energyBar.rect.localScale.y:0.00}"));
        screen.Append(world.energyBar.animator.GetBool("Fading") ? "  Fading" : "");
        if (Scenes.popout.tilePopoutGameObj.activeSelf)
        {
            Transform panel = Scenes.popout.tilePopoutGameObj.transform;
            screen.AppendLine();
            // Children are found by the names Scenes.BuildWorld gives them. A renamed child makes
            // Find return null here, and the NullReferenceException is not caught.
            screen.Append($"tile {panel.Find("TileImage").GetComponent<Image>().sprite.name} at {Scenes.indicator.transform.position}  ");
            foreach (string kind in new[] { "Plants", "Herbivores", "Omnivores", "Carnivores" })
            {
                // Each count is the text of the "<Kind> Count" object under that kind's icon.
                screen.Append($" {kind.ToLowerInvariant()} {panel.Find(kind).Find(kind + " Count").GetComponent<TextMeshProUGUI>().text}");
            }
            screen.AppendLine();
            screen.Append(F($"temperature {Scenes.temperatureSlider.value:0.00}  humidity {Scenes.humiditySlider.value:0.00}"));
            screen.Append(panel.Find("RainingText").gameObject.activeSelf ? "  Raining" : "");
            AudioSource audio = Scenes.popout.biomeAudio;
            screen.Append($"  sound {audio.clip.name}{(audio.isPlaying ? " playing" : "")}");
        }
        // The desire panel is checked on its own, apart from the tile popout.
        if (Scenes.popout.animalDesireGameObject.activeSelf)
        {
            screen.AppendLine();
            screen.Append(F($"desired temperature {Scenes.desireSlider.value:0.00}"));
        }
        return screen.ToString();
    }

    /// <summary>
    /// The tilemap, top row first, one letter a tile: the first letter of its name, or * under the
    /// clicked-square indicator.
    /// </summary>
    public static string Map()
    {
        Tilemap tilemap = Scenes.tilemap;
        BoundsInt cells = tilemap.cellBounds;
        StringBuilder map = new StringBuilder("map: W water, D desert, G grassland, F forest, J jungle, * clicked");
        // yMax and xMax lie one past the last cell, so rows run from yMax - 1 down to yMin,
        // printing the top row first.
        for (int y = cells.yMax - 1; y >= cells.yMin; y--)
        {
            map.AppendLine();
            for (int x = cells.xMin; x < cells.xMax; x++)
            {
                Vector3Int cell = new Vector3Int(x, y, 0);
                WorldTile tile = tilemap.GetTile<WorldTile>(cell);
                // The indicator is compared with the cell's centre, its corner plus half a cell. A
                // squared distance below 1e-6 means the two lie within 0.001 units.
                Vector3 centre = tilemap.CellToWorld(cell) + tilemap.cellSize / 2f;
                bool clicked = Scenes.indicator.activeSelf && (centre - Scenes.indicator.transform.position).sqrMagnitude < 1e-6f;
                // The mark * wins over the tile letter; a cell without a WorldTile shows '?'.
                map.Append(clicked ? '*' : tile != null ? tile.name[0] : '?');
            }
        }
        return map.ToString();
    }

    private static string F(FormattableString text)
    {
        return text.ToString(CultureInfo.InvariantCulture);
    }
}
