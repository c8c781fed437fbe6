// Stand-in for FullSerializer's fsSerializer: an object's public fields to and from fsData, through System.Text.Json.
using System.Text.Json;

namespace FullSerializer
{
	public class fsSerializer
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public bool TrySerialize<T>(T instance, out fsData data)
		{
			data = fsData.From(JsonSerializer.SerializeToNode(instance, options));
			return true;
		}

		// False, with instance left as it was, when the data does not fit T.
		public bool TryDeserialize<T>(fsData data, ref T instance)
		{
			try
			{
				instance = data.ToNode().Deserialize<T>(options);
				return true;
			}
			catch (JsonException)
			{
				return false;
			}
		}
	}
}
