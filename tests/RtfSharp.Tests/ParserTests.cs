/*
 * Checks how lexed RTF is parsed into line-start chunks, plain chunks, line ends and images, with
 * styles taken from font and colour tables, plus alignment, nesting level and picture sizes.
 */
using RtfSharp.Lexer;
using RtfSharp.Models;

namespace RtfSharp.Tests;

public class ParserTests
{
    static List<IRtfNode> Parse(string rtf) => RtfParser.Parse(RtfLexer.Lex(rtf));

    static RtfStyle StyleOf(List<IRtfNode> nodes, string text) => nodes.OfType<RtfChunk>().Single(chunk => chunk.Text == text).Style;

    [Fact]
    public void ParsesDocumentIntoLinesAndPicture()
    {
        // Hex picture data may span line breaks; the picture lies between the line ends produced
        // by \par and \line.
        var nodes = Parse("{\\rtf1 {Hello }{world\\par}{\\pict\\picwgoal1440\\pichgoal720\\pngblip\r\n89504e47\r\n0d0a1a0a}\\line Bye}");

        Assert.Collection(nodes,
            node => Assert.Equal("Hello ", Assert.IsType<RtfBeginLineChunk>(node).Text),
            node => Assert.Equal("world", Assert.IsType<RtfChunk>(node).Text),
            node => Assert.IsType<RtfEndOfLineChunk>(node),
            node => Assert.IsType<RtfImage>(node),
            node => Assert.IsType<RtfEndOfLineChunk>(node),
            node => Assert.Equal("Bye", Assert.IsType<RtfBeginLineChunk>(node).Text));

        // An empty paragraph between two \par still starts a line, and that line's text is a
        // newline.
        Assert.Equal(["A", "\n"], Parse(@"{A\par\par B}").OfType<RtfBeginLineChunk>().Select(line => line.Text));
    }

    [Fact]
    public void AppliesCharacterStyles()
    {
        var style = StyleOf(Parse(@"{\fs28\b\i\ul\strike Styled}"), "Styled");

        Assert.Equal(28, style.FontSize);
        Assert.True(style.Bold && style.Italic && style.Underline && style.Strikethrough);

        // A zero parameter turns each toggle off again.
        style = StyleOf(Parse(@"{\b\i\ul\strike Styled \b0\i0\ul0\strike0 Plain}"), "Plain");
        Assert.False(style.Bold || style.Italic || style.Underline || style.Strikethrough);
    }

    [Fact]
    public void SelectsFontFromTableAndResetsStyles()
    {
        // Per these assertions, selecting a font clears the bold and underline set before it.
        var style = StyleOf(Parse(@"{\fonttbl{\f0\fcharset0 Arial;}}{\b\ul\f0 Text}"), "Text");

        Assert.Equal("Arial", style.Font);
        Assert.False(style.Bold || style.Underline);
    }

    [Fact]
    public void FontTableWithFontFamilyWordParses()
    {
        // \fswiss in the table and \fs20 outside it must not be read as font numbers.
        var nodes = Parse(@"{\fonttbl{\f0\fswiss Arial;}}{\fs20 Text}");

        Assert.Equal(20, StyleOf(nodes, "Text").FontSize);

        nodes = Parse(@"{\fonttbl{\f0\fswiss\fcharset0 Arial;}{\f12\fcharset204 Courier;}}{\f0 A}{\f12 B}");
        Assert.Equal(["Arial", "Courier"], nodes.OfType<RtfChunk>().Select(chunk => chunk.Style.Font));
    }

    [Fact]
    public void SelectsColourFromTable()
    {
        // \cf1 selects the second table entry; the out-of-range \cf5 yields black, not the
        // surrounding red.
        var nodes = Parse(@"{\colortbl\red0\green0\blue0;\red200\green0\blue0;}\cf1\b Red{\cf0 Black}{\cf5 Kept}");
        Assert.Equal(new Color(200, 0, 0), StyleOf(nodes, "Red").FontColor);
        Assert.True(StyleOf(nodes, "Red").Bold);
        Assert.Equal(new Color(0, 0, 0), StyleOf(nodes, "Black").FontColor);
        Assert.Equal(new Color(0, 0, 0), StyleOf(nodes, "Kept").FontColor);

        // A leading empty entry is the automatic colour, read as the default value, and it shifts
        // red to index 1.
        nodes = Parse(@"{\colortbl;\red255\green0\blue0;}{\cf1 Red}{\cf0 Auto}");
        Assert.Equal(new Color(255, 0, 0), StyleOf(nodes, "Red").FontColor);
        Assert.Equal(default, StyleOf(nodes, "Auto").FontColor);

        // \cfpat0 leaves the font colour set by \cf1 unchanged.
        nodes = Parse(@"{\colortbl;\red255\green0\blue0;}{\cf1\cfpat0 Shaded}");
        Assert.Equal(new Color(255, 0, 0), StyleOf(nodes, "Shaded").FontColor);
    }

    [Fact]
    public void SetsAlignmentAndNestingLevel()
    {
        // \qj yields justify-left, and the \itap1 level carries into the next paragraph until
        // \itap0.
        var lines = Parse(@"{\qc\itap1 A\par}{\qj B\par}{\ql\itap0 C}").OfType<RtfBeginLineChunk>();

        Assert.Equal(["center 1", "justify-left 1", "left 0"], lines.Select(line => $"{line.TextAlignment} {line.IndentationLevel}"));
    }

    [Fact]
    public void ReadsPngPicture()
    {
        var image = Assert.IsType<RtfImage>(Assert.Single(Parse("{\\pict\\picwgoal2880\\pichgoal720\\pngblip\n89504e470d0a1a0a}")));

        // Eight hex byte pairs become twelve base64 characters, ending in one padding sign.
        Assert.Equal("iVBORw0KGgo=", image.Base64);
        Assert.Equal((2880, 720), (image.WidthTwips, image.HeightTwips));
        // Pixels are twips divided by 15: 2880 gives 192 and 720 gives 48.
        Assert.Equal((192d, 48d), image.GetSize());

        image = Assert.IsType<RtfImage>(Assert.Single(Parse("{\\pict\\picscalex100\\picw32\\pich16\\picwgoal480\\pichgoal240\\pngblip\n89504e47}")));
        // The goal sizes are reported even when \picw, \pich and a scale are also given.
        Assert.Equal((480, 240), (image.WidthTwips, image.HeightTwips));
    }
}
