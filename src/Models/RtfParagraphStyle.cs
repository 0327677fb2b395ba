/*
 * Paragraph-level formatting that holds just an indentation level.
 */
namespace RtfSharp.Models;

public struct RtfParagraphStyle
{
    public int IndentationLevel { get; set; }
}
