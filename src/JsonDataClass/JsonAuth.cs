using System.Text;
using Newtonsoft.Json;

namespace JsonDataClass
{
    /// <summary>
    /// The signed-in company, as the server handed it out at login and as every request sends it
    /// back under "auth".
    /// </summary>
    public class JsonAuth
    {
        public int CompanyId { get; set; }
    }

    public static class Serializer
    {
        public static byte[] ObjectToByteArray(object obj)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj));
        }

        public static T ByteArrayToObject<T>(byte[] bytes)
        {
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes));
        }
    }
}
