// Stand-in for Q42 WaitFor extensions: only the namespace, which the game imports without using any member of it.
namespace Q42.WaitForExtensions
{
    internal static class WaitForExtensionsNamespace
    {
    }
}
