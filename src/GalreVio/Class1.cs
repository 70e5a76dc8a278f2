/*
 * Declares an empty public class with no members in the GalreVio namespace.
 */
namespace GalreVio
{
    public class Class1
    {
    }
}
