/*
 * Control or text token; Next links control words written without delimiters.
 */
namespace RtfSharp.Lexer.Models;

public class Token : IRtfPart
{
    public TokenType Type { get; set; }
    public string Text { get; set; } = "";
    public Token? Next { get; set; }
}
