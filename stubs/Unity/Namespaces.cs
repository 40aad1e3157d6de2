// Stand-in for namespaces the game only names in using lines: SimpleJSON, Sina_API_iOS, UnityEngine.UI.
namespace SimpleJSON { class Unused { } }
namespace Sina_API_iOS { class Unused { } }
namespace UnityEngine.UI { class Unused { } }
