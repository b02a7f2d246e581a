namespace SharedDotNet
{
    /// <summary>
    /// Language code forms used for the launcher's local page folders.
    /// </summary>
    public static class LanguageCodes
    {
        /// <summary>
        /// Turns an IETF tag into the HAL form: the language in lower case followed by the
        /// region in upper case, with no separator ("en-US" gives "enUS", "zh-Hant-TW" gives
        /// "zhTW"). A tag without a two-letter region gives the language alone.
        /// </summary>
        public static string ToHALCode(string ietfTag)
        {
            string[] parts = (ietfTag ?? string.Empty).Split('-', '_');
            string halCode = parts[0].ToLowerInvariant();
            string region = parts[parts.Length - 1];
            if (parts.Length > 1 && 2 == region.Length)
            {
                halCode += region.ToUpperInvariant();
            }
            return halCode;
        }
    }
}
