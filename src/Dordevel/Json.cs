using System.Collections.Generic;

namespace Dordevel
{
    public static class Json
    {
        /// <summary>JSON text of dictionaries, lists, strings, numbers and booleans.</summary>
        public static string Serialize(object obj)
        {
            return System.Text.Json.JsonSerializer.Serialize(obj);
        }
    }
}
