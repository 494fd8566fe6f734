/// <summary>
/// Fixed indices for the real (0) and imaginary (1) quadrature components.
/// </summary>
public class QuadratureType
{
    public static int Real { get { return 0; } }
    public static int Imag { get { return 1; } }
}
