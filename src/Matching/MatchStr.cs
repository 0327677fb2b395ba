/*
 * Builds a group that matches a string's characters in order, using one Exact matcher per
 * character.
 */
namespace RtfSharp.Matching;

public static class MatchStr
{
    public static Match<char> Eq(string str)
    {
        int len = str.Length;
        var arr = new Match<char>[len];

        for (int i = 0; i < len; i++)
        {
            arr[i] = Match.Exact(str[i]);
        }

        return Match.Many(arr);
    }
}
