namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A switch channel's action value as a logger channel holds it; no caller reads its parts.
    /// </summary>
    [System.Serializable]
    public struct SwitchActionValue
    {
    }
}
