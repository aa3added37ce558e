using UnityEngine;

namespace Framework
{
    /// <summary>
    /// Shows a string field in the inspector as the name of a build scene.
    /// </summary>
    public class SceneNameAttribute : PropertyAttribute
    {
    }
}
