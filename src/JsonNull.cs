namespace MiniJson
{
	// The one null value: JSON null, and what Get gives for a missing key or index.
	public class JsonNull : JsonValue
	{
		private static readonly JsonNull instance_ = new JsonNull();

		private JsonNull() : base(null)
		{
		}

		public static JsonNull GetInstance()
		{
			return instance_;
		}
	}
}
