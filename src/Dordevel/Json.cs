using System.Collections.Generic;

namespace Dordevel
{
    public static class Json
    {
        public static string Serialize(object obj)
        {
            return null;
        }
    }
}
