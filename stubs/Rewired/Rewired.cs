// Stand-in for the Rewired input plug-in: only the namespace GUIManager imports (`using Rewired;`); the game calls nothing in it.
namespace Rewired
{
	/// <summary>Placeholder so the namespace exists in the compiled assembly; a namespace with no types is not visible to another assembly's using directive.</summary>
	internal static class NamespacePlaceholder
	{
	}
}
