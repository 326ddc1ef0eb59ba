using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DalmeTor.OneTapUI;
using PriraRen.Skeleton;

/// <summary>
/// The engine's part: boots the game from scene 0, runs the frames and turns typed lines into taps
/// and keys. After each line it prints what a player would see.
/// </summary>
public static class Program
{
    const string HELP = "Lines: press <button label or name> | left <s> | right <s> | touch left|right <s> | wait <s> | options | option <name> [= value] | quit";

    public static int Main(string[] a_args)
    {
        Boot(null, a_args.Contains("--sdk-test"), true);
        Console.WriteLine(View());
        Console.WriteLine(HELP);
        string t_line;
        while ((t_line = Console.ReadLine()) != null)
        {
            t_line = t_line.Trim();
            if (t_line == "quit")
            {
                break;
            }
            if (t_line.Length == 0 || t_line.StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + t_line);
            try
            {
                Console.WriteLine(Do(t_line));
            }
            catch (Exception t_exception)
            {
                Console.WriteLine(t_exception.Message);
            }
            Console.WriteLine(View());
        }
        return 0;
    }

    /// <summary>
    /// Starts the player on a_dataPath (null: the setting's folder) and runs frames until the
    /// game's scene has opened its first panel, or the SDK test scene is up.
    /// </summary>
    public static void Boot(string a_dataPath, bool a_sdkTestScene = false, bool a_printProgress = false)
    {
        Engine.Reset(a_dataPath);
        Scenes.Register(a_sdkTestScene);
        Engine.Start();
        float t_lastShown = -1f;
        // Work off the main thread (the config fetch's continuation) runs in real time, which a
        // busy machine may hold back past the frames: it gets 30 s of that too.
        var t_clock = System.Diagnostics.Stopwatch.StartNew();
        for (int t_frame = 0; t_frame < 60 * 50 || t_clock.Elapsed.TotalSeconds < 30; t_frame++)
        {
            Engine.Step();
            LoadingScreen t_loading = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
            if (a_printProgress && t_loading != null && t_loading.m_loadingBarFillImage.fillAmount - t_lastShown >= 0.1f)
            {
                t_lastShown = t_loading.m_loadingBarFillImage.fillAmount;
                Console.WriteLine("Loading " + Mathf.RoundToInt(t_lastShown * 100f) + "%");
            }
            bool t_ready = a_sdkTestScene ? UnityEngine.Object.FindObjectOfType<SDKTestSceneManager>() != null : CurrentPanel() != null;
            if (t_ready)
            {
                Engine.Run(0.1f);
                return;
            }
        }
    }

    /// <summary>Carries out one typed line and says what was done.</summary>
    public static string Do(string a_line)
    {
        string[] t_words = a_line.Split(' ', 2);
        string t_rest = t_words.Length > 1 ? t_words[1].Trim() : "";
        switch (t_words[0].ToLowerInvariant())
        {
            case "press":
                return Press(t_rest);
            case "left":
                return Hold(KeyCode.LeftArrow, Seconds(t_rest));
            case "right":
                return Hold(KeyCode.RightArrow, Seconds(t_rest));
            case "touch":
                string[] t_touch = t_rest.Split(' ');
                return Touch(t_touch[0] == "left", Seconds(t_touch[1]));
            case "wait":
                Engine.Run(Seconds(t_rest));
                return "waited " + t_rest + "s";
            case "options":
                return string.Join("\n", SRDebug.Entries);
            case "option":
                string[] t_option = t_rest.Split('=', 2);
                return SRDebug.Use(t_option[0].Trim(), t_option.Length > 1 ? t_option[1].Trim() : null);
            default:
                return HELP;
        }
    }

    static float Seconds(string a_text)
    {
        return float.Parse(a_text, CultureInfo.InvariantCulture);
    }

