// Stand-in for the TypeSafe asset: the game's scripts only write `using TypeSafe;`, and a
// namespace reaches another assembly only through a type in it.
namespace TypeSafe;

internal class Namespace
{
}
