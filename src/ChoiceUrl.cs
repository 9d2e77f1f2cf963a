/*
 * Turns a dictionary of per-choice link tables into ChoiceUrlsBO objects, one for each requested
 * choice, each holding the ios, android, amazon and web strings read from its sub-dictionary.
 */
using System.Collections;
using System.Collections.Generic;

public class ChoiceUrl
{
    private List<ChoiceUrlsBO> choicesBo = new List<ChoiceUrlsBO>();

    public ChoiceUrl(IDictionary res, List<object> pChoices)
    {

        // Output order follows pChoices, and a key listed twice yields two separate entries.
        for (int i = 0; i < pChoices.Count;i++  )
        {
            object c = pChoices[i];

            // The element's ToString() text is the key into res, so a null element throws here.
            string cValues = c.ToString();
            IDictionary choiceres = (IDictionary) res[cValues];
            ChoiceUrlsBO choiceUrlsBo = new ChoiceUrlsBO(choiceres);
            ChoicesUrls.Add(choiceUrlsBo);
        }
    }

    public List<ChoiceUrlsBO> ChoicesUrls
    {
        get { return choicesBo; }
        set { choicesBo = value; }
    }
}

public class ChoiceUrlsBO
{
    private string ios;
    private string android;
    private string amazon;
    private string web;

    /// <summary>
    /// Each of the four platform keys is read from res through PJUtility.getString.
    /// </summary>
    public ChoiceUrlsBO(IDictionary res)
    {
        this.ios = PJUtility.getString(res["ios"]);
        this.android = PJUtility.getString(res["android"]);
        this.amazon = PJUtility.getString(res["amazon"]);
        this.web = PJUtility.getString(res["web"]);
    }

    public virtual string Ios
    {
        get { return ios; }
        set { ios = value; }
    }

    public virtual string Android
    {
        get { return android; }
        set { android = value; }
    }

    public virtual string Amazon
    {
        get { return amazon; }
        set { amazon = value; }
    }

    public virtual string Web
    {
        get
        {
            return web;
        }
        set
        {
            web = value;
        }
    }
}
