/*
 * Describes a pattern over a sequence as a tagged union. Exact compares one element, Fn tests one
 * element with a predicate, Many is an ordered group of matchers, and Rest accepts whatever
 * remains. On dispatches on the tag, and groups are checked by MatchAll. MatchAll steps through
 * values and matchers together, calling On with open bounds so that nested groups may match a
 * prefix.
 */
namespace RtfSharp.Matching;

public readonly struct Match<T>
{
    public int ManyCount => _many is null ? 0 : _many.Length;
    public MatchType Tag => _tag;

    private readonly T _exact = default;
    private readonly Predicate<T> _fn = default;
    private readonly Match<T>[]? _many = null;

    private readonly MatchType _tag;

    internal Match(T exact, Predicate<T> fn, Match<T>[]? many, MatchType tag) => (_exact, _fn, _many, _tag) = (exact, fn, many, tag);

    /// <summary>
    /// Succeeds when the matchers consume the values in order. For example, "f12" against
    /// Exact('f'), Fn(IsDigit), Rest passes f and 1, and then Rest accepts "2". "f" alone fails
    /// because Fn still waits with no values left.
    /// </summary>
    static bool MatchAll(Span<T> values, Span<Match<T>> matches, bool openBounded)
    {
        if (matches.IsEmpty && !values.IsEmpty) return false;
        if (values.IsEmpty && !matches.IsEmpty && matches[0].Tag is not MatchType.Rest) return false;

        while (!values.IsEmpty)
        {
            // Values outnumber matchers here. A nested group accepts this as a prefix match, but
            // the top-level call does not.
            if (matches.IsEmpty) return openBounded;

            var cur = matches[0];
            if (!cur.On(values, true)) return false;

            switch (cur.Tag)
            {
                case MatchType.Exact or MatchType.Fn:
                    values = values[1..];
                    matches = matches[1..];
                    break;
                case MatchType.Many:
                    // A group advances by its matcher count, so Eq("fs") skips two characters.
                    values = values[cur.ManyCount..];
                    matches = matches[1..];
                    break;
                case MatchType.Rest: return true;
                default: throw new Exception("Invalid match type");
            }
        }

        return matches.IsEmpty || matches[0].Tag is MatchType.Rest;
    }

    public bool On(Span<T> values) => On(values, false);
    public bool On(Span<T> values, bool openBounded) => _tag switch
    {
        MatchType.Exact => values.Length > 0 && Equals(values[0], _exact),
        MatchType.Fn => values.Length > 0 && _fn(values[0]),
        MatchType.Many => MatchAll(values, _many, openBounded),
        MatchType.Rest => true,
        _ => throw new Exception("Invalid match type"),
    };
    public bool On(T value) => _tag switch
    {
        MatchType.Exact => Equals(value, _exact),
        MatchType.Fn => _fn(value),
        MatchType.Many => _many.All(x => x.On(value)),
        MatchType.Rest => true,
        _ => throw new Exception("Invalid match type"),
    };

    public static implicit operator Match<T>(Match.MatchRest rest) => new Match<T>(default, null, null, MatchType.Rest);
}

public static class Match
{
    public static Match<T> Exact<T>(T exact) => new(exact, null, null, MatchType.Exact);
    public static Match<T> Fn<T>(Predicate<T> fn) => new(default, fn, null, MatchType.Fn);
    public static Match<T> Many<T>(params Match<T>[] many) => new(default, null, many, MatchType.Many);
    public static MatchRest Rest() => new MatchRest();

    public readonly record struct MatchRest;
}