    /// <summary>Presses the first live button whose name or label is a_label.</summary>
    public static string Press(string a_label)
    {
        foreach (Button t_button in Engine.FindAll<Button>())
        {
            Text t_text = t_button.GetComponentInChildren<Text>();
            if (string.Equals(t_button.name, a_label, StringComparison.OrdinalIgnoreCase) || (t_text != null && string.Equals(t_text.text, a_label, StringComparison.OrdinalIgnoreCase)))
            {
                if (!t_button.interactable)
                {
                    return "'" + a_label + "' is not interactable";
                }
                try
                {
                    t_button.onClick.Invoke();
                }
                catch (Exception t_exception)
                {
                    Engine.Report(t_exception);
                }
                Engine.Run(0.1f);
                return "pressed '" + a_label + "'";
            }
        }
        return "no button '" + a_label + "' on screen";
    }

    public static string Hold(KeyCode a_key, float a_seconds)
    {
        Input.SetKey(a_key, true);
        Engine.Run(a_seconds);
        Input.SetKey(a_key, false);
        return "held " + a_key + " for " + a_seconds.ToString(CultureInfo.InvariantCulture) + "s";
    }

    public static string Touch(bool a_left, float a_seconds)
    {
        Input.SetMouseButton(true, new Vector3(a_left ? Screen.width * 0.25f : Screen.width * 0.75f, Screen.height * 0.5f, 0f));
        Engine.Run(a_seconds);
        Input.SetMouseButton(false, Input.mousePosition);
        return "touched the " + (a_left ? "left" : "right") + " for " + a_seconds.ToString(CultureInfo.InvariantCulture) + "s";
    }

    public static Panel CurrentPanel()
    {
        OneTapManager t_oneTap = UnityEngine.Object.FindObjectOfType<OneTapManager>();
        return t_oneTap == null ? null : t_oneTap.viewsManager.panelsManager.CurrentPanel;
    }

    /// <summary>The open panel, the texts and buttons shown, the character's, the stack top's and the falling fillings' x, the wallpaper.</summary>
    public static string View()
    {
        var t_view = new StringBuilder();
        Panel t_panel = CurrentPanel();
        t_view.Append("[panel ").Append(t_panel == null ? "-" : t_panel.ID.ToString()).Append("]");
        var t_labels = new HashSet<Text>();
        var t_buttons = new List<string>();
        foreach (Button t_button in Engine.FindAll<Button>())
        {
            Text t_text = t_button.GetComponentInChildren<Text>();
            t_labels.Add(t_text);
            t_buttons.Add(t_text != null ? t_text.text : t_button.name);
        }
        foreach (Text t_text in Engine.FindAll<Text>())
        {
            if (t_text.enabled && !t_labels.Contains(t_text) && t_text.text.Length > 0)
            {
                t_view.Append(" ").Append(t_text.name).Append(": \"").Append(t_text.text.Replace("\n", " ")).Append("\"");
            }
        }
        t_view.Append("\n  buttons: ").Append(string.Join(" | ", t_buttons));
        ElveDor t_elveDor = UnityEngine.Object.FindObjectOfType<ElveDor>();
        if (t_elveDor != null)
        {
            t_view.Append("\n  character x=").Append(F(t_elveDor.transform.position.x)).Append("  top x=").Append(F(StackTop(t_elveDor).position.x)).Append("  falling:");
            foreach (SandwichFilling t_filling in Engine.FindAll<SandwichFilling>())
            {
                if (!t_filling.IsStacked)
                {
                    t_view.Append(" ").Append(t_filling.GetComponent<SpriteRenderer>().sprite.name).Append(" x=").Append(F(t_filling.transform.position.x)).Append(" y=").Append(F(t_filling.transform.position.y));
                }
            }
            t_view.Append("\n  wallpaper: ").Append(GameObject.Find("Wallpaper1").GetComponent<SpriteRenderer>().sprite.name);
        }
        return t_view.ToString();
    }

    /// <summary>The top of the stack as a player sees it: the highest caught piece, else the character's bread slice.</summary>
    public static Transform StackTop(ElveDor a_elveDor)
    {
        Transform t_top = a_elveDor.transform;
        foreach (SandwichFilling t_filling in Engine.FindAll<SandwichFilling>())
        {
            if (t_filling.IsStacked && t_filling.transform.position.y > t_top.position.y)
            {
                t_top = t_filling.transform;
            }
        }
        return t_top;
    }

    static string F(float a_value)
    {
        return a_value.ToString("0.00", CultureInfo.InvariantCulture);
    }
}
