using UnityEngine;



//Class for manipulating the different kinds of poll types

public class PollViewManger : MonoBehaviour
{

    /// <summary>
    /// One view per question type. They are assigned in the Inspector or through the properties
    /// below.
    /// </summary>
    public GameObject multiChoiceView, openEndView, imagePollView;

    //getters and setters for the different kinds of views

    public GameObject MultiChoiceView
    {

        get{ return this.multiChoiceView; }

        set{ multiChoiceView = value; }

    }

    public GameObject OpenEndView
    {

        get{ return this.openEndView; }

        set{ openEndView = value; }

    }

    public GameObject ImagePollView
    {

        get{ return this.imagePollView; }

        set{ imagePollView = value; }

    }

}
