/*
 * Declares one delegate type for methods that take an int and return a string.
 */
namespace SmartAssembly.Delegates
{
    public delegate string GetString(int i);
}
