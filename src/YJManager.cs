using UnityEngine;

/// <summary>
/// Base of every YJ*Manager. YJEngine adds each one as a child object; subclasses set their
/// Instance in Awake after calling base.Awake().
/// </summary>
public class YJManager : MonoBehaviour {

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Drops whatever the manager holds. Managers with state override it and call base.Clear().
    /// </summary>
    public virtual void Clear()
    {
    }

}
