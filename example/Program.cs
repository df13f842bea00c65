/*
 * The host's start, standing in for the engine's player and the touch input: it reads commands
 * from standard input, makes the buttons' calls, runs the frames and prints what the screen shows.
 */
using System;
using System.Globalization;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The two mutable fields are shared by the loop and its helpers: Run sets command before anything
/// else, so that Number's error messages name the command, and walkStep keeps the last walk step
/// that RaiseWalkSteps has raised.
/// </summary>
static class Program
{
    /// <summary>
    /// This is the number of frames run after a command before its result is printed, so that
    /// tweens and Start methods can take effect first.
    /// </summary>
    const int SettleFrames = 15;
    /// <summary>
    /// Walk steps are counted in game time (Time.time), not in frames, so a step lasts a quarter of
    /// a second whatever the frame rate is.
    /// </summary>
    const float WalkStepTime = 0.25f;
    /// <summary>
    /// The two events alternate by the parity of the step: even steps raise the first and odd steps
    /// raise the second.
    /// </summary>
    static readonly string[] WalkStepEvents = { "nohadole", "nohahore" };
    /// <summary>
    /// Numbers are parsed and printed in the invariant culture, so a decimal such as 0.5 is written
    /// with a dot on any machine.
    /// </summary>
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
    static string command;
    static int walkStep;

    /// <summary>
    /// The scene builder has to be installed before the first LoadScene, or the menu would not be
    /// built in code. The first Step lets the menu's scripts start before the first command is
    /// read. The loop ends at end of input or at quit.
    /// </summary>
    static void Main()
    {
        Engine.SceneBuilder = Scenes.Build;
        SceneManager.LoadScene("menu");
        Engine.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Null separators split on any whitespace, and RemoveEmptyEntries drops runs of it, so
            // "  gas   up " gives the words gas and up, and a blank line gives no words and is
            // skipped.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            Console.WriteLine("> " + string.Join(" ", words));
            if (words[0] == "quit")
                return;
            // A command that throws prints its exception, and the loop then goes on to the next
            // line instead of ending.
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
    }

