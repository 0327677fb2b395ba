/*
 * Base64 image data sized in twips. GetSize converts at 1440 twips per inch, so 2880 twips gives
 * 192 at 96 dpi.
 */
namespace RtfSharp.Models;

public class RtfImage : IRtfNode
{
    public string Base64 { get; set; } = "";
    public string? Format { get; set; }

    public int WidthTwips { get; set; }
    public int HeightTwips { get; set; }

    public (double Width, double Height) GetSize(int dpi = 96) => (
        WidthTwips / 1440d * dpi,
        HeightTwips / 1440d * dpi
    );
}
