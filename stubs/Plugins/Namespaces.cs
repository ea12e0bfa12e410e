/*
 * Stand-ins for two namespaces the scripts name only in a using directive: UnityEngine.Networking
 * and TextMesh Pro. Nothing in them is used.
 */
namespace UnityEngine.Networking { }
namespace TMPro { }
