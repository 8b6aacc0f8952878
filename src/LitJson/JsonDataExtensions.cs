namespace LitJson
{
	public static class JsonDataExtensions
	{
		/// <summary>
		/// A number or a numeric string as an int.
		/// </summary>
		public static int ValueAsInt(this JsonData data)
		{
			if(data.IsInt)
			{
				return (int)data;
			}
			if(data.IsLong)
			{
				return (int)(long)data;
			}
			if(data.IsDouble)
			{
				return (int)(double)data;
			}
			return int.Parse(data.ToString());
		}

		public static string ValueAsString(this JsonData data)
		{
			return data.IsString ? (string)data : data.ToJson();
		}
	}
}
