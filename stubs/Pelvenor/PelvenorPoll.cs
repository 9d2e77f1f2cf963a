// Stand-in for the poll SDK and its server: a poll as the server would send it (handed over by the caller), and a recorded response.
using System;
using System.Collections;
using System.Collections.Generic;

public enum PelvenorPollType
{
    MultipleChoice,
    OpenEnded,
    Image
}

public class PelvenorPoll
{
    public const int MaxAnswers = 4;

    public string question;
    public PelvenorPollType type;
    // Multiple choice: the answers. Image: each picture's answer text, in the order of links.
    public List<string> answers = new List<string>();
    // Image only: answer text -> { "ios", "android", "amazon", "web" } -> link, as ChoiceUrl reads it.
    public IDictionary links;
    public string borderUrl;
    public string reward;

    public static PelvenorPoll MultipleChoice(string question, params string[] answers)
    {
        if (answers.Length < 1 || answers.Length > MaxAnswers)
        {
            throw new ArgumentException("a multiple choice poll has 1 to 4 answers");
        }
        PelvenorPoll poll = new PelvenorPoll();
        poll.question = question;
        poll.type = PelvenorPollType.MultipleChoice;
        poll.answers.AddRange(answers);
        return poll;
    }

    public static PelvenorPoll OpenEnded(string question)
    {
        PelvenorPoll poll = new PelvenorPoll();
        poll.question = question;
        poll.type = PelvenorPollType.OpenEnded;
        return poll;
    }

    public static PelvenorPoll Image(string question, IDictionary links)
    {
        if (links == null || links.Count < 1 || links.Count > MaxAnswers)
        {
            throw new ArgumentException("an image poll has 1 to 4 pictures");
        }
        PelvenorPoll poll = new PelvenorPoll();
        poll.question = question;
        poll.type = PelvenorPollType.Image;
        poll.links = links;
        foreach (DictionaryEntry entry in links)
        {
            if (!(entry.Value is IDictionary))
            {
                throw new ArgumentException("the links of \"" + entry.Key + "\" are not a dictionary");
            }
            poll.answers.Add(entry.Key.ToString());
        }
        return poll;
    }
}

public class PelvenorResponse
{
    public readonly PelvenorPoll poll;
    // null when the poll was skipped.
    public readonly string answer;

    public PelvenorResponse(PelvenorPoll poll, string answer)
    {
        this.poll = poll;
        this.answer = answer;
    }

    public bool skipped
    {
        get { return answer == null; }
    }

    public override string ToString()
    {
        if (skipped)
        {
            return "\"" + poll.question + "\": skipped";
        }
        return "\"" + poll.question + "\": \"" + answer + "\"";
    }
}
