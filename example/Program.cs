// The example: does the engine's part on the stand-in. Loads a scene, reads typed commands one a
// line, runs frames, and prints a status line after each command (see README).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        // Registers the four scene builders before LoadScene below is given a scene name to build.
        Scenes.Register();
        string scene = "MENU";
        // "--seed N" seeds the random generator, and any other argument is a scene name, with the
        // last one winning. So "GAME --seed 7" builds GAME with seed 7, and no arguments build
        // MENU. A trailing "--seed" with no value after it is taken as a scene name.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed" && i + 1 < args.Length)
            {
                // int.Parse throws on a seed that is not a whole number, so the program ends
                // before any scene loads.
                UnityEngine.Random.InitState(int.Parse(args[++i]));
            }
            else
            {
                scene = args[i];
            }
        }
        EngineHost.LoadScene(scene);
        string line;
        // Reads commands until standard input ends or a command sees the game quit; both cases end
        // with exit code 0.
        while ((line = Console.ReadLine()) != null)
        {
            if (!Run(line, Console.Out))
            {
                break;
            }
        }
        return 0;
    }

    /// <summary>Runs one typed command; false once the game has quit.</summary>
    public static bool Run(string line, TextWriter output)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int count = 1;
        // A command is one or two words. The second word is a frame count, except after click,
        // where it names a button. A lone word plays one frame. So "wait 30" plays 30 frames and
        // "W" holds W for one frame, while "wait x" or "a b c" is rejected without playing any
        // frame.
        if (words.Length == 0 || words.Length > 2 || (words.Length == 2 && words[0] != "click" && !int.TryParse(words[1], out count)))
        {
            output.WriteLine("unknown command: " + line);
            return true;
        }
        if (words[0] == "wait")
        {
            return Frames(count, output);
        }
        if (words[0] == "view")
        {
            output.WriteLine(View());
            // Zero frames are played, so the status line follows the picture without the game
            // advancing. If the game has already quit, "quit" is printed instead.
            return Frames(0, output);
        }
        if (words[0] == "click")
        {
            // Clicking needs a Menu object carrying MenuButtons, and Find returns it even when it
            // is inactive. The second word must be one of the three button names.
            MenuButtons menu = Find("Menu")?.GetComponent<MenuButtons>();
            if (!menu || words.Length < 2 || !new[] { "Play", "Tutorial", "Quit" }.Contains(words[1]))
            {
                output.WriteLine("nothing to click: " + line);
                return true;
            }
            // Calls the handler named after the button by reflection: for example, "click Play"
            // runs Button_MainMenu_Play. It then plays one frame and prints the status.
            typeof(MenuButtons).GetMethod("Button_MainMenu_" + words[1]).Invoke(menu, null);
            return Frames(1, output);
        }
        // Any other command is a key chord joined by '+', such as "LeftShift+W 10". Enum.IsDefined
        // turns away numbers such as "5", which Enum.TryParse would accept as a KeyCode value.
        List<KeyCode> keys = new List<KeyCode>();
        foreach (string name in words[0].Split('+'))
        {
            if (!Enum.TryParse(name, out KeyCode key) || !Enum.IsDefined(key))
            {
                output.WriteLine("unknown command: " + line);
                return true;
            }
            keys.Add(key);
        }
        // The keys stay held for count frames with no status line, then are released, and one more
        // frame runs with the status. So "W 3" advances four frames. If the game quits while the
        // keys are held, that extra frame is skipped, because "quit" has already been printed.
        EngineHost.HoldKeys(keys.ToArray());
        bool going = Frames(count, output, false);
        EngineHost.HoldKeys();
        return going && Frames(1, output);
    }

    /// <summary>Plays n frames, then prints the status line, or quit once the game has quit.</summary>
    static bool Frames(int n, TextWriter output, bool status = true)
    {
        // QuitCalled is checked before each frame and before the count is compared. So a quit
        // during the last of n frames prints "quit" rather than the status, and n = 0 plays
        // nothing.
        for (int i = 0; !EngineHost.QuitCalled; i++)
        {
            if (i == n)
            {
                if (status)
                {
                    output.WriteLine(Status());
                }
                return true;
            }
            EngineHost.Frame();
        }
        output.WriteLine("quit");
        return false;
    }

    public static string Status()
    {
        // Find matches inactive objects too, which is why picks and bar go through Active. dead
        // prints "-" only when no DeathMessage object exists at all.
        GameObject player = Find("Player"), progressBar = Find("ProgressBar"), deathMessage = Find("DeathMessage");
        Image fade = Find("Fade")?.GetComponent<Image>(), logo = Find("Logo")?.GetComponent<Image>();
        // Each field prints "-" when its object is missing. player gives the Player's x,z; fade is
        // the Fade image's alpha clamped to 0..1; logo is its red, green and blue.
        return $"scene={EngineHost.SceneName} frame={EngineHost.FrameCount}" +
            $" player={(player ? Number(player.transform.position.x) + "," + Number(player.transform.position.z) : "-")}" +
            $" picks={(Active(Find("LockpicksBox")) ? Find("CurrentLockPicks").GetComponent<Text>().text : "-")}" +
            $" bar={(Active(progressBar) ? "\"" + progressBar.transform.Find("Text").GetComponent<Text>().text + "\"" : "-")}" +
            $" dead={(deathMessage ? (Active(deathMessage) ? "yes" : "no") : "-")}" +
            $" fade={(fade ? Number(Math.Clamp(fade.color.a, 0, 1)) : "-")}" +
            $" logo={(logo ? Number(logo.color.r) + "," + Number(logo.color.g) + "," + Number(logo.color.b) : "-")}";
    }

    /// <summary>The main camera's view, one character a world unit: top row +x, leftmost column +z;
    /// the mark of lower Rank wins a cell.</summary>
    public static string View()
    {
        Camera camera = Camera.main;
        // With the orthographic size 6 that Scenes gives the camera: half = 6, rows = 13, columns
        // = round(13 * 16 / 9) = round(23.1) = 23.
        int half = (int)Math.Round(camera.orthographicSize), rows = 2 * half + 1, columns = (int)Math.Round(rows * 16 / 9.0);
        // Row 0 is half tiles above the camera's x, and column 0 is columns / 2 tiles beyond its
        // z. With the camera at x = 0, z = 0, an object at x = 6, z = 11 lands in the top-left
        // cell.
        int top = Tile(camera.transform.position.x) + half, left = Tile(camera.transform.position.z) + columns / 2;
        char[,] screen = new char[rows, columns];
        // Visible Shadow objects are gathered first, because Mark needs all of them to decide
        // whether a floor tile is shaded.
        GameObject[] shadows = EngineHost.Objects.Where(o => o.name == "Shadow" && Active(o) && o.GetComponent<Renderer>().enabled).ToArray();
        foreach (GameObject o in EngineHost.Objects)
        {
            Renderer renderer = o.GetComponent<Renderer>();
            Vector3 p = o.transform.position;
            int row = top - Tile(p.x), column = left - Tile(p.z);
            // Objects without an enabled renderer, inactive through a parent, or outside the
            // rows-by-columns window draw nothing.
            if (!renderer || !renderer.enabled || !Active(o) || row < 0 || row >= rows || column < 0 || column >= columns)
            {
                continue;
            }
            char mark = Mark(o, shadows);
            // '\0' marks an empty cell, and a blank mark is never drawn. When marks share a cell,
            // the one earlier in Rank's list wins, so '@' beats the '.' beneath it.
            if (mark != ' ' && (screen[row, column] == '\0' || Rank(mark) < Rank(screen[row, column])))
            {
                screen[row, column] = mark;
            }
        }
        StringBuilder view = new StringBuilder();
        for (int row = 0; row < rows; row++)
        {
            for (int column = 0; column < columns; column++)
            {
                view.Append(screen[row, column] == '\0' ? ' ' : screen[row, column]);
            }
            // No newline follows the last row, because WriteLine in Run adds the line end.
            view.Append(row < rows - 1 ? "\n" : "");
        }
        return view.ToString();
    }

    static char Mark(GameObject o, GameObject[] shadows)
    {
        Vector3 p = o.transform.position;
        switch (o.name)
        {
            case "Graphic": return '@';
            // Enemies tagged DeadEnemy draw as 'x', and a door whose collider is disabled draws as
            // the open '/'.
            case "Enemy": return o.tag == "DeadEnemy" ? 'x' : 'E';
            case "Wall": return '#';
            case "Door": return o.GetComponent<Collider>().enabled ? '+' : '/';
            case "LightSwitch": return '!';
            case "Prop": return o.GetComponent<World_Lootable>() ? 'L' : o.GetComponent<World_HideSpot>() ? 'H' : 'p';
            // A pure blue camera material gives 'C' and any other colour gives 'c'; both have the
            // same rank.
            case "Security Camera": return o.GetComponent<Renderer>().material.color.Equals(Color.blue) ? 'C' : 'c';
            case "Debris": return 'd';
            // A floor tile is shaded ':' when its position lies inside a visible shadow's x-z
            // rectangle, which reaches half the shadow's local scale each way from its position.
            case "Floor": return shadows.Any(s => Math.Abs(p.x - s.transform.position.x) < s.transform.localScale.x / 2 && Math.Abs(p.z - s.transform.position.z) < s.transform.localScale.z / 2) ? ':' : '.';
            default: return ' ';
        }
    }

    /// <summary>
    /// 'C' is looked up as 'c', so both camera marks share one rank.
    /// </summary>
    static int Rank(char mark) => "@Ex#+/!LHpcd.:".IndexOf(mark == 'C' ? 'c' : mark);

    /// <summary>
    /// Rounds halves up: 2.5 gives 3, -0.5 gives 0 and -0.6 gives -1.
    /// </summary>
    static int Tile(float v) => (int)Math.Floor(v + 0.5f);

    /// <summary>
    /// Adding 0.0 turns the negative zero that Math.Round(-0.001, 2) gives into plain 0, so it
    /// prints "0.00" rather than "-0.00".
    /// </summary>
    static string Number(float v) => (Math.Round(v, 2) + 0.0).ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>Any object of the scene by name, inactive ones too.</summary>
    static GameObject Find(string name) => EngineHost.Objects.FirstOrDefault(o => o.name == name);

    /// <summary>
    /// An object counts as active only when it and every parent up the transform chain are active.
    /// A missing or destroyed object counts as inactive.
    /// </summary>
    static bool Active(GameObject o) => o && o.activeSelf && (o.transform.parent == null || Active(o.transform.parent.gameObject));
}
