/*
 * Runs the game as a console program: it points saved data at a local folder, echoes log messages,
 * builds the scene and runs one sixtieth of a second, then reads commands line by line until input
 * ends. Each line goes to Execute, which drives the game through the scene's components or through
 * simulated EasyTouch presses, moves and releases, advancing time with Engine.Run where a gesture
 * needs it. A false result prints the usage and a true one prints the Status line. A drag keeps
 * its touch held across commands in _heldAt until a command other than drag or wait releases it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: builds the scene, runs frames, and turns typed commands into touches and
/// button presses, printing a status line after each.
/// </summary>
public static class Program
{
    private const string Usage = "commands: start | tap | wait SECONDS | click hide|share|rate|leaderboard|buy|next|prev | volume V | mute on|off | vibration on|off | swipe DX | drag X Y";

    /// <summary>
    /// Point where the drag command's touch is still held, or null when no touch is held.
    /// </summary>
    private static Vector3? _heldAt;

    public static void Main(string[] args)
    {
        Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "runner-game");
        // Errors get an "error:" prefix; every other log type, warnings included, is only
        // indented.
        Application.logMessageReceived += (message, stackTrace, type) =>
            Console.WriteLine((type == LogType.Error ? "  error: " : "  ") + message);

        Scene.Build(args.Contains("--autopass"));
        Engine.Run(1f / 60);
        Console.WriteLine(Usage);
        Console.WriteLine(Status());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Only spaces separate words, and a run of them counts as one.
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }

            if (!Execute(words))
            {
                Console.WriteLine(Usage);
                continue;
            }
            Console.WriteLine(Status());
        }
    }

    private static bool Execute(string[] words)
    {
        if (_heldAt != null && words[0] != "drag" && words[0] != "wait")
        {
            EasyTouch.Release(_heldAt.Value);
            _heldAt = null;
        }

        var options = Object.FindObjectOfType<GameOptions>();
        var carousel = Object.FindObjectOfType<Carousel>();
        // Fixed commands match on the first two words joined by a space, with an empty second word
        // for one-word commands, so "start" becomes "start " and "click next now" still matches
        // "click next".
        switch (words[0] + " " + (words.Length > 1 ? words[1] : string.Empty))
        {
            case "start ":
                Object.FindObjectOfType<StartButton>().OnClick();
                return true;
            case "tap ":
                // A press and release with no move between them raises a simple tap over no
                // object; its touch start is what GameManager answers with a jump.
                EasyTouch.Press(null, Vector3.zero);
                EasyTouch.Release(Vector3.zero);
                return true;
            case "click hide":
                Object.FindObjectOfType<Panel>().Hide();
                return true;
            case "click share":
                Object.FindObjectOfType<Panel>().ShareScreenshot();
                return true;
            case "click rate":
                Object.FindObjectOfType<Rate>().Click();
                return true;
            case "click leaderboard":
                Object.FindObjectOfType<RatingButtonController>().OnClick();
                return true;
            case "click buy":
                Object.FindObjectOfType<Purchase>().Bue();
                return true;
            case "click next":
                carousel.Next();
                return true;
            case "click prev":
                carousel.Prev();
                return true;
            case "mute on":
            case "mute off":
                options.GlobalMuteWrapper = words[1] == "on";
                return true;
            case "vibration on":
            case "vibration off":
                options.VibrationWrapper = words[1] == "on";
                return true;
        }

        float a, b = 0;
        // Drag needs exactly two numbers and every other command exactly one, read in the
        // invariant culture, so "wait 0.5" parses and "wait 0,5" fails; a wrong count or a bad
        // number returns false.
        if (words.Length != (words[0] == "drag" ? 3 : 2) || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out a)
            || (words.Length > 2 && !float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out b)))
        {
            return false;
        }

        switch (words[0])
        {
            case "wait":
                Engine.Run(a);
                return true;
            case "volume":
                options.GlobalVolumeWrapper = a;
                return true;
            case "swipe":
                // Presses on the current page, then moves in four equal steps 0.05 s apart, e.g.
                // "swipe -8" moves to -2, -4, -6 and -8, releases at -8 and runs one more second.
                var page = carousel.CurrentPage.GameObject;
                EasyTouch.Press(page, Vector3.zero);
                for (var i = 1; i <= 4; i++)
                {
                    Engine.Run(0.05f);
                    EasyTouch.Move(new Vector3(a * i / 4, 0));
                }
                Engine.Run(0.05f);
                EasyTouch.Release(new Vector3(a, 0));
                Engine.Run(1);
                return true;
            case "drag":
                if (_heldAt == null)
                {
                    // Only the first drag grabs the first Rigidbody found, at its own position;
                    // later drags just move the held touch to X Y.
                    var crate = Object.FindObjectsOfType<Rigidbody>()[0].gameObject;
                    EasyTouch.Press(crate, crate.transform.position);
                    Engine.Run(0.05f);
                }
                _heldAt = new Vector3(a, b);
                EasyTouch.Move(_heldAt.Value);
                Engine.Run(0.05f);
                return true;
        }

        // Reached by a verb with one number that no case knows, such as "jump 3".
        return false;
    }

    private static string Status()
    {
        var gameManager = Singleton<GameManager>.Instance;
        var character = Character.Instance;
        var panel = Object.FindObjectOfType<Panel>();
        var camera = Object.FindObjectOfType<GameCamera>();
        var dragger = Object.FindObjectOfType<Dragger>();
        return string.Format(CultureInfo.InvariantCulture,
            "status: t={0:F2} hero={1} x={2:F2} y={3:F2} ragdoll={4} score={5} best={6} panel={7} camera={8} size={9:F2} volume={10:F2} page={11} dragged={12}",
            Time.time, character.State, character.GetPosition().x, character.GetPosition().y,
            gameManager.DeadCharacter.IsVisible ? "shown" : "hidden", gameManager.Score,
            Singleton<LevelManager>.Instance.Score.Record,
            ComponentFastAccess.GetAnimator(panel).GetBool("Show")
                ? string.Format("shown(score {0}, best {1}, {2})", panel.Score.text, panel.BestScore.text, panel.NewBestLabel.activeSelf ? "new best" : "best")
                : "hidden",
            camera.transform.position, camera.GetComponent<Camera>().orthographicSize, AudioListener.volume,
            Object.FindObjectOfType<Carousel>().CurrectPageId,
            dragger.Dragged ? dragger.Dragged.name + " anchor " + dragger.transform.position : "none");
    }
}
