// The "Home" scene as the host builds it: the title screen's objects and the ads it calls.
using UnityEngine;

namespace Example
{
	public static class HomeScene
	{
		public static Home home;
		public static GameObject title;
		public static GameObject clearobj;
		public static AdEscapeBaner escape;

		public static void Build()
		{
			Ads();
			Make.Audio("item_up", "start");
			var root = Make.Obj("Home");
			escape = Make.Obj("AdEscapeBaner", root.transform).AddComponent<AdEscapeBaner>();
			title = Make.Obj("Title", root.transform, active: false);
			clearobj = Make.Obj("ClearBadge", title.transform, active: false);
			home = Make.Add<Home>(root,
				"actpackage", Make.Obj("ActPackage", root.transform).AddComponent<ActPackage>(),
				"escape", escape,
				"title", title,
				"clearobj", clearobj);
		}

		/// <summary>The ad services' objects, as every scene of the game carries them.</summary>
		public static void Ads()
		{
			Make.Obj("AdManager").AddComponent<GameAd>();
			Make.Obj("AdInterstitial").AddComponent<AdInterstitial>();
		}
	}
}
