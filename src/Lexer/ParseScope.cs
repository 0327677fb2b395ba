/*
 * Holds one parse attempt's outcome: the part produced, a success flag and the remaining text. Or
 * lets alternative parsers be tried in turn until one succeeds.
 */
using RtfSharp.Lexer.Models;

namespace RtfSharp.Lexer;

public readonly ref struct ParseScope
{
    public readonly IRtfPart Parsed;
    public readonly bool IsOk;
    public readonly ReadOnlySpan<char> Text;


    public ParseScope(IRtfPart parsed, bool isOk, ReadOnlySpan<char> text)
    {
        Parsed = parsed;
        IsOk = isOk;
        Text = text;
    }

    public ParseScope Or(ReadOnlySpan<char> text, TryOr orFunc) => IsOk ? this : orFunc(text);

    public static ParseScope Ok(IRtfPart parsed, ReadOnlySpan<char> text) => new(parsed, true, text);
    public static ParseScope Err() => new(null, false, default);
}
