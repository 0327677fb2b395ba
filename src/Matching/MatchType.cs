/*
 * Names four kinds of pattern element: Exact, Fn, Many and Rest.
 */
namespace RtfSharp.Matching;

public enum MatchType
{
    Exact,
    Fn,
    Many,
    Rest,
}
