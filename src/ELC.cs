/// <summary>
/// Holds the reciprocals of powers of two, from 1/256 to 1/2, as float constants; each value is
/// exact in single precision.
/// </summary>
public class ELC
{
    public const float OneOver256 = 0.00390625f;
    public const float OneOver128 = 0.0078125f;
    public const float OneOver64 = 0.015625f;
    public const float OneOver32 = 0.03125f;
    public const float OneOver16 = 0.0625f;
    public const float OneOver8 = 0.125f;
    public const float OneOver4 = 0.25f;
    public const float OneOver2 = 0.5f;
}
