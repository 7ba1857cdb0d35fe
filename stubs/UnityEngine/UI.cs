// Stand-in for the UnityEngine.UI namespace (Unity UI): src/ imports it and uses none of its types.
namespace UnityEngine.UI {
}