    /// <summary>
    /// Commands are checked against the current scene before they are dispatched. Menu commands
    /// need Scenes.Menu, and the pedal and steering commands need a level whose run is not over.
    /// Only the pedal group gets the settle frames and the speed line at the end.
    /// </summary>
    static void Run(string[] words)
    {
        command = words[0];
        MenuController menu = Scenes.Menu;
        // The car is null in the menu, and it is looked up again on each command because loading a
        // scene replaces Scenes.Level.
        CarController car = Scenes.Level == null ? null : Scenes.Level.carController;
        if (menu == null && Array.IndexOf(new[] { "upgrade", "buy", "play", "skip", "checkpoint", "language" }, command) >= 0)
        {
            Console.WriteLine(command + ": only in the menu");
            return;
        }
        bool pedal = Array.IndexOf(new[] { "gas", "gas-up", "turbo", "turbo-up", "left", "right", "tilt-up" }, command) >= 0;
        if (pedal && (car == null || LevelController.isGameover))
        {
            Console.WriteLine(command + (car == null ? ": only in a level" : ": the run is over"));
            return;
        }
        switch (command)
        {
            case "gas": car.GasDown(); break;
            case "gas-up": car.GasUp(); break;
            case "turbo": car.TurboDown(); break;
            case "turbo-up": car.TurboUp(); break;
            case "left": car.TurnLeft(); break;
            case "right": car.TurnRight(); break;
            case "tilt-up": car.TurnUp(); break;
            case "show":
                Show(car);
                Frames(SettleFrames);
                break;
            case "upgrade":
                // The range 0..7 matches the eight upgrade objects that Scenes.BuildMenu creates,
                // so the index cast below is always in bounds.
                if (Number(words, 1, 0, 7, true, out float index))
                {
                    // The window's state is compared before and after the tap. Text that does not
                    // change is reported as an ignored tap, for example while canClickOnUpgrades
                    // blocks the buttons.
                    string before = InfoWindow(menu);
                    menu.upgradeUIObjects[(int)index].OnClick();
                    Frames(SettleFrames);
                    Console.WriteLine(InfoWindow(menu) == before ? "the tap is ignored" : InfoWindow(menu));
                }
                break;
            case "buy":
                // BuyUpgrade returns early when the upgrade is maxed or the coins are short.
                // Unchanged coins are therefore reported as nothing bought.
                int coins = CoinManager.coins;
                menu.BuyUpgrade();
                Settle(coins == CoinManager.coins ? "nothing bought" : "bought " + menu.upgradeNameText.text + ", coins " + coins + " -> " + CoinManager.coins);
                break;
            case "play":
                GameController.PlayGame();
                // ActualCarIndex is zero-based, so car index 0 is printed as car 1.
                Settle("loaded " + Scenes.Current + ", car " + (GameData.ActualCarIndex + 1));
                break;
            case "wait":
                if (Number(words, 1, 0, 600, false, out float seconds))
                {
                    // Seconds are turned into whole frames by rounding. For example, 1 s at a
                    // frame time of 0.02 s gives 50 frames, and 0 s gives no frames at all.
                    int frames = (int)Math.Round(seconds / Engine.FrameTime);
                    Frames(frames);
                    Console.WriteLine("waited " + seconds.ToString(Invariant) + " s (" + frames + " frames)");
                }
                break;
            case "skip":
                // The intro panel is checked before the outro, the same order that
                // MenuController.Start uses to open them.
                TypeWriterEffect writer = menu.introPanel.activeSelf ? menu.introTypeWriter : menu.outroPanel.activeSelf ? menu.outroTypeWriter : null;
                if (writer == null || !writer.skipButton.interactable)
                    Console.WriteLine("skip: no intro or outro to skip");
                else
                {
                    writer.SkipWriting();
                    Settle("skipped, the panel closes soon");
                }
                break;
            case "checkpoint":
                // Both numbers must be whole, so their exact float comparison with the integer ids
                // below can match one of the twelve checkpoints, which cover stages 1..4 and
                // sections 1..3.
                if (Number(words, 1, 1, 4, true, out float level) && Number(words, 2, 1, 3, true, out float section))
                {
                    // SendMessage calls the checkpoint's OnMouseDown as if it had been tapped.
                    Array.Find(menu.checkpoints, c => c.stageId == level && c.sectionId == section).gameObject.SendMessage("OnMouseDown");
                    Settle(GameData.IsGameFinished ? "now at stage " + GameData.ActualLevelId + "-" + GameData.ActualSectionId
                        : "ignored until the game is finished");
                }
                break;
            case "language":
                if (Number(words, 1, 0, 6, true, out float language))
                {
                    menu.ChangeLanguage((int)language);
                    Settle("language " + (int)language + ": " + menu.menuTextController.playText.text);
                }
                break;
            case "sound":
            case "music":
                // A missing or misspelled second word prints the expected form and leaves the
                // setting unchanged.
                if (words.Length < 2 || (words[1] != "on" && words[1] != "off"))
                {
                    Console.WriteLine(command + ": expected on or off");
                    break;
                }
                if (command == "sound")
                    GameData.EnableSounds(words[1] == "on");
                else
                    GameData.EnableMusic(words[1] == "on");
                Settle(command + " " + words[1]);
                break;
            case "menu":
                SceneManager.LoadScene("menu");
                Settle("loaded menu");
                break;
            default:
                Console.WriteLine("unknown command: " + command);
                break;
        }
        // The speed is read only after the settle frames, so it shows the effect of the pedal and
        // not the speed at the moment of the press.
        if (pedal)
        {
            Frames(SettleFrames);
            Console.WriteLine(command + ": speed " + car._rigidbody2D.velocity.magnitude.ToString("0.0", Invariant) + " m/s");
        }
    }

