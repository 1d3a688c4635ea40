/*
 * Groups byte constants into a plain code set and a level set, with the full byte range given as
 * MinValue and MaxValue.
 */
namespace Foundation
{
    public static class Codes
    {
        public static readonly byte MinValue = 0, MaxValue = 255;
        public static class CodeSet
        {
            public static readonly byte CodeOne = 1
            , CodeTwo = 0x2
            , CodeThree = 0x3
            , CodeFour = 0x4
            , CodeFive = 0x5
            , CodeSix = 0x6
            , CodeSeven = 0x7;
            /// <summary>
            /// Values 8 through 13 have no name in this set.
            /// </summary>
            public static readonly byte
            CodeFourteen = 0xe
            , CodeFifteen = 0xF;
        }
        public static class LevelSet
        {
            public static readonly byte LevelA = 0x20
            , LevelB = 0x21
            , LevelC = 0x22;
        }
    }
}
