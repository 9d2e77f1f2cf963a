/*
 * Holds one inspector-assigned GameObject and exposes it through ImageUrl.
 */
using UnityEngine;

public class ImagePollManager : MonoBehaviour {

    public GameObject imageUrl;

    public GameObject ImageUrl
    {
        get { return imageUrl; }
        set { imageUrl = value; }
    }
}
