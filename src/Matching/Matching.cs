/*
 * Tests a whole string or list against matchers in order; leftover elements fail unless a final
 * Rest takes them.
 */
namespace RtfSharp.Matching;

public static class MatchingExt
{
    public static bool When(this string str, params Match<char>[] matches) => str.ToArray().When(matches);
    public static bool When<T>(this IList<T> list, params Match<T>[] matches)
    {
        return Match.Many(matches).On(list.ToArray());
    }
}
