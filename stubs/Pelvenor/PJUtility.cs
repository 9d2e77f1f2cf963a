// Stand-in for the poll SDK and its server: the helper ChoiceUrl reads link values with.
public static class PJUtility
{
    public static string getString(object value)
    {
        if (value == null)
        {
            return null;
        }
        return value.ToString();
    }
}
