/*
 * Holds three interrogation frequencies and nine reply frequencies in hertz for OBC, as mutable
 * public static fields. InterrogateF3 is the lowest, and every reply lies above all interrogation
 * frequencies.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public static class OBCFrequencyList
    {
        public static int InterrogateF1 = 35211;
        public static int InterrogateF2 = 36764;
        public static int InterrogateF3 = 33785;
        public static int ReplyFrequency1 = 37879;
        public static int ReplyFrequency2 = 39063;
        public static int ReplyFrequency3 = 40323;
        public static int ReplyFrequency4 = 41667;
        public static int ReplyFrequency5 = 43103;
        public static int ReplyFrequency6 = 44643;
        public static int ReplyFrequency7 = 46296;
        public static int ReplyFrequency8 = 47170;
        public static int ReplyFrequency9 = 48077;
    }
}
