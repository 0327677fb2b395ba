/*
 * Marker shared by the parser's output nodes: text chunks, line ends and images.
 */
namespace RtfSharp.Models;

public interface IRtfNode
{
}
