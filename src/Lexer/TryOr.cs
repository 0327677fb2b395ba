/*
 * Signature of one lexing alternative: takes the remaining input and returns a parse result.
 */
namespace RtfSharp.Lexer;

public delegate ParseScope TryOr(ReadOnlySpan<char> text);
