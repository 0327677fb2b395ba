/*
 * Reads the RTF file named by the first argument, lexes and parses it, and prints one line per
 * resulting node: line starts with alignment and nesting level, line ends, styled text, and images
 * with twip and pixel sizes.
 */
using RtfSharp;
using RtfSharp.Lexer;
using RtfSharp.Models;

var nodes = RtfParser.Parse(RtfLexer.Lex(File.ReadAllText(args[0])));

foreach (var node in nodes)
{
    Console.WriteLine(node switch
    {
        RtfBeginLineChunk begin => $"begin of line ({begin.TextAlignment}, level {begin.IndentationLevel}): {Describe(begin)}",
        RtfEndOfLineChunk => "end of line",
        RtfChunk chunk => $"text: {Describe(chunk)}",
        RtfImage image => $"image: {image.WidthTwips} x {image.HeightTwips} twips, {image.GetSize().Width} x {image.GetSize().Height} pixels, {image.Base64}",
        _ => node.ToString(),
    });
}

static string Describe(RtfChunk chunk)
{
    var style = chunk.Style;
    var color = style.FontColor;
    return $"\"{chunk.Text}\" font {style.Font}, size {style.FontSize}, colour ({color.R}, {color.G}, {color.B}, {color.A}), "
        + $"bold {style.Bold}, italic {style.Italic}, underline {style.Underline}, strike {style.Strikethrough}";
}
