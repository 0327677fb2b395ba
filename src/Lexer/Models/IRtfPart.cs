/*
 * Marker shared by everything the lexer emits: groups and tokens.
 */
namespace RtfSharp.Lexer.Models;

public interface IRtfPart
{
}
