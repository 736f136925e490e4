using System;


namespace LitJson
{
    /// <summary>
    /// Numbering starts at Char.MaxValue + 1 = 65536, so no token collides with a char code, which
    /// fits in 0 to 65535.
    /// </summary>
    internal enum ParserToken {
        // Lexer tokens
        None           = System.Char.MaxValue + 1,
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,

        // Parser Rules
        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,

        // End of input
        End,

        // The empty rule
        Epsilon
    }
}
