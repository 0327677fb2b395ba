/*
 * An RGBA color whose alpha is 255, fully opaque, unless given.
 */
namespace RtfSharp.Models;

public readonly record struct Color(byte R, byte G, byte B, byte A = 255);
