// Stand-in for the NGUI UI kit: a sprite drawn from an atlas, with a fill amount.
public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
    public UIAtlas atlas;
}
