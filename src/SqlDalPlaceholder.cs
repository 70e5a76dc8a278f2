/// <summary>
/// An empty public class with only a parameterless constructor.
/// </summary>
public class SqlDalPlaceholder
{
    public SqlDalPlaceholder()
    {
    }
}
