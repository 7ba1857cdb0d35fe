// Stand-in for the Tapjoy SDK namespace: src/ only imports it (using Tapjoy;), no member is used.
namespace Tapjoy {
}
