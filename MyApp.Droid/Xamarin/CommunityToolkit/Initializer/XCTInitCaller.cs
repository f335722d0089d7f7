/*
 * Calls XCT.Init to initialise the Xamarin Community Toolkit helpers.
 */
using Xamarin.CommunityToolkit.Helpers;

namespace Xamarin.CommunityToolkit.Initializer
{
	internal sealed class XCTInitCaller
	{
        public void CallInit() => XCT.Init();
	}
}
