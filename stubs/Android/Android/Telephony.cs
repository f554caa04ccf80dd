// Stands in for the Android.Telephony namespace, which Localize_Android names in a using directive and uses nothing from.
namespace Android.Telephony
{
	internal static class TelephonyNamespace
	{
	}
}
