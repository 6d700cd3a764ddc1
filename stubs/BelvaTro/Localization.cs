// Stands in for the BelvaTroPackage.localization namespace, which two scripts import and use nothing from.
namespace BelvaTroPackage.localization
{
	internal static class NamespaceMarker { }
}
