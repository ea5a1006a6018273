// Namespaces the game imports without using anything from them (Google Play in-app review, Unity UI
// Extensions, the maker's "Useful" helpers): declared so that the imports resolve.
namespace Google.Play.Review { internal static class Imported { } }
namespace UnityEngine.UI.Extensions { internal static class Imported { } }
namespace Useful { internal static class Imported { } }
