// Stand-in for the NGUI UI kit: a text label.
public class UILabel : UIWidget
{
    public string text = "";
}
