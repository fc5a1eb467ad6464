// Stand-in for the Facebook SDK for Unity: Init only marks the SDK ready and calls back; not the SDK.
namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(InitDelegate onInitComplete = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		// App events are not sent anywhere.
		public static void ActivateApp()
		{
		}
	}
}
