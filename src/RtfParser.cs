/*
 * Turns a lexed RTF token tree into a flat list of styled text chunks and images. Parse walks the
 * parts through Iter, which flattens nested blocks, and hands each part to HandlePart. Control
 * words go to HandleControlToken, and text becomes chunks. Style, indentation, alignment and the
 * font and color tables are shared by all calls, so a control word affects every later piece of
 * text. Some control words pull extra parts from the same Iter (font names, color entries, picture
 * data), and the main loop then never sees those parts.
 */
using RtfSharp.Lexer.Models;
using RtfSharp.Matching;
using RtfSharp.Models;

namespace RtfSharp;

public static class RtfParser
{
    public static List<IRtfNode> Parse(IList<IRtfPart> parts)
    {
        var result = new List<IRtfNode>();
        var iter = new Iter(parts);

        var fontTable = new Dictionary<int, string>(capacity: 32);
        var colorTable = new List<Color>(capacity: 32);

        // One style, indentation and alignment serve every part, and entering or leaving a block
        // does not restore them.
        var currentStyle = new RtfStyle();
        var indentationLevel = 0;
        var currentTextAlignment = "left";

        while (iter.Consume())
        {
            HandlePart(iter.Current, ref currentStyle, ref indentationLevel, ref currentTextAlignment, iter, result, fontTable, colorTable);
        }

        return result;
    }

    static void HandlePart(
        IRtfPart part,
        ref RtfStyle currentStyle,
        ref int indentationLevel,
        ref string currentTextAlignment,
        Iter iter,
        List<IRtfNode> results,
        Dictionary<int, string> fontTable,
        List<Color> colorTable)
    {
        // A control token heads a chain of words linked through Next, and every word in the chain
        // is handled in order.
        if (part is Token { Type: TokenType.Control } control)
        {
            for (Token? word = control; word is not null; word = word.Next)
                HandleControlToken(word, ref currentStyle, ref indentationLevel, ref currentTextAlignment, fontTable, colorTable, iter, results);
        }
        else if (part is Token { Type: TokenType.Text } textToken)
        {
            var text = textToken.Text;

            RtfChunk chunk;
            // Text that follows an existing node which is not an end-of-line chunk continues the
            // line. This includes text after an image. Exactly "&#xA" becomes an end-of-line chunk
            // holding "\n"; anything else becomes a plain chunk with its text unchanged.
            if (results is { Count: > 0 } && results[^1] is not RtfEndOfLineChunk)
            {
                if (text == "&#xA")
                {
                    chunk = new RtfEndOfLineChunk
                    {
                        Text = text.Replace("&#xA", "\n"),
                        Style = currentStyle,
                    };
                }
                else
                {
                    chunk = new RtfChunk
                    {
                        Style = currentStyle,
                        Text = text,
                    };
                }
            }
            else
            {
                // The first text overall, or text right after an end-of-line chunk, starts a new
                // line and captures the current indentation and alignment. Here every "&#xA" in
                // the text becomes "\n".
                chunk = new RtfBeginLineChunk
                {
                    IndentationLevel = indentationLevel,
                    TextAlignment = currentTextAlignment,
                    Style = currentStyle,
                    Text = text.Replace("&#xA", "\n"),
                };
            }
            results.Add(chunk);
        }
        else if (part is Block block)
        {
            foreach (var p in block.Parts)
            {
                HandlePart(p, ref currentStyle, ref indentationLevel, ref currentTextAlignment, iter, results, fontTable, colorTable);
            }
        }
    }

