// Stand-in for Odin Inspector's SerializedScriptableObject (Sirenix): a plain ScriptableObject base.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Unlike Odin's class, fields only Odin can serialize are not saved here.
    /// </summary>
    public abstract class SerializedScriptableObject : ScriptableObject
    {
    }
}
