// Stand-in for the "Aperture" plugin namespace: LoadScene.cs and UIAnimatedText.cs import it but use
// none of its names, so it only has to exist.
namespace Aperture
{
	internal static class NamespaceMarker { }
}
