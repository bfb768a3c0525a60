/*
 * Reads user-facing strings from UserObjects.TextArray at the TextId's integer position. Set
 * instead appends value to the entry at id and returns the combined string.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace WordReport
{
    class ConstText
    {
        public static string get(TextId id)
        {
           return UserObjects.TextArray[(int)id];
        }
        public static string Set(int id, string value)
        {
            return UserObjects.TextArray[id] = UserObjects.TextArray[id] + value;
        }
    }
}
