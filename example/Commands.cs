using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// What a player does to the running scene: presses on Main, NGUI clicks, presses on objects, and a
/// listing of what the screen shows. PATH is object names joined by "/", the first found anywhere in
/// the scene, "Name[i]" choosing the i-th active object of that name.
/// </summary>
public static class Commands
{
    // One press on Main, as the touch layer sends it.
    public static void Tap()
    {
        GameObject main = GameObject.Find("Main");
        main.SendMessage("OnPress", true);
        main.SendMessage("OnPress", false);
    }

    // NGUI's click: the OnClick message, which a UIButton or UIToggle turns into its bound calls.
    public static bool Click(string path)
    {
        return Send(path, "OnClick");
    }

    // The engine's OnMouseDown, e.g. on a treasure.
    public static bool Press(string path)
    {
        return Send(path, "OnMouseDown");
    }

    // A player typing into the NGUI input whose label is at PATH: the label holds what was typed.
    public static bool Type(string path, string text)
    {
        GameObject go = Find(path);
        if (go == null || go.GetComponent<UILabel>() == null)
        {
            Debug.Log("No input at " + path);
            return false;
        }
        go.GetComponent<UILabel>().text = text;
        return true;
    }

    static bool Send(string path, string message)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            Debug.Log("Nothing at " + path);
            return false;
        }
        go.SendMessage(message);
        return true;
    }

    public static GameObject Find(string path)
    {
        string[] parts = path.Split('/');
        List<GameObject> matches = new List<GameObject>();
        foreach (GameObject root in Engine.SceneRoots())
        {
            Collect(root, Name(parts[0]), matches);
        }
        GameObject current = Pick(matches, parts[0]);
        for (int i = 1; i < parts.Length && current != null; i++)
        {
            matches.Clear();
            for (int c = 0; c < current.transform.childCount; c++)
            {
                GameObject child = current.transform.GetChild(c).gameObject;
                if (child.activeSelf && child.name == Name(parts[i]))
                {
                    matches.Add(child);
                }
            }
            current = Pick(matches, parts[i]);
        }
        return current;
    }

    static void Collect(GameObject go, string name, List<GameObject> into)
    {
        if (!go.activeSelf)
        {
            return;
        }
        if (go.name == name)
        {
            into.Add(go);
        }
        for (int c = 0; c < go.transform.childCount; c++)
        {
            Collect(go.transform.GetChild(c).gameObject, name, into);
        }
    }

    static string Name(string part)
    {
        int bracket = part.IndexOf('[');
        return bracket < 0 ? part : part.Substring(0, bracket);
    }

    static GameObject Pick(List<GameObject> matches, string part)
    {
        int bracket = part.IndexOf('[');
        int index = bracket < 0 ? 0 : int.Parse(part.Substring(bracket + 1, part.Length - bracket - 2));
        return index < matches.Count ? matches[index] : null;
    }

    // Every active UI object with a label, button, toggle, sprite or bar: its PATH and what it shows.
    public static string Screen()
    {
        StringBuilder text = new StringBuilder();
        foreach (GameObject root in Engine.SceneRoots())
        {
            if (root.activeSelf)
            {
                List(root, root.name, text);
            }
        }
        return text.ToString();
    }

    static void List(GameObject go, string path, StringBuilder text)
    {
        List<string> shown = new List<string>();
        UILabel label = go.GetComponent<UILabel>();
        if (label != null)
        {
            shown.Add("\"" + label.text + "\"");
        }
        UIButton button = go.GetComponent<UIButton>();
        if (button != null)
        {
            shown.Add(button.isEnabled ? "[button]" : "[button, disabled]");
        }
        UIToggle toggle = go.GetComponent<UIToggle>();
        if (toggle != null)
        {
            shown.Add(toggle.value ? "[toggle on]" : "[toggle off]");
        }
        UISprite sprite = go.GetComponent<UISprite>();
        if (sprite != null)
        {
            shown.Add("sprite " + sprite.spriteName + (sprite.fillAmount < 1f ? " fill " + sprite.fillAmount.ToString("0.00") : ""));
        }
        UIProgressBar bar = go.GetComponent<UIProgressBar>();
        if (bar != null)
        {
            shown.Add("bar " + bar.value.ToString("0.00"));
        }
        if (shown.Count > 0)
        {
            text.AppendLine(path + ": " + string.Join(" ", shown));
        }

        Dictionary<string, int> seen = new Dictionary<string, int>();
        Dictionary<string, int> total = new Dictionary<string, int>();
        for (int c = 0; c < go.transform.childCount; c++)
        {
            GameObject child = go.transform.GetChild(c).gameObject;
            if (child.activeSelf)
            {
                total[child.name] = total.ContainsKey(child.name) ? total[child.name] + 1 : 1;
            }
        }
        for (int c = 0; c < go.transform.childCount; c++)
        {
            GameObject child = go.transform.GetChild(c).gameObject;
            if (!child.activeSelf)
            {
                continue;
            }
            int index = seen.ContainsKey(child.name) ? seen[child.name] : 0;
            seen[child.name] = index + 1;
            List(child, path + "/" + child.name + (total[child.name] > 1 ? "[" + index + "]" : ""), text);
        }
    }

    // Hands the poll stand-in a few sample polls and shows the first, with the thank-you message
    // inline or, if popup, as a popup (in which a picked answer opens its link).
    public static void Poll(bool popup = false)
    {
        Pelvenor.rewardThankyouMessageStyle = popup ? PJRewardThankyouMessageStyle.PJRewardThankyouMessageStylePopup : PJRewardThankyouMessageStyle.PJRewardThankyouMessageStyleInline;
        Dictionary<string, object> links = new Dictionary<string, object>();
        foreach (string choice in new[] { "Forest", "Desert", "Snow" })
        {
            links[choice] = new Dictionary<string, object>
            {
                { "ios", "https://example.com/ios/" + choice },
                { "android", "https://example.com/android/" + choice },
                { "amazon", "https://example.com/amazon/" + choice },
                { "web", "https://example.com/web/" + choice }
            };
        }
        PelvenorPoll image = PelvenorPoll.Image("Which stage do you like best?", links);
        image.borderUrl = "https://example.com/border.png";
        PelvenorPoll choiceOfHero = PelvenorPoll.MultipleChoice("Which hero do you play most?", "Grenadier", "Sniper", "Rocketeer", "Gunner");
        choiceOfHero.reward = "5 diamonds";
        Pelvenor.AddPoll(choiceOfHero);
        Pelvenor.AddPoll(PelvenorPoll.OpenEnded("What should the next hero be?"));
        Pelvenor.AddPoll(image);
        Pelvenor.ShowNextPoll();
    }
}
