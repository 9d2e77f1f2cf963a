namespace OBNONO.Utility
{
    /// <summary>
    /// Writes numbers in letters, as spreadsheet columns are named: 1 is "A", 26 is "Z", 27 is "AA".
    /// </summary>
    public static class BaseConverter
    {
        public static string ToBase26(int value)
        {
            string result = "";
            while (value > 0)
            {
                value--;
                result = (char)('A' + value % 26) + result;
                value /= 26;
            }
            return result;
        }
    }
}
