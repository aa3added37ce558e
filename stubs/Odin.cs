// Stand-in for Odin Inspector and Serializer (Sirenix), which can't be had here: the inspector and
// serializer attributes that the project's code carries, with nothing behind them.
using System;

namespace Sirenix.OdinInspector
{
    public class ShowInInspectorAttribute : Attribute { }
    public class ReadOnlyAttribute : Attribute { }
}

namespace Sirenix.Serialization
{
    public class OdinSerializeAttribute : Attribute { }
}
