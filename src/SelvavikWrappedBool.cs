/// <summary>
/// A bool as a class, for promises that resolve to one.
/// </summary>
public class SelvavikWrappedBool
{
    public bool value;

    public SelvavikWrappedBool(bool value)
    {
        this.value = value;
    }
}
