/*
 * Forwards analytics events and purchases to the AppsFlyer SDK, which OnSpawn configures before
 * any tracking call.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
	public class AppsFlyerAnalyticsService : BaseObj, IAnalyticsService
	{
		public AppsFlyerAnalyticsService()
		{
		}

		protected override void OnSpawn()
		{
			// The key and app ID are set before init, and then conversion data and in-app
			// validation callbacks are routed to the object named AppsFlyerTrackerCallbacks.
			AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
			AppsFlyer.setAppID("YOUR_APP_ID");
			AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");
			AppsFlyer.loadConversionData("AppsFlyerTrackerCallbacks");
			AppsFlyer.createValidateInAppListener("AppsFlyerTrackerCallbacks", "onInAppBillingSuccess", "onInAppBillingFailure");
		}

		public void Event(string eventName)
		{
			Event(eventName, string.Empty);
		}

		public void Event(string eventName, string eventParam)
		{
			AppsFlyer.trackEvent(eventName, eventParam);
		}

		public void Purchase(string currency, string revenue)
		{
			var eventValue = new Dictionary<string, string>();
			eventValue.Add("af_currency", currency);
			eventValue.Add ("af_revenue", revenue);
			// Each purchase is reported as a single unit, and revenue is passed through as the
			// caller's string.
			eventValue.Add ("af_quantity", "1");

			AppsFlyer.trackRichEvent("af_purchase_new", eventValue);
		}

		public void Flush()
		{

		}
	}
}
