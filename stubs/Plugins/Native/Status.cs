// Stand-in for Google Play services' Status (Com.Google.Android.Gms.Common.Api), the result type named by the
// game's Native bindings; nothing reads its members.
namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}
}
