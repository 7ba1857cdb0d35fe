// Stand-in for the Exts extension namespace: src/ only imports it (using Exts;), no member is used.
namespace Exts {
}
