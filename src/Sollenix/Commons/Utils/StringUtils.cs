namespace Sollenix.Commons.Utils
{
    public static class StringUtils
    {
        /// <summary>
        /// Joins <paramref name="values"/> with <paramref name="separator"/>; a null array gives an empty string.
        /// </summary>
        public static string Join(string separator, string[] values)
        {
            return values == null ? string.Empty : string.Join(separator, values);
        }
    }
}
