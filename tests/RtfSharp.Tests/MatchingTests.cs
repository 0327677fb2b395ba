/*
 * Checks When, which matches a sequence against patterns built by Match and MatchStr.
 */
using RtfSharp.Matching;

namespace RtfSharp.Tests;

public class MatchingTests
{
    [Fact]
    public void WhenMatchesExactFnManyAndRest()
    {
        Assert.True("f2".When(Match.Exact('f'), Match.Fn<char>(char.IsDigit)));
        // A single Fn pattern takes one element, so a second digit without Rest fails the match.
        Assert.False("f12".When(Match.Exact('f'), Match.Fn<char>(char.IsDigit)));
        Assert.True("fs24".When(MatchStr.Eq("fs"), Match.Fn<char>(char.IsDigit), Match.Rest()));
        Assert.False("fswiss".When(MatchStr.Eq("fs"), Match.Fn<char>(char.IsDigit), Match.Rest()));
        Assert.True("abc".When(MatchStr.Eq("abc")));
        Assert.True(new List<int> { 1, 2, 3 }.When(Match.Exact(1), Match.Rest()));
        Assert.False(new List<int> { 2, 1 }.When(Match.Exact(1), Match.Rest()));

        // Input shorter than the patterns fails.
        Assert.False("f".When(Match.Exact('f'), Match.Fn<char>(char.IsDigit)));
        Assert.False("ab".When(MatchStr.Eq("abc")));
    }
}
