/*
 * A brace-delimited group holding its lexed parts, nested groups included, in order.
 */
namespace RtfSharp.Lexer.Models;

public class Block : IRtfPart
{
    public IList<IRtfPart> Parts { get; set; } = new List<IRtfPart>();
}
