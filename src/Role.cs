/*
 * Lists participant roles, with None as the zero default.
 */
using System;

namespace InterpretingControl
{
    /// <summary>
    /// Serialized role values depend on member order, so reordering changes their meaning.
    /// </summary>
    [Serializable]
    public enum Role
    {
        None,
        Observer,
        Delegate,
        Interpreter
    }
}
