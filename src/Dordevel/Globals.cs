/*
 * Declares an empty static class named Globals in the Dordevel namespace.
 */
namespace Dordevel
{
    public static class Globals
    {
    }
}
