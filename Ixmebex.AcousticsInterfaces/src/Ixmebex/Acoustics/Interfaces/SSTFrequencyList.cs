/*
 * Holds three interrogation frequencies and sixteen reply frequencies in hertz for SST, as public
 * static fields. The fields are not readonly, so any code can change them at runtime and every
 * later reader sees the new value.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public static class SSTFrequencyList
    {
        public static int InterrogateF1 = 22522;
        public static int InterrogateF2 = 23809;
        public static int InterrogateF3 = 21186;
        public static int ReplyFrequency1 = 26882;
        public static int ReplyFrequency2 = 27474;
        public static int ReplyFrequency3 = 28089;
        public static int ReplyFrequency4 = 28735;
        public static int ReplyFrequency5 = 29411;
        public static int ReplyFrequency6 = 30120;
        public static int ReplyFrequency7 = 30864;
        public static int ReplyFrequency8 = 31645;
        public static int ReplyFrequency9 = 32467;
        /// <summary>
        /// The numbering does not follow frequency order. Replies 10 to 16 sit between those of 1
        /// to 9; for example, 27174 lies between ReplyFrequency1 at 26882 and ReplyFrequency2 at
        /// 27474.
        /// </summary>
        public static int ReplyFrequency10 = 27174;
        public static int ReplyFrequency11 = 27778;
        public static int ReplyFrequency12 = 28409;
        public static int ReplyFrequency13 = 29070;
        public static int ReplyFrequency14 = 29762;
        public static int ReplyFrequency15 = 30488;
        public static int ReplyFrequency16 = 31250;
    }
}
