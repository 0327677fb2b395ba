/*
 * Checks lexer output rendered as a compact string: groups in braces, chained controls as one
 * backslash run, and text in quotes.
 */
using RtfSharp.Lexer;
using RtfSharp.Lexer.Models;

namespace RtfSharp.Tests;

public class LexerTests
{
    static string Dump(IEnumerable<IRtfPart> parts) => string.Join(" ", parts.Select(part => part switch
    {
        Block block => $"{{{Dump(block.Parts)}}}",
        Token { Type: TokenType.Control } control => Chain(control),
        Token text => $"'{text.Text}'",
        _ => "?",
    }));

    static string Chain(Token? control) => control is null ? "" : $"\\{control.Text}{Chain(control.Next)}";

    [Fact]
    public void LexesGroupsControlWordsChainsAndText()
    {
        Assert.Equal(@"{\f0\fcharset0 'Times New Roman;'}", Dump(RtfLexer.Lex(@"{\f0\fcharset0 Times New Roman;}")));
        Assert.Equal(@"\red200\green0\blue0 \red0\green0\blue255", Dump(RtfLexer.Lex(@"\red200\green0\blue0;\red0\green0\blue255;")));
        // A backslash before CRLF is a line break, and \pard\li-360 form a chain because no
        // delimiter separates them.
        Assert.Equal(@"\b 'bold' '&#xA' \pard\li-360 '&#xA' '&#xA' 'x'", Dump(RtfLexer.Lex("\\b bold\\par\\pard\\li-360\\line \\\r\nx")));
        // Hex escapes decode, escaped braces stay literal, and the CRLF inside the text
        // disappears.
        Assert.Equal(@"'café {x}y' {\*\shppict {\pict}}", Dump(RtfLexer.Lex("caf\\'e9 \\{x\\}\r\ny{\\*\\shppict{\\pict}}")));
        Assert.Equal("'“x” –'", Dump(RtfLexer.Lex(@"\'93x\'94 \'96")));
    }
}
