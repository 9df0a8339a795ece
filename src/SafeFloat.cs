/// <summary>
/// Holds the level timer; converts implicitly from and to float.
/// </summary>
public struct SafeFloat
{
    private float value;

    public SafeFloat(float value)
    {
        this.value = value;
    }

    public static implicit operator SafeFloat(float value)
    {
        return new SafeFloat(value);
    }

    public static implicit operator float(SafeFloat safeFloat)
    {
        return safeFloat.value;
    }

    public override string ToString()
    {
        return value.ToString();
    }
}
