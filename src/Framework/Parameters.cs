using System.Collections.Generic;

namespace Framework
{
    /// <summary>
    /// The parameters handed to a scene, by name.
    /// </summary>
    public class Parameters : Dictionary<string, object>
    {
        public static Parameters Empty { get { return new Parameters(); } }
    }
}
