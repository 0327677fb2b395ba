/*
 * A paragraph: its style plus the chunks of text it holds.
 */
namespace RtfSharp.Models;

public class RtfParagraph
{
    public RtfParagraphStyle Style { get; set; }
    public List<RtfChunk> Chunks { get; set; } = new(capacity: 32);
}
