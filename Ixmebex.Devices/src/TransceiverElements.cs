/// <summary>
/// Indices 0 to 4 name transceiver elements A to E, and MaxElements gives their count of 5.
/// </summary>
public class TransceiverElements
{
    public static int Element_A { get { return 0; } }
    public static int Element_B { get { return 1; } }
    public static int Element_C { get { return 2; } }
    public static int Element_D { get { return 3; } }
    public static int Element_E { get { return 4; } }
    public static int MaxElements { get { return 5; } }
}