    /// <summary>
    /// Applies one control word to the shared state, or builds the table or image that the word
    /// introduces. Words matching no branch change nothing.
    /// </summary>
    static void HandleControlToken(
        Token control,
        ref RtfStyle currentStyle,
        ref int indentationLevel,
        ref string currentTextAlignment,
        Dictionary<int, string> fontTable,
        List<Color> colorTable,
        Iter iter,
        List<IRtfNode> results)
    {
        // Matches f followed by a digit, such as "f2", but not "fs24" or "fcharset0". The number
        // after f is the font id.
        if (control.Text.When(Match.Exact('f'), Match.Fn<char>(n => char.IsDigit(n)), Match.Rest()))
        {
            var fontid = int.Parse(control.Text[1..], System.Globalization.CultureInfo.InvariantCulture);
            // If a later word in the same chain starts with fcharset, this is a font table entry.
            // Its name is the next part from the iterator, so "Arial;" is stored as "Arial".
            // Without fcharset, the word selects a font.
            var charset = control.Next;
            while (charset is not null && !charset.Text.StartsWith("fcharset")) charset = charset.Next;
            if (charset is not null)
            {
                iter.Consume();
                if (iter.Current is not Token nameToken) return;

                fontTable[fontid] = nameToken.Text.TrimEnd(';');
            }
            else
            {
                // When the id is unknown the previous font stays. The flags below are cleared,
                // while size, color and superscript are kept.
                if (fontTable.TryGetValue(fontid, out var font))
                {
                    currentStyle.Font = font;
                }
                currentStyle.Bold = false;
                currentStyle.Italic = false;
                currentStyle.AllCaps = false;
                currentStyle.AllSmallCaps = false;
                currentStyle.Subscript = false;
                currentStyle.Underline = false;
                currentStyle.Strikethrough = false;
                currentStyle.Hidden = false;
            }
        }
        else if (control.Text == "colortbl")
        {
            // When colortbl ends its chain, a default(Color) entry with all four channels zero is
            // added first, so the listed colors start at index 1.
            IRtfPart? first = control.Next;
            if (first is null) colorTable.Add(default);
            while (true)
            {
                var red = first ?? (iter.Consume() ? iter.Current : null);
                first = null;
                // A part without "red" ends the table and is processed normally, so it is not
                // skipped. Running out of parts simply returns.
                if (red is not Token rT || !rT.Text.Contains("red"))
                {
                    if (red is not null) HandlePart(red, ref currentStyle, ref indentationLevel, ref currentTextAlignment, iter, results, fontTable, colorTable);
                    return;
                }

                // Green and blue are the next two words of the red token's chain. If either is
                // missing, the loop stops without adding an entry.
                var green = rT.Next;
                if (green is null) return;
                var blue = green.Next;
                if (blue is null) return;

                // The numbers follow the channel names, so "red255" gives 255. Each entry added
                // here is opaque.
                var R = byte.Parse(rT.Text.Replace("red", ""), System.Globalization.CultureInfo.InvariantCulture);
                var G = byte.Parse(green.Text.Replace("green", ""), System.Globalization.CultureInfo.InvariantCulture);
                var B = byte.Parse(blue.Text.Replace("blue", ""), System.Globalization.CultureInfo.InvariantCulture);

                colorTable.Add(new Color(R, G, B));
            }
        }

        if (control.Text.When(MatchStr.Eq("fs"), Match.Fn<char>(n => char.IsDigit(n)), Match.Rest()))
        {
            currentStyle.FontSize = int.Parse(control.Text.Replace("fs", ""));
        }
        else if (control.Text.When(MatchStr.Eq("cf"), Match.Fn<char>(n => char.IsDigit(n)), Match.Rest()))
        {
            var amt = int.Parse(control.Text.Replace("cf", ""));
            // An index outside the color table leaves the color unchanged; "cf3" with three
            // entries is ignored.
            if (amt >= 0 && amt < colorTable.Count)
            {
                currentStyle.FontColor = colorTable[amt];
            }
        }
        else if (control.Text.StartsWith("itap"))
        {
            indentationLevel = int.Parse(control.Text.Replace("itap", ""));
        }
        else if (control.Text is "b" or "b0")
        {
            // The bare word sets the flag and the 0 form clears it; the same holds for the three
            // pairs below.
            currentStyle.Bold = control.Text == "b";
        }
        else if (control.Text is "i" or "i0")
        {
            currentStyle.Italic = control.Text == "i";
        }
        else if (control.Text is "ul" or "ul0")
        {
            currentStyle.Underline = control.Text == "ul";
        }
        else if (control.Text is "strike" or "strike0")
        {
            currentStyle.Strikethrough = control.Text == "strike";
        }

        else if (control.Text == "ql")
        {
            currentTextAlignment = "left";
        }
        else if (control.Text == "qr")
        {
            currentTextAlignment = "right";
        }
        else if (control.Text == "qc")
        {
            currentTextAlignment = "center";
        }
        else if (control.Text == "qj")
        {
            currentTextAlignment = "justify-left";
        }

        else if (control.Text == "pict")
        {
            // picwgoal and pichgoal are searched for along the chain, with pichgoal only after
            // picwgoal. If either is missing, no image is produced.
            var picwgoal = control.Next;
            while (picwgoal is not null && !picwgoal.Text.StartsWith("picwgoal")) picwgoal = picwgoal.Next;
            if (picwgoal is null) return;

            var pichgoal = picwgoal.Next;
            while (pichgoal is not null && !pichgoal.Text.StartsWith("pichgoal")) pichgoal = pichgoal.Next;
            if (pichgoal is null) return;

            var width = int.Parse(picwgoal.Text.Replace("picwgoal", ""), System.Globalization.CultureInfo.InvariantCulture);
            var height = int.Parse(pichgoal.Text.Replace("pichgoal", ""), System.Globalization.CultureInfo.InvariantCulture);

            var next = pichgoal.Next;
            var actualText = "";
            // The hex data comes from the word after pichgoal when it holds "pngblip" followed by
            // a newline, ignoring carriage returns. Otherwise the next part from the iterator
            // holds the data.
            if (next is not null && next.Text.Replace("\r", "").Contains("pngblip\n"))
            {
                actualText = next.Text.Replace("\r", "").Replace("pngblip\n", "");
            }
            else
            {
                iter.Consume();
                next = iter.Current as Token;
                if (next is null) return;
                actualText = next.Text;
            }

            // The hex becomes bytes and then Base64, so "4142" gives the bytes 0x41 0x42 and then
            // "QUI=".
            var value = Convert.FromHexString(actualText);
            var base64 = Convert.ToBase64String(value);

            results.Add(new RtfImage()
            {
                Base64 = base64,
                Format = "detect",
                WidthTwips = width,
                HeightTwips = height,
            });
        }
    }

    /// <summary>
    /// Walks the parts depth first, descending into each Block through a child Iter, so callers
    /// only see parts that are not blocks. Consume must return true before Current is read, since
    /// the index starts at -1.
    /// </summary>
    public class Iter(IList<IRtfPart> parts)
    {
        readonly IList<IRtfPart> parts = parts;

        int index = -1;

        Iter? subIter;

        public IRtfPart Current => subIter?.Current ?? parts[index];

        public bool Consume()
        {
            // A live child iterator is drained first, and once it ends this level moves on to its
            // next part.
            if (subIter is not null && subIter.Consume()) return true;
            subIter = null;

            index++;
            if (index >= parts.Count) return false;

            var part = parts[index];

            if (part is Block block)
            {
                subIter = new Iter(block.Parts);
                // An empty block is skipped by recursing to the part after it.
                if (subIter.Consume() is false)
                {
                    subIter = null;
                    return Consume();
                }
            }

            return true;
        }
    }
}
