/*
 * Holds a pair of strings, First and Second.
 */
namespace XPEManaged
{
	public record Pair(string First, string Second);
}
