namespace MiveRel.Droid {
    class XamarinInsights	{
        // set these values to the same as your Xamarin.Insights.Initialize call in your 
        // Application startup or entry point.

#if DEBUG
        public const string ApiKey = "YOUR_INSIGHTS_API_KEY";

#else

        public const string ApiKey = "YOUR_INSIGHTS_API_KEY";
#endif
    }
}