    // Runs frames; in a level the camera follows the car and the run's end is told.
    static void Frames(int count)
    {
        // Each frame is stepped on its own, so that the camera and the walk events follow every
        // single frame.
        for (int i = 0; i < count; i++)
        {
            // The flag is read before the step, so the end message prints once, on the frame where
            // isGameover turns true, and not on every later frame.
            bool wasOver = LevelController.isGameover;
            Engine.Step();
            LevelController level = Scenes.Level;
            if (level == null)
                continue;
            // The camera follows only the car's x. Its y stays at 0 here, and the camera's own 2
            // above the rig comes from Scenes.
            Scenes.CameraRig.transform.position = new Vector3(level.carController.transform.position.x, 0f, 0f);
            RaiseWalkSteps();
            if (!wasOver && LevelController.isGameover)
                Console.WriteLine("run ended, " + (level.stageCompletedText.gameObject.activeSelf ? "section reached: " : "too slow: ")
                    + string.Join(", ", level.distanceText.text, level.zombiesHitText.text, level.averageSpeedText.text, level.totalCoinsText.text));
        }
    }

    // The walk animation's playback: each step starts and ends a fixed time of game time apart.
    static void RaiseWalkSteps()
    {
        // The step index is the number of whole quarter seconds so far. For example, Time.time =
        // 1.1 gives step 4, which is even, so the first event is raised.
        int step = (int)(Time.time / WalkStepTime);
        // Frames that fall within the same quarter second raise nothing, so each step's event
        // fires once.
        if (step == walkStep)
            return;
        walkStep = step;
        // Skeletons that are null or disabled are skipped, and each enabled one gets the same
        // event.
        foreach (SkeletonAnimation animation in Scenes.Skeletons)
            if (animation != null && animation.enabled)
                animation.state.RaiseEvent(WalkStepEvents[step % 2]);
    }

    static void Show(CarController car)
    {
        Console.WriteLine("scene " + Scenes.Current);
        foreach (TextMeshProUGUI label in Scenes.Labels)
            if (label != null && label.gameObject.activeInHierarchy)
            {
                // Newlines become spaces so that each label stays on one printed line, and a null
                // text prints as empty.
                string text = (label.text ?? "").Replace('\n', ' ');
                // A label that is still being typed out is cut at its visible characters. For
                // example, 5 visible characters of "Hello world" print as "Hello...".
                if (label.maxVisibleCharacters < label.textInfo.characterCount)
                    text = text.Substring(0, Math.Min(label.maxVisibleCharacters, text.Length)) + "...";
                Console.WriteLine("  " + label.name + ": " + text);
            }
        Console.WriteLine("  coins: " + CoinManager.coins);
        if (car != null)
            Console.WriteLine(string.Format(Invariant, "  speed: {0:0.0} m/s, distance: {1:0.0} m, fuel: {2:0.00}, turbo: {3:0.00}",
                car._rigidbody2D.velocity.magnitude, car.transform.position.x - Scenes.CarStartX, car.fuelAmount, car.turboAmount));
    }

    static string InfoWindow(MenuController menu)
    {
        return menu.upgradeInfoWindow.activeSelf ? "info window shows " + menu.upgradeNameText.text : "info window closed";
    }

    /// <summary>
    /// The frames run first, so the message is printed only after the command's effects have
    /// settled.
    /// </summary>
    static void Settle(string happened)
    {
        Frames(SettleFrames);
        Console.WriteLine(happened);
    }

    // Reads words[at] as a number from min to max.
    static bool Number(string[] words, int at, int min, int max, bool whole, out float value)
    {
        // The out value is zero whenever parsing fails, but callers use it only when the method
        // returns true.
        value = 0f;
        if (words.Length > at && float.TryParse(words[at], NumberStyles.Float, Invariant, out value)
            && value >= min && value <= max && (!whole || value == Math.Floor(value)))
            return true;
        Console.WriteLine(command + ": expected a " + (whole ? "whole " : "") + "number " + min + ".." + max);
        return false;
    }
}
