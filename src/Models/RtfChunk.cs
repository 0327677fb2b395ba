/*
 * Styled text runs. Line-start chunks also record indentation and alignment, and end-of-line
 * chunks mark breaks.
 */
namespace RtfSharp.Models;

public class RtfChunk : IRtfNode
{
    public RtfStyle Style { get; set; } = new();
    public string Text { get; set; } = "";
}

public class RtfBeginLineChunk : RtfChunk
{
    public int IndentationLevel { get; set; } = 0;
    public string TextAlignment { get; set; } = "left";
}

public class RtfEndOfLineChunk : RtfChunk
{
}
