/*
 * Turns an RTF string into a tree of groups and tokens by descending over a shrinking character
 * span. LexParts gathers parts until the input ends or a closing brace appears, trying a group, a
 * line break, a control and then a text run; TryBlock recurses into LexParts for nested braces.
 * Controls written back to back are chained through Token.Next.
 */
using System.Text;
using RtfSharp.Lexer.Models;

namespace RtfSharp.Lexer;

public static class RtfLexer
{
    static readonly Encoding Ansi = CodePagesEncodingProvider.Instance.GetEncoding(1252)!;

    public static List<IRtfPart> Lex(string rtf)
    {
        var text = rtf.AsSpan();
        return LexParts(ref text);
    }

    static List<IRtfPart> LexParts(ref ReadOnlySpan<char> text)
    {
        var parts = new List<IRtfPart>();
        // Leaves the closing brace in place for TryBlock to skip.
        while (!text.IsEmpty && text[0] != '}')
        {
            // Line breaks are tried before controls so that \par and \line become the &#xA text
            // marker.
            var scope = TryBlock(text).Or(text, TryLineBreak).Or(text, TryControl).Or(text, TryText);
            if (scope.Parsed is not null) parts.Add(scope.Parsed);
            text = scope.Text;
        }
        return parts;
    }

    static ParseScope TryBlock(ReadOnlySpan<char> text)
    {
        if (!text.StartsWith('{')) return ParseScope.Err();

        text = text[1..];
        var parts = LexParts(ref text);
        // An unclosed group at the end of input is accepted.
        return ParseScope.Ok(new Block { Parts = parts }, text.IsEmpty ? text : text[1..]);
    }

    static ParseScope TryLineBreak(ReadOnlySpan<char> text)
    {
        var lineBreak = new Token { Type = TokenType.Text, Text = "&#xA" };
        var newLine = text.StartsWith('\\') ? NewLineLength(text[1..]) : 0;
        if (newLine > 0) return ParseScope.Ok(lineBreak, text[(1 + newLine)..]);

        var word = TryWord(text);
        return word.Parsed is Token { Text: "par" or "line" } ? ParseScope.Ok(lineBreak, word.Text) : ParseScope.Err();
    }

    static ParseScope TryControl(ReadOnlySpan<char> text)
    {
        var scope = TryWord(text).Or(text, TrySymbol);
        // The consumed length exceeds the name plus its backslash only when a delimiter was eaten:
        // \red200 consumes 7 for a 6-character name and the chain goes on, while \blue0; consumes
        // 7 for 5 and the chain stops.
        if (!scope.IsOk || scope.Parsed is not Token control || text.Length - scope.Text.Length > control.Text.Length + 1) return scope;

        // A following line break is a text token, so it is left for LexParts.
        var next = TryLineBreak(scope.Text).Or(scope.Text, TryControl);
        if (next.Parsed is not Token { Type: TokenType.Control } word) return scope;

        control.Next = word;
        return ParseScope.Ok(control, next.Text);
    }

    static ParseScope TryWord(ReadOnlySpan<char> text)
    {
        if (!text.StartsWith('\\')) return ParseScope.Err();

        var end = 1;
        while (end < text.Length && char.IsAsciiLetter(text[end])) end++;
        if (end == 1) return ParseScope.Err();
        // Keeps a sign and its digits in the token text, as in \li-360.
        if (end < text.Length && text[end] == '-') end++;
        while (end < text.Length && char.IsAsciiDigit(text[end])) end++;

        var rest = text[end..];
        // One space or semicolon, or else a newline, is swallowed as the delimiter.
        var delimiter = rest.StartsWith(' ') || rest.StartsWith(';') ? 1 : NewLineLength(rest);
        return ParseScope.Ok(new Token { Type = TokenType.Control, Text = text[1..end].ToString() }, rest[delimiter..]);
    }

    /// <summary>
    /// Backslash, braces and apostrophe are escapes left to TryText.
    /// </summary>
    static ParseScope TrySymbol(ReadOnlySpan<char> text) => text.Length > 1 && text[0] == '\\' && !"\\{}'".Contains(text[1])
        ? ParseScope.Ok(new Token { Type = TokenType.Control, Text = text[1].ToString() }, text[2..])
        : ParseScope.Err();

    static ParseScope TryText(ReadOnlySpan<char> text)
    {
        var result = new StringBuilder();
        var rest = text;
        while (!rest.IsEmpty && rest[0] is not '{' and not '}')
        {
            if (rest.StartsWith("\\'") && rest.Length >= 4)
            {
                // Decodes one Windows-1252 byte: \'e9 becomes é.
                result.Append(Ansi.GetString(Convert.FromHexString(rest[2..4])));
                rest = rest[4..];
            }
            else if (rest.Length > 1 && rest[0] == '\\' && "\\{}".Contains(rest[1]))
            {
                result.Append(rest[1]);
                rest = rest[2..];
            }
            else if (rest[0] == '\\') break;
            else
            {
                // Raw CR and LF characters are dropped.
                if (rest[0] is not '\r' and not '\n') result.Append(rest[0]);
                rest = rest[1..];
            }
        }

        if (rest.Length == text.Length) return ParseScope.Err();
        // Null when only newlines were consumed; LexParts skips it.
        return ParseScope.Ok(result.Length > 0 ? new Token { Type = TokenType.Text, Text = result.ToString() } : null!, rest);
    }

    static int NewLineLength(ReadOnlySpan<char> text) => text.StartsWith("\r\n") ? 2 : text.StartsWith('\n') ? 1 : 0;
}
