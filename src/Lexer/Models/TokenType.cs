/*
 * Separates backslash control tokens from decoded text, including the line-break marker.
 */
namespace RtfSharp.Lexer.Models;

public enum TokenType
{
    Control,
    Text,
}
