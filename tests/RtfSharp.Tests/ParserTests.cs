using RtfSharp.Lexer;
using RtfSharp.Models;

namespace RtfSharp.Tests;

public class ParserTests
{
    static List<IRtfNode> Parse(string rtf) => RtfParser.Parse(RtfLexer.Lex(rtf));

    [Fact]
    public void ParsesDocumentIntoLinesAndPicture()
    {
        var nodes = Parse("{\\rtf1 {Hello }{world\\par}{\\pict\\picwgoal1440\\pichgoal720\\pngblip\r\n89504e47\r\n0d0a1a0a}\\line Bye}");

        Assert.Collection(nodes,
            node => Assert.Equal("Hello ", Assert.IsType<RtfBeginLineChunk>(node).Text),
            node => Assert.Equal("world", Assert.IsType<RtfChunk>(node).Text),
            node => Assert.IsType<RtfEndOfLineChunk>(node),
            node => Assert.Equal("iVBORw0KGgo=", Assert.IsType<RtfImage>(node).Base64),
            node => Assert.IsType<RtfEndOfLineChunk>(node),
            node => Assert.Equal("Bye", Assert.IsType<RtfBeginLineChunk>(node).Text));
    }
}
