using UnityEngine;



//Class for manipulating the background and borders of the poll
public class PollWindowUIManager : MonoBehaviour
{

    /// <summary>
    /// Stays hidden until isBorderURL(true), which is meant for when the border image URL has been
    /// retrieved.
    /// </summary>
    public GameObject textureBorder;//border assigned by the Pelvenor UI

    public GameObject uiSpriteBG;//background assigned by the Pelvenor UI

    public GameObject uiSpriteBorder;//border assigned by the Pelvenor UI

    public GameObject backgroundPanel; //background for the image type polls

    //this for manipulating the border in image poll

    //when the url is retrieved, the border object will be changed

    public void isBorderURL(bool url)
    {

        // The two borders are mutually exclusive. true shows the downloaded texture border, false
        // the built-in sprite border, so exactly one is active after each call.
        if (url)
        {

            uiSpriteBorder.SetActive(false);

            textureBorder.SetActive(true);

        }

        else
        {

            uiSpriteBorder.SetActive(true);

            textureBorder.SetActive(false);

        }

    }

    //getters and setters for the different backgrounds and borders

    public GameObject UISpriteBorder
    {

        get{ return this.uiSpriteBorder; }

        set{ this.uiSpriteBorder = value; }

    }

    public GameObject UISpriteBG
    {

        get{ return this.uiSpriteBG; }

        set{ uiSpriteBG = value; }

    }

    public GameObject TextureBorder
    {

        get{ return this.textureBorder; }

        set{ textureBorder = value; }

    }

    public GameObject BackgroundPanel
    {

        get{ return this.backgroundPanel; }

        set{ backgroundPanel = value; }

    }

}
