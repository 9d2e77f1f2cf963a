// Stand-in for the poll SDK and its server: keeps a queue of polls handed to it, shows them in a poll window, records answers and skips.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Pelvenor
{
    private const string WindowName = "PollWindow";
    private const string QuestionLabel = "PollQuestion";
    private const string ThankYouView = "PollThankYouView";
    private const string ThankYouLabel = "PollThankYouLabel";
    private const string RewardLabel = "PollRewardLabel";
    private const string ThankYouMessage = "Thank you for your answer!";

    // The poll window; built by ShowNextPoll when there is none.
    public static GameObject pelvenorUI;
    public static bool isThankYouScreen;
    public static bool isRewardScreen;
    public static PJRewardThankyouMessageStyle rewardThankyouMessageStyle = PJRewardThankyouMessageStyle.PJRewardThankyouMessageStyleInline;
    // What the server received, in order: answers and skips.
    public static readonly List<PelvenorResponse> responses = new List<PelvenorResponse>();

    private static readonly Queue<PelvenorPoll> queue = new Queue<PelvenorPoll>();
    private static PelvenorPoll currentPoll;

    static Pelvenor()
    {
        Engine.Resetting += Reset;
    }

    public static PelvenorPoll CurrentPoll
    {
        get { return currentPoll; }
    }

    public static void AddPoll(PelvenorPoll poll)
    {
        queue.Enqueue(poll);
        Debug.Log("Poll: queued \"" + poll.question + "\" (" + poll.type + ")");
    }

    public static bool isMorePollsToShow()
    {
        return queue.Count > 0;
    }

    public static void ShowNextPoll()
    {
        if (queue.Count == 0)
        {
            Debug.Log("Poll: no poll to show");
            return;
        }
        currentPoll = queue.Dequeue();
        isThankYouScreen = false;
        isRewardScreen = false;
        if (pelvenorUI == null)
        {
            BuildWindow();
        }
        pelvenorUI.SetActive(true);
        Part(QuestionLabel).GetComponent<UILabel>().text = currentPoll.question;
        Part(ThankYouView).SetActive(false);

        PollWindowUIManager window = pelvenorUI.GetComponent<PollWindowUIManager>();
        window.isBorderURL(!string.IsNullOrEmpty(currentPoll.borderUrl));
        window.backgroundPanel.SetActive(currentPoll.type == PelvenorPollType.Image);

        PollViewManger views = pelvenorUI.GetComponent<PollViewManger>();
        views.multiChoiceView.SetActive(currentPoll.type == PelvenorPollType.MultipleChoice);
        views.openEndView.SetActive(currentPoll.type == PelvenorPollType.OpenEnded);
        views.imagePollView.SetActive(currentPoll.type == PelvenorPollType.Image);

        if (currentPoll.type == PelvenorPollType.MultipleChoice)
        {
            for (int i = 1; i <= PelvenorPoll.MaxAnswers; i++)
            {
                bool used = i <= currentPoll.answers.Count;
                Part(PelvenorConstants.POLL_MC_OPTION_PREFIX + i).SetActive(used);
                Part(PelvenorConstants.POLL_MC_LABEL_PREFIX + i).GetComponent<UILabel>().text = used ? currentPoll.answers[i - 1] : "";
            }
        }
        else if (currentPoll.type == PelvenorPollType.OpenEnded)
        {
            Part(PelvenorConstants.POLL_OPEN_RESPONSE).GetComponent<UILabel>().text = "";
        }
        else
        {
            for (int i = 1; i <= PelvenorPoll.MaxAnswers; i++)
            {
                bool used = i <= currentPoll.answers.Count;
                GameObject picture = Part(PelvenorConstants.POLL_IMAGEPOLL_TEXTURE + i);
                picture.SetActive(used);
                picture.GetComponent<UILabel>().text = used ? currentPoll.answers[i - 1] : "";
            }
            // The main picture shows the first one until another is picked.
            Part(PelvenorConstants.POLL_IMAGEPOLL_MAIN_TEXTURE).GetComponent<UILabel>().text = currentPoll.answers[0];
            Part(PelvenorConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON).transform.localScale = Vector3.zero;
        }
        Debug.Log("Poll: showing \"" + currentPoll.question + "\"");
    }

    public static void SendPollResponse(string answer)
    {
        if (currentPoll == null)
        {
            Debug.LogError("Poll: answer \"" + answer + "\" sent with no poll showing");
            return;
        }
        PelvenorResponse response = new PelvenorResponse(currentPoll, answer);
        responses.Add(response);
        Debug.Log("Poll: answer " + response);
    }

    public static void PollSkipped()
    {
        if (currentPoll == null)
        {
            Debug.LogError("Poll: skip with no poll showing");
            return;
        }
        PelvenorResponse response = new PelvenorResponse(currentPoll, null);
        responses.Add(response);
        Debug.Log("Poll: " + response);
    }

    // After an answer: the thank-you screen, or the reward screen with its collect button when the
    // poll has a reward.
    public static void performNextAcion(GameObject control)
    {
        PollViewManger views = pelvenorUI.GetComponent<PollViewManger>();
        views.multiChoiceView.SetActive(false);
        views.openEndView.SetActive(false);
        views.imagePollView.SetActive(false);
        Part(ThankYouView).SetActive(true);
        Part(ThankYouLabel).GetComponent<UILabel>().text = ThankYouMessage;

        bool hasReward = currentPoll != null && !string.IsNullOrEmpty(currentPoll.reward);
        isThankYouScreen = !hasReward;
        isRewardScreen = hasReward;
        GameObject rewardLabel = Part(RewardLabel);
        rewardLabel.SetActive(hasReward);
        rewardLabel.GetComponent<UILabel>().text = hasReward ? "Reward: " + currentPoll.reward : "";
        Part(PelvenorConstants.POLL_COLLECT_REWARD_BUTTON).SetActive(hasReward);
        Debug.Log(hasReward ? "Poll: reward screen (" + currentPoll.reward + ")" : "Poll: thank-you screen");
    }

    public static void PollWillDismiss()
    {
        Debug.Log("Poll: window will close");
        isThankYouScreen = false;
        isRewardScreen = false;
    }

    public static void PollDismiss()
    {
        Debug.Log("Poll: window closed");
        isThankYouScreen = false;
        isRewardScreen = false;
        currentPoll = null;
        pelvenorUI = null;
    }

    public static void changeSelectedImagePoll(string text)
    {
        Part(PelvenorConstants.POLL_IMAGEPOLL_MAIN_TEXTURE).GetComponent<UILabel>().text = text;
        Debug.Log("Poll: picture \"" + text + "\" selected");
    }

    public static PJRewardThankyouMessageStyle getRewardThankyouMessageStyle()
    {
        return rewardThankyouMessageStyle;
    }

    // Opens the answer when it is a link itself, else the web link of the current image poll's choice.
    public static void OpenExternelURL(string answer)
    {
        string url = null;
        if (answer.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || answer.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
        {
            url = answer;
        }
        else if (currentPoll != null && currentPoll.type == PelvenorPollType.Image && currentPoll.links.Contains(answer))
        {
            ChoiceUrl choice = new ChoiceUrl(currentPoll.links, new List<object> { answer });
            url = choice.ChoicesUrls[0].Web;
        }
        if (string.IsNullOrEmpty(url))
        {
            Debug.Log("Poll: no link for \"" + answer + "\"");
            return;
        }
        Application.OpenURL(url);
    }

    private static void Reset()
    {
        queue.Clear();
        responses.Clear();
        currentPoll = null;
        pelvenorUI = null;
        isThankYouScreen = false;
        isRewardScreen = false;
        rewardThankyouMessageStyle = PJRewardThankyouMessageStyle.PJRewardThankyouMessageStyleInline;
    }

    private static void BuildWindow()
    {
        pelvenorUI = new GameObject(WindowName);
        GameObject uiRoot = GameObject.Find("UI Root");
        if (uiRoot != null)
        {
            pelvenorUI.transform.SetParent(uiRoot.transform);
        }

        PollWindowUIManager window = pelvenorUI.AddComponent<PollWindowUIManager>();
        window.uiSpriteBG = Child("PollBackground", pelvenorUI);
        window.uiSpriteBG.AddComponent<UISprite>().spriteName = "PollBackground";
        window.backgroundPanel = Child("PollBackgroundPanel", pelvenorUI);
        window.backgroundPanel.AddComponent<UISprite>().spriteName = "PollBackgroundPanel";
        window.uiSpriteBorder = Child("PollBorder", pelvenorUI);
        window.uiSpriteBorder.AddComponent<UISprite>().spriteName = "PollBorder";
        window.textureBorder = Child("PollTextureBorder", pelvenorUI);

        Child(QuestionLabel, pelvenorUI).AddComponent<UILabel>();
        Button(PelvenorConstants.POLL_CLOSE_BUTTON, pelvenorUI);

        PollViewManger views = pelvenorUI.AddComponent<PollViewManger>();
        views.multiChoiceView = Child("PollMultiChoiceView", pelvenorUI);
        for (int i = 1; i <= PelvenorPoll.MaxAnswers; i++)
        {
            GameObject option = Button(PelvenorConstants.POLL_MC_OPTION_PREFIX + i, views.multiChoiceView);
            Child(PelvenorConstants.POLL_MC_LABEL_PREFIX + i, option).AddComponent<UILabel>();
        }

        views.openEndView = Child("PollOpenEndView", pelvenorUI);
        Control(PelvenorConstants.POLL_OPEN_RESPONSE, views.openEndView).AddComponent<UILabel>();
        Button(PelvenorConstants.POLL_SUBMIT_BUTTON, views.openEndView);

        views.imagePollView = Child("PollImageView", pelvenorUI);
        ImagePollManager images = views.imagePollView.AddComponent<ImagePollManager>();
        images.imageUrl = Button(PelvenorConstants.POLL_IMAGEPOLL_MAIN_TEXTURE, views.imagePollView);
        images.imageUrl.AddComponent<UILabel>();
        Button(PelvenorConstants.POLL_IMAGEPOLL_CONFIRM_BUTTON, views.imagePollView).transform.localScale = Vector3.zero;
        for (int i = 1; i <= PelvenorPoll.MaxAnswers; i++)
        {
            Button(PelvenorConstants.POLL_IMAGEPOLL_TEXTURE + i, views.imagePollView).AddComponent<UILabel>();
        }

        GameObject thanks = Child(ThankYouView, pelvenorUI);
        Child(ThankYouLabel, thanks).AddComponent<UILabel>();
        Child(RewardLabel, thanks).AddComponent<UILabel>();
        Button(PelvenorConstants.POLL_COLLECT_REWARD_BUTTON, thanks);
    }

    private static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    // A control PollSelectScript dispatches on by its name.
    private static GameObject Control(string name, GameObject parent)
    {
        GameObject control = Child(name, parent);
        control.AddComponent<PollSelectScript>();
        return control;
    }

    private static GameObject Button(string name, GameObject parent)
    {
        GameObject button = Control(name, parent);
        button.AddComponent<UIButton>();
        return button;
    }

    // Finds a part of the window by name, active or not.
    private static GameObject Part(string name)
    {
        return Find(pelvenorUI.transform, name);
    }

    private static GameObject Find(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child.gameObject;
            }
            GameObject found = Find(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
