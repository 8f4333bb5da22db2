// Stand-in for the SimpleJson namespace, which two of the game's scripts name and nothing calls.
using System.Collections.Generic;

namespace SimpleJson
{
    public class JsonObject : Dictionary<string, object>
    {
    }
}
