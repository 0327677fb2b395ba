/*
 * Character formatting for a chunk. Being a struct, it is copied on assignment, so each chunk
 * keeps the values that were in effect when it was made.
 */
namespace RtfSharp.Models;

public struct RtfStyle
{
    public string? Font { get; set; }
    public int FontSize { get; set; }
    public Color FontColor { get; set; }

    public bool Bold { get; set; } 
    public bool Italic { get; set; }
    public bool Underline { get; set; }
    public bool Strikethrough { get; set; }

    public bool Subscript { get; set; }
    public bool Superscript { get; set; }

    public bool AllCaps { get; set; }
    public bool AllSmallCaps { get; set; }
    public bool Hidden { get; set; }
}
