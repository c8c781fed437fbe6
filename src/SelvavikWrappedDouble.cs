/// <summary>
/// A double as a class, for promises that resolve to one.
/// </summary>
public class SelvavikWrappedDouble
{
    public double value;

    public SelvavikWrappedDouble(double value)
    {
        this.value = value;
    }
}
